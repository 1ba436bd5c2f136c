// Stand-in for the Google Mobile Ads SDK (AdMob, namespace GoogleMobileAds.Api), as called by src/AdsManager.cs.
// There is no ad network here: no ad loads. LoadAd raises OnAdFailedToLoad at once, IsLoaded() is false and Show()
// does nothing. Only a test can make an ad available, through the test hooks below (nothing in src/ or in this
// stand-in calls them): RewardBasedVideoAd.Instance.SimulateLoaded(rewarded) and InterstitialAd.SimulateLoaded().
// A loaded ad is shown once: Show() raises OnAdOpening, (OnAdStarted, OnAdRewarded if rewarded,) OnAdClosed, at once.
// Events are raised synchronously with the ad as sender. Written from what src/ calls.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Nothing to initialise here.</summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

        bool m_loaded;
        bool m_rewarded;

        public static RewardBasedVideoAd Instance { get { return s_instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() { }

        /// <summary>No ad network: raises OnAdFailedToLoad. An ad a test made available stays loaded and raises OnAdLoaded.</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (m_loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return m_loaded; }

        /// <summary>Shows the loaded ad once (it is used up): OnAdOpening, OnAdStarted, OnAdRewarded if it rewards, OnAdClosed.
        /// Without a loaded ad nothing happens.</summary>
        public void Show()
        {
            if (!m_loaded) return;
            m_loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (m_rewarded) OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>TEST HOOK, called only by tests: a rewarded video becomes available now (IsLoaded() true, OnAdLoaded
        /// raised). When shown it is watched to the end and rewards (OnAdRewarded) if <paramref name="rewarded"/>.</summary>
        public void SimulateLoaded(bool rewarded)
        {
            m_loaded = true;
            m_rewarded = rewarded;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        static bool s_nextLoads;

        bool m_loaded;
        bool m_destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { }

        /// <summary>No ad network: raises OnAdFailedToLoad, unless a test called SimulateLoaded() before: then this ad
        /// loads (IsLoaded() true, OnAdLoaded raised) and the hook is used up.</summary>
        public void LoadAd(AdRequest request)
        {
            if (m_destroyed) return;
            if (s_nextLoads)
            {
                s_nextLoads = false;
                m_loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return m_loaded && !m_destroyed; }

        /// <summary>Shows the loaded ad once (it is used up): OnAdOpening, OnAdClosed. Without a loaded ad nothing happens.</summary>
        public void Show()
        {
            if (!IsLoaded()) return;
            m_loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The ad is released: it no longer loads or shows.</summary>
        public void Destroy()
        {
            m_destroyed = true;
            m_loaded = false;
        }

        /// <summary>TEST HOOK, called only by tests: the next LoadAd of an interstitial gets an ad (the game creates and
        /// loads its interstitial itself, so the hook is static).</summary>
        public static void SimulateLoaded()
        {
            s_nextLoads = true;
        }
    }
}
