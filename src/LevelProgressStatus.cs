/// <summary>
/// Start is 0, Fail is 1 and Complete is 2; GAProgressionStatus orders and numbers these
/// differently.
/// </summary>
public enum LevelProgressStatus
{
	Start,
	Fail,
	Complete
}
