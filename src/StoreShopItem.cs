/// <summary>
/// Five store items: NoAds is 0, the three coin bags follow, and StartersPack comes last.
/// </summary>
public enum StoreShopItem
{
	NoAds,
	CoinsBagBronze,
	CoinsBagSilver,
	CoinsBagGold,
	StartersPack
}
