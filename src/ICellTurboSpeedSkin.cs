/// <summary>
/// Turbo speed skin that exposes a read-only PlayControlModifier prefab.
/// </summary>
public interface ICellTurboSpeedSkin
{
	PlayControlModifier playControlModifierPrefab { get; }
}
