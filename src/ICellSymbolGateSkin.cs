/// <summary>
/// Gate skin that takes a required count, its symbol, count updates, an unlock and a bounce back.
/// </summary>
public interface ICellSymbolGateSkin
{
	void Init(int symbolsCountRequired);

	void InitSymbol(CellSymbolType symbol);

	void UpdateSymbolsCount(int symbolsCount, bool immediately);

	void SetUnlocked(bool immediately);

	void BounceBackMove();
}
