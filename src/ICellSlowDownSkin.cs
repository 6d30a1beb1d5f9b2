/// <summary>
/// Slow down skin that exposes a read-only PlayControlModifier prefab.
/// </summary>
public interface ICellSlowDownSkin
{
	PlayControlModifier playControlModifierPrefab { get; }
}
