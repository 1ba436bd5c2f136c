/*
 * Shows full-screen ads from Unity Ads or AdMob. Unity Ads is used only when its rewarded
 * placement is ready and AdMob is not forced; otherwise AdMob is used. ShowAds stores the chosen
 * network and kind in m_nextAdType, pauses the game and mutes sound. In hand mode it then shows
 * the ad at once through ShowNextAdd; otherwise it saves the grid and exits to the main menu,
 * leaving the ad pending for a later ShowNextAdd. The closing and result callbacks only call
 * ExitPause, which sets a flag; the next Update then unpauses, unmutes, reloads an opened AdMob
 * reward video and pays any pending reward. m_waitTime counts seconds since the last ad and gates
 * ShowAdsIfTime.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {

	/// <summary>
	/// Set by the first AdsManager to wake; later copies destroy themselves, and GiveRewardIfAny
	/// calls through this reference.
	/// </summary>
	private static AdsManager _instance;
	/// <summary>
	/// In seconds, because m_waitTime sums Time.deltaTime; a timed interstitial needs more than 150
	/// s since the last reset.
	/// </summary>
	const float MAX_WAIT_TIME = 150;
	static float m_waitTime = 0;


	public void Start () {

		string appId = "YOUR_ADMOB_APP_ID";

		// systemMemorySize is in megabytes, so a device reporting under 1500 MB never takes the
		// Unity Ads branch in ShowAds.
		if(SystemInfo.systemMemorySize < 1500)
			m_forceIgnoreUnity = true;

		MobileAds.Initialize (appId);
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		
		// Only this first reward video is requested up front; later requests come from
		// _ExitPauseNow after a reward video was opened.
		RequestRewardBasedVideo ();
	}

	public void Update () {
		m_waitTime += Time.deltaTime;
		// Work asked for by ad callbacks is carried out here, on the next frame, rather than
		// inside the callback.
		if(m_needExitPause)
			_ExitPauseNow ();
	}
		
	// ---------------- Static methods
	private static bool  _isFirstLoadCall;

	private static string RewardedPlacementId = "rewardedVideo";
	private static string InterPlacementId = "video";
	

	public static void ShowAdsIfTime()
	{
		// Strictly greater: at exactly 150 s nothing is shown; once past, the timer resets before
		// ShowAds, so an attempt that shows nothing still waits another 150 s.
		if (m_waitTime > MAX_WAIT_TIME) {
			m_waitTime = 0;
			ShowAds (true);
		}
	}

	public static AdsManager instance { get { return _instance; } }

	public static void	ShowAds (bool isInterstitial)
    {
      // An ad already queued, for instance one waiting for the main menu, blocks new requests
      // until ShowNextAdd clears it.
      if (m_nextAdType != AD_TO_SHOW_TYPE.NONE)
        return;

        Debug.Log("ShowAds ShowAds ShowAds ShowAds");

      m_needPause = false;
      // The rewarded placement decides the network even for an interstitial request.
      if (!Advertisement.IsReady(RewardedPlacementId) || m_forceIgnoreUnity)
        {
				

        Debug.Log (String.Format ("Ads not ready for placement '{0}'", RewardedPlacementId));

        if (isInterstitial)
        {
          // With no interstitial, one is requested and nothing shows now; an existing one that has
          // not loaded also shows nothing, and m_needPause stays false, so the game keeps running.
          if (interstitial != null) {
            if (interstitial.IsLoaded()) {
              m_nextAdType = AD_TO_SHOW_TYPE.ADMOB_INT;
              m_needPause = true;
            }
          }
          else
            RequestInterstitial();
        }
        else
        {
          // An unloaded reward video leaves m_nextAdType at NONE, so nothing pauses.
          if (rewardBasedVideo.IsLoaded())
          {
            m_nextAdType = AD_TO_SHOW_TYPE.ADMOB_REWARD;
            m_needPause = true;
          }
        }
      }
      else
        {
        // Unity Ads is chosen, so any AdMob interstitial is released; the next AdMob fallback
        // starts a fresh request.
        if (interstitial != null) {
          Debug.Log("admob interstitial destroy!");
          interstitial.Destroy();
          interstitial = null;
        }

        if (isInterstitial)
        {
          m_nextAdType = AD_TO_SHOW_TYPE.UNITY_INT;
        }
        else
        {
          m_nextAdType = AD_TO_SHOW_TYPE.UNITY_REWARD;
        }

        m_needPause = true;
      }

      if (m_needPause) {
        m_needPause = false;
        // Counting restarts when the ad is queued; the close handlers reset it again when it ends.
        m_waitTime = 0;
        if(Game.instance)
          Game.instance.PauseFromAds (true);
        SoundManager.MuteAllSounds (true);
        // Outside hand mode the grid is saved and the game leaves to the main menu before the ad
        // plays; the mode to come back to is handed to MainMenuGUI first.
        if(!GameMode.IsHandMode())
        {
          MainMenuGUI.SetLoadModeAfterAds (GameMode.GetGameMode ());

          PauseMenu pauseMenu = GameObject.Find ("Canvas").GetComponent<PauseMenu> ();
          PlacementGrid placementGrid = GameObject.Find ("PlacementGrid").GetComponent<PlacementGrid> ();
          placementGrid.SaveObjectsAccordingToGameMode ();
          pauseMenu.ExitToMainMenu ();
          MainCamera.instance.ForceMainMenuScale ();
          m_inExitToMainMenu = true;	
        }
        else
        {
          Game.instance.DestroyBuyFullVersionMenu ();
          ShowNextAdd ();
        }
      }
    }
    public static bool m_inExitToMainMenu = false;
    public static void ShowNextAdd()
    {
      // m_isRewardVideo records whether the ad now shown pays a reward; HandleShowResult reads it
      // for Unity ads.
      m_isRewardVideo = false;
      m_inExitToMainMenu = false;
      switch(m_nextAdType)
      {
      case AD_TO_SHOW_TYPE.ADMOB_INT: interstitial.Show(); break;
      case AD_TO_SHOW_TYPE.ADMOB_REWARD: m_isRewardVideo = true; rewardBasedVideo.Show();  break;
      case AD_TO_SHOW_TYPE.UNITY_INT:
        {
					ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
					Advertisement.Show (InterPlacementId, options);
          break;
        }
      case AD_TO_SHOW_TYPE.UNITY_REWARD: m_isRewardVideo = true;
					ShowOptions rewardOptions = new ShowOptions {resultCallback = HandleShowResult};
					Advertisement.Show (RewardedPlacementId, rewardOptions);
          break;
      }
      // Cleared after every case, NONE included, so ShowAds can queue the next ad.
      m_nextAdType = AD_TO_SHOW_TYPE.NONE;
    }
			
	/// <summary>
	/// Set by a rewarded result and consumed by GiveRewardIfAny.
	/// </summary>
	private static bool m_giveReward = false;
	private static bool m_forceIgnoreUnity = false;
	private static bool m_admobTestAds = false;
	private static bool m_needExitPause = false;

  private static RewardBasedVideoAd rewardBasedVideo;
  /// <summary>
  /// Set when a reward video opens, so a fresh one is loaded after it ends.
  /// </summary>
  private static bool m_needAdmobRewardRequest = false;
  private static bool m_needPause = false;
  private static AD_TO_SHOW_TYPE m_nextAdType = AD_TO_SHOW_TYPE.NONE;

  private static bool m_isRewardVideo = false;
  private static void RequestRewardBasedVideo()
        {
          Debug.Log("RequestRewardBasedVideo");
          string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
          if (m_admobTestAds) {
            adUnitId = "ca-app-pub-3940256099942544/5224354917";
          }
          AdRequest request = new AdRequest.Builder()
            .Build();          
          rewardBasedVideo.LoadAd(request, adUnitId);
        }
  private static InterstitialAd interstitial;
  private static void RequestInterstitial()
      {
        // An interstitial that already exists is kept, loaded or not, so repeated calls do not
        // start a second load.
        if (interstitial == null)
        {
          string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
          if(m_admobTestAds)
            adUnitId = "ca-app-pub-3940256099942544/1033173712";
          
          Debug.Log("RequestInterstitial admob");
          interstitial = new InterstitialAd(adUnitId);
          interstitial.OnAdClosed += HandleOnAdClosed;
          interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
          interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
          interstitial.OnAdLoaded += HandleOnAdLoaded;
          interstitial.OnAdOpening += HandleOnAdOpening;

          AdRequest request = new AdRequest.Builder()
            .Build();
          interstitial.LoadAd(request);
        }
      }

    /// <summary>
    /// The closed interstitial is released and nulled so the next AdMob interstitial request builds
    /// a new one; a failed load below does the same.
    /// </summary>
    public static void HandleOnAdClosed(object sender, EventArgs args)
        {
          print("HandleOnAdClosed event received.");
          ExitPause();
          if (interstitial != null)
            interstitial.Destroy();
          interstitial = null;
          m_waitTime = 0;
    }

    public static void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
          {
          print("HandleOnAdFailedToLoad event received.");
          interstitial.Destroy();
          interstitial = null;
        }

    public static void HandleOnAdLeavingApplication(object sender, EventArgs args)
        {
         print("HandleOnAdLeavingApplication event received.");
          interstitial.Destroy();
          interstitial = null;
          ExitPause();
          m_waitTime = 0;
    }

    public static void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("OnAdLoaded event received.");
    }

    public static void HandleOnAdOpening(object sender, EventArgs args)
    {
        print("HandleOnAdOpening event received.");
    }

    private static void ExitPause()
    {
      m_needExitPause = true;
    }

    /// <summary>
    /// Order: resume the game and sound, restore the saved mode, reload the reward video if needed,
    /// then pay any reward.
    /// </summary>
    private static void _ExitPauseNow()
    {
      m_needExitPause = false;
				if(Game.instance)
        		Game.instance.PauseFromAds (false);
        SoundManager.MuteAllSounds (false);
        MainMenuGUI.LoadModeAfterAdsWhenReady ();

        if (m_needAdmobRewardRequest)
        {
          m_needAdmobRewardRequest = false;
          RequestRewardBasedVideo ();
        }
				
        GiveRewardIfAny();
    }



	/// <summary>
	/// Finished pays only when the shown ad was a rewarded one; Failed leaves the timer and the
	/// reward flag untouched.
	/// </summary>
	private static void	HandleShowResult (ShowResult result) {
		ExitPause ();
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");

        // Reward player

        if(m_isRewardVideo)
					m_giveReward = true;
				m_waitTime = 0;
			break;
		case ShowResult.Skipped:
        m_waitTime = 0;
      break;
		case ShowResult.Failed:
        Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	private static void GiveRewardIfAny()
		{
		if (m_giveReward)
			{
			_instance.RewardedUserAfterAds ();
			m_giveReward = false;
		}
	}

	/// <summary>
	/// Keeps one AdsManager across scene loads: a second one destroys its own GameObject before
	/// registering.
	/// </summary>
	private void Awake()
		{
		if (_instance != null)
		{
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);

		_instance = this;

	}

  private void RewardedUserAfterAds()
      {
      Game.AddFullStartsAfterAdsSucces ();
    }

		public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
			{
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
      }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
      {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
      }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
      {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        m_needAdmobRewardRequest = true;
    }
			
		public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
			{
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
      }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
      {
          MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
          ExitPause();
          m_waitTime = 0;
      }

		/// <summary>
		/// The amount and type are only logged; any reward sets the same flag.
		/// </summary>
		public void HandleRewardBasedVideoRewarded(object sender, Reward args)
			{
			string type = args.Type;
			double amount = args.Amount;
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for "  + amount.ToString() + " " + type);

        m_giveReward = true;
        m_waitTime = 0;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
      {
      MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
      ExitPause();
      m_waitTime = 0;
    }
}

public enum AD_TO_SHOW_TYPE {
	NONE,
	ADMOB_INT,
	ADMOB_REWARD,
	UNITY_INT,
	UNITY_REWARD
}
