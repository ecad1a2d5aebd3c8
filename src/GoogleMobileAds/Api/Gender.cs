namespace GoogleMobileAds.Api
{
    /// <summary> Enumerates gender values that can be associated with an AdRequest. </summary>
    public enum Gender
    {
        /// <summary>
        /// Specifies that gender is unknown, as the default value.
        /// </summary>
        Unknown,

        /// <summary>
        /// Specifies that gender is male.
        /// </summary>
        Male,

        /// <summary>
        /// Specifies that gender is female.
        /// </summary>
        Female
    }
}
