// Stand-in for the ad network plug-in's AdSize: a banner's width and height.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public int Width, Height;
        public AdSize(int width, int height) { Width = width; Height = height; }
    }
}
