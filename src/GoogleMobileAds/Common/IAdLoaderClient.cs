using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Loads Native Ads.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Called when an adLoader fails to load.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Called when an CustomNativeTemplateAd is loaded.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Loads the ad with a given request parameters.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
