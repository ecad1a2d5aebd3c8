// Stand-in for the ad network plug-in's InterstitialAd: it loads unless the host says otherwise
// (loads = false) and records each show. No ad network is reached.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public static bool loads = true;
        public static int shows;
        static InterstitialAd() { Engine.resetting += () => { loads = true; shows = 0; }; }
        public string adUnitId;
        bool loaded, destroyed;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = loads && !destroyed; }
        public bool IsLoaded() { return loaded; }
        public void Show() { if (loaded) { shows++; loaded = false; } }
        public void Destroy() { destroyed = true; loaded = false; }
    }
}
