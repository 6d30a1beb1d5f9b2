namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Single hook that receives a custom in-app purchase to process.
	/// </summary>
	public interface ICustomInAppPurchaseProcessor
	{
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}
}
