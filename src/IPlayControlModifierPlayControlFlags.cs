/// <summary>
/// Play control modifier that exposes its PlayControlFlags value as read-only.
/// </summary>
public interface IPlayControlModifierPlayControlFlags
{
	PlayControlFlags playControlFlags { get; }
}
