/*
 * Internal banner client: it creates a view from an ad unit id, size and position, loads an
 * AdRequest, shows, hides or destroys the view, and raises five lifecycle events.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	internal interface IBannerClient
	{
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		void LoadAd(AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}
}
