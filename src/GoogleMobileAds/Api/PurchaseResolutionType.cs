namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Four purchase resolutions; Failure is 0 and so is the default value.
	/// </summary>
	public enum PurchaseResolutionType
	{
		Failure,
		Success,
		Cancelled,
		InvalidProduct
	}
}
