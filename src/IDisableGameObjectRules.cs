/// <summary>
/// Rule that pairs a GameObjectType with a bottom y boundary given as a float.
/// </summary>
public interface IDisableGameObjectRules
{
	GameObjectType gameObjectType { get; }

	float yBoundaryBottom { get; }
}
