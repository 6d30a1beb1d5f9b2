namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Purchase that exposes its ProductId and a call to record its resolution.
	/// </summary>
	public interface ICustomInAppPurchase
	{
		string ProductId { get; }

		void RecordResolution(PurchaseResolutionType resolution);
	}
}
