/// <summary>
/// Three object kinds: Link is 0, Cell is 1 and Decoration is 2.
/// </summary>
public enum GameObjectType
{
	Link,
	Cell,
	Decoration
}
