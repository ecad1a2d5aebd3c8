// Stand-in for the ad network plug-in's AdRequest: an empty request built by its Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }
}
