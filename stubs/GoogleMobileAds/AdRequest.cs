// Stand-in for the Google Mobile Ads SDK (ad service, not available here): the ad request the game
// builds with AdRequest.Builder and hands to an interstitial. It carries no targeting.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
