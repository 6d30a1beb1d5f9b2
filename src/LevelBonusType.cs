/// <summary>
/// Eleven bonus kinds; None is 0 and so is the default.
/// </summary>
public enum LevelBonusType
{
	None,
	CommonCell,
	Diamond,
	Mine,
	Mirror,
	SlowDown,
	Router,
	Teleport,
	CommonLink,
	OneMoveLink,
	OneDirectionLink
}
