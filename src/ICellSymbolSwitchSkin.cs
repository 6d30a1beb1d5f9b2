/// <summary>
/// Switch skin that shows a CellSymbolType and can be activated.
/// </summary>
public interface ICellSymbolSwitchSkin
{
	void InitSymbol(CellSymbolType symbol);

	void Activate();
}
