/// <summary>
/// Five symbol kinds valued 0 to 4, with Star as the default.
/// </summary>
public enum CellSymbolType
{
	Star,
	Planet,
	Galaxy,
	Earth,
	Space
}
