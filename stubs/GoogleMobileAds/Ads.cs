// A plain stand-in for the rest of the Google Mobile Ads plugin: there is no ad network here. A load
// completes on the next frame and raises OnAdLoaded; Show, Hide and Destroy print what happened.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    /// <summary>Raises the plugin's events on the next frame, from a kept object, as the plugin does.</summary>
    internal class AdEvents : MonoBehaviour
    {
        static AdEvents instance;
        static readonly List<(int frame, Action action)> queue = new List<(int, Action)>();

        internal static void NextFrame(Action action)
        {
            if (!instance)
            {
                queue.Clear();
                var go = new GameObject("AdEvents");
                instance = go.AddComponent<AdEvents>();
                DontDestroyOnLoad(go);
            }
            queue.Add((Time.frameCount, action));
        }

        void Update()
        {
            var due = queue.Where(q => q.frame < Time.frameCount).ToList();
            queue.RemoveAll(due.Contains);
            due.ForEach(q => q.action());
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored here, whereas the plugin's builder records it so that the
            /// request gets test ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        readonly string adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        /// <summary>
        /// A load here always succeeds on the next frame. The plugin fetches over the network and
        /// can fail instead.
        /// </summary>
        public void LoadAd(AdRequest request) { AdEvents.NextFrame(() => OnAdLoaded?.Invoke(this, EventArgs.Empty)); }
        public void Show() { Debug.Log("Ad: banner shown " + adUnitId); }
        public void Hide() { Debug.Log("Ad: banner hidden " + adUnitId); }
        public void Destroy() { Debug.Log("Ad: banner destroyed " + adUnitId); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { AdEvents.NextFrame(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }); }
        public bool IsLoaded() { return loaded; }
        public void Destroy() { Debug.Log("Ad: interstitial destroyed " + adUnitId); }

        /// <summary>An interstitial shows once; another needs a new load.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad: interstitial shown " + adUnitId);
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        string adUnitId;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            AdEvents.NextFrame(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>Plays the video through on the next frame and rewards every handler.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad: rewarded video shown " + adUnitId);
            // The reward here comes one frame after Show, with a fixed type and an amount of 1.
            // The plugin rewards only after the video is watched, using the ad unit's settings.
            AdEvents.NextFrame(() => OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 }));
        }
    }
}
