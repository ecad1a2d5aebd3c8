namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Sets up the view for one ad unit with its size and screen position.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Requests a banner ad.
        void LoadAd(AdRequest request);

        // Shows the banner ad.
        void ShowBannerView();

        // Hides the banner ad.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }

    /// <summary>
    /// Mirrors IInAppPurchaseHandler so an ad can forward purchase results and sku checks.
    /// </summary>
    internal interface IInAppPurchaseListener
    {
        /// <summary> Fire this ad's IInAppPurchase event with result. </summary>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary> Fire this ad's IInAppPurchase event with sku. </summary>
        bool FireIsValidPurchase(string sku);
    }
}
