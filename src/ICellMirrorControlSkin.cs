/// <summary>
/// Mirror control skin that exposes a read-only PlayControlModifier prefab.
/// </summary>
public interface ICellMirrorControlSkin
{
	PlayControlModifier playControlModifierPrefab { get; }
}
