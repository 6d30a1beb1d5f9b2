/// <summary>
/// Four achievement kinds, numbered 0 to 3 in declaration order, with SingleEvent first.
/// </summary>
public enum AchievementType
{
	SingleEvent,
	Counter,
	HashSetCount,
	HashSetContains,
}
