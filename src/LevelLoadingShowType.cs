/// <summary>
/// Three loading display modes; InitPlain is 0 and so is the default.
/// </summary>
public enum LevelLoadingShowType
{
	InitPlain,
	InitRandomLoadingTip,
	InitPlainNoProgress
}
