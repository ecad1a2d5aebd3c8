namespace GoogleMobileAds.Api
{
    /// <summary> Defines the result of a GADInAppPurchase request. </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary> Finishes the purchase associated with the result. </summary>
        void FinishPurchase();

        /// <summary> The product id of the product being purchased. </summary>
        string ProductId { get; }
    }

    /// <summary> A handler for IAP (In-App Purchase) inside AdMob Ad Listener. </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary> Handles the ad network added purchase event. </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary> Indicate whether the purchase request is valid or not. </summary>
        bool IsValidPurchase(string sku);

        /// <summary> The public key of your Android app. </summary>
        string AndroidPublicKey { get; }
    }
}
