namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native Ad Types to choose when creating an ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The NativeTemplateAd that is a Custom format with the Ad Manager Back End.
        /// </summary>
        CustomTemplate,
    }
}
