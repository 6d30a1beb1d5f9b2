namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Checks a sku, handles completed purchase results and supplies the Android public key.
	/// </summary>
	public interface IDefaultInAppPurchaseProcessor
	{
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);

		string AndroidPublicKey { get; }
	}
}
