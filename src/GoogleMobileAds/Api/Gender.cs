namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum containing values for setting the gender of a user for targeting ads.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The default value that will not send the gender parameter data when making an ad request.
        /// If you do not want to declare the users gender this is the value to set.
        /// </summary>
        Unknown,

        /// <summary>
        /// Provides the ad network with the user's gender as male. This will be used for targeting.
        /// </summary>
        Male,

        /// <summary>
        /// Provides the ad network with the user's gender as female. This will be used for targeting.
        /// </summary>
        Female,
    }
}
