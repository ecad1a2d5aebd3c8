namespace GoogleMobileAds.Api
{
    /// <summary> Enumerates screen positions that can be associated with banner ads.
    /// If you include banner ads in your iOS app, consider the top- and bottom-positioned
    /// properties to prevent ad content from being obscured by the status bar or the homebutton.
    /// </summary>
    public enum AdPosition
    {
        /// <summary> Top of the screen, centered horizontally. </summary>
        Top,

        /// <summary> Bottom of the screen, centered horizontally. </summary>
        Bottom,

        /// <summary> Top left corner of the screen. </summary>
        TopLeft,

        /// <summary> Top right corner of the screen. </summary>
        TopRight,

        /// <summary> Bottom left corner of the screen. </summary>
        BottomLeft,

        /// <summary> Bottom right corner of the screen. </summary>
        BottomRight
    }
}
