/// <summary>
/// Three main scene start modes numbered 0 to 2, with NextLevelInProgress first.
/// </summary>
public enum MainSceneStartType
{
	NextLevelInProgress,
	SelectedLevel,
	SelectedLevelOrNextIfNotPlayedYet
}
