/// <summary>
/// Four link kinds; Common is 0 and so is the default.
/// </summary>
public enum LinkType
{
	Common,
	OneDirection,
	OneMove,
	TimedDestroy
}
