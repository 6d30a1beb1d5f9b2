/// <summary>
/// Thirteen cell kinds, numbered from Common at 0 to LevelEnd at 12.
/// </summary>
public enum CellType
{
	Common,
	Diamond,
	Time,
	BlinkMine,
	BounceBack,
	SlowDown,
	MirrorControl,
	Router,
	Teleport,
	TurboSpeed,
	SymbolSwitch,
	SymbolGate,
	LevelEnd
}
