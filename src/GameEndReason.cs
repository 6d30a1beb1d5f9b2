/// <summary>
/// Six game end reasons; Success is 0 and so is the default.
/// </summary>
public enum GameEndReason
{
	Success,
	Explosion,
	NotEnoughTime,
	RollOut,
	BonusNotCompleted,
	PathMissing
}
