/// <summary>
/// Three tutorial notifications, numbered 0 to 2 from PlayerDead.
/// </summary>
public enum TutorialNotificationType
{
	PlayerDead,
	LevelCompleted,
	WrongPath
}
