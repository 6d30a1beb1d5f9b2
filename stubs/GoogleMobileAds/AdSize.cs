// Stand-in for the Google Mobile Ads SDK (ad service, not available here): the banner size type that
// src/GoogleMobileAds/Common/IBannerClient.cs names. No line reads a member of it.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }
}
