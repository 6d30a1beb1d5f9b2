namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Completed purchase result that gives its ProductId and a FinishPurchase call.
	/// </summary>
	public interface IInAppPurchaseResult
	{
		string ProductId { get; }

		void FinishPurchase();
	}
}
