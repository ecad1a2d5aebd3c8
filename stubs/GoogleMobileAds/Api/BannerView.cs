// Stand-in for the ad network plug-in's BannerView: a banner that only keeps whether it is shown.
namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public bool shown = true;
        public void Hide() { shown = false; }
    }
}
