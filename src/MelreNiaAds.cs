/*
 * Persistent singleton that serves rewarded ads from Unity Ads, falls back to an Audience Network
 * interstitial, and reports outcomes through C# events. On start it initialises UnityThread and,
 * if the network is reachable, preloads an interstitial. ShowReward raises the tried-3-times event
 * when offline; otherwise it shows a Unity Ads rewarded video, or the loaded interstitial if that
 * video is not ready. A finished Unity video and an interstitial impression both raise
 * OnAdRewardRewardedAndClose with a reward of amount 1.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using AudienceNetwork;

/// <summary>
/// Event payloads that carry a message; Reward carries a type and an amount instead.
/// </summary>
public class AdRewardTried3TimesFailedToLoad : EventArgs{
	public string Message { get; set; }
}

public class AdRewardFacebookFailedWithNofill : EventArgs{
	public string Message { get; set; }
}

public class AdFailedToLoadEventArgs : EventArgs{
	public string Message { get; set; }
}

public class Reward : EventArgs{
	public string Type { get; set; }
	public double Amount { get; set; }
}

public class MelreNiaAds : MonoBehaviour
{

    // General reward hook event handler
    public event EventHandler<EventArgs> OnAdRewardLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdRewardFailedToLoad;
    public event EventHandler<AdRewardTried3TimesFailedToLoad> OnAdRewardTried3TimesFailedToLoad;
    public event EventHandler<AdRewardFacebookFailedWithNofill> OnAdRewardFacebookFailedWithNofill;
    public event EventHandler<EventArgs> OnAdRewardOpening;
    public event EventHandler<EventArgs> OnAdRewardStarted;
    public event EventHandler<EventArgs> OnAdRewardClosed;
    public event EventHandler<Reward> OnAdRewardRewarded;
    public event EventHandler<EventArgs> OnAdRewardLeavingApplication;
    public event EventHandler<Reward> OnAdRewardRewardedAndClose;


    public event EventHandler<EventArgs> OnAdBannerLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdBannerFailedToLoad;

    // Starter ID
    public static string FACEBOOK_BANNER_PLACEMENT_ID = string.Empty;
    public static string FACEBOOK_INTERSTITIAL_PLACEMENT_ID = "YOUR_FACEBOOK_INTERSTITIAL_PLACEMENT_ID";

    /// <summary>
    /// Set by the first instance's Awake, so Instance returns null until that Awake has run.
    /// </summary>
    private static MelreNiaAds instance;
	private bool rewardedFlag = false;

	AudienceNetwork.InterstitialAd interstitialAd;
	/// <summary>
	/// Becomes true only in the loaded callback. It is cleared when the ad is shown, logs an
	/// impression, closes, fails with "No fill", or when a new load replaces an existing ad.
	/// </summary>
	bool fbInterstitialIsLoaded = false;
	static FBInterstitialAdBridgeCallback tr;

    int rewardIndex = 0;

    //count times to retry
    int retryLoadRewardAds = 0;

    private MelreNiaAds()
    {
    }

    public static MelreNiaAds Instance
	{
		get { return instance; }
	}

    void Awake()
    {
        _MakeSingleInstance();
    }

    //Make this as a singleton
    private void _MakeSingleInstance()
    {
        // A later copy, for example from reloading the scene that holds this object, destroys its
        // own GameObject, so only the first instance survives scene loads.
        if (instance == null)
        {	
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        SetUpAds();
        
    }

    // Initialises all ads
    private void SetUpAds()
    {
		UnityThread.initUnityThread();

        InitReward();
    }

    public void InitReward()
    {
		// With no network nothing is preloaded; a later fallback in ShowfbInterstitialVideo starts
		// the load instead.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			LoadInterstitial();
		}
    }
    private void LoadInterstitial()
    {
        LoadfbInterstitialVideo();
    }

    //--------------------------------B U T T O N - A D S-----------------------------------//

    // Ad Rewards, called from script, shows video
    public void ShowReward()
    {
		
		//If there is no network to call ads
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{

			if (OnAdRewardTried3TimesFailedToLoad != null)
            {
				AdRewardTried3TimesFailedToLoad receiveEvent = new AdRewardTried3TimesFailedToLoad();
				receiveEvent.Message = "On AdReward Tried 3 Times Failed To Load";
                OnAdRewardTried3TimesFailedToLoad(this, receiveEvent);
            }
		}
		else{
			retryLoadRewardAds = 0;

			//Get the index from Player pref
			rewardIndex = PlayerPrefs.GetInt("RewardIndex", -1);

			//If the rewardindex =-1 -> first time playing or old build clear all -> random the first ads
			if (rewardIndex == -1)
			{
				// -1 is the default when the key is missing; integer Random.Range excludes its
				// upper bound, so the start index is 0, 1 or 2.
				rewardIndex = UnityEngine.Random.Range(0,3);
			}

			// Every case stores the next index modulo 3 and shows the same Unity ad, so the stored
			// value only rotates. For example, a stored 2 becomes 3 % 3 = 0 for the next call.
			switch (rewardIndex)
			{
				case 0:
					++rewardIndex;
					PlayerPrefs.SetInt("RewardIndex", (rewardIndex) % 3);
					ShowRewardedUnityAds();
					break;
				case 1:
					++rewardIndex;
					PlayerPrefs.SetInt("RewardIndex", (rewardIndex) % 3);
					ShowRewardedUnityAds();
					break;
				case 2:
					++rewardIndex;
					PlayerPrefs.SetInt("RewardIndex", (rewardIndex) % 3);
					ShowRewardedUnityAds();
					break;
			}

		}
    }

    #region FB INTERSTITIAL
    public void LoadfbInterstitialVideo()
    {
        Debug.Log("Interstitial LoadfbInterstitialVideo.");
        // Cleanup old instance
        if (interstitialAd != null)
        {
            // The old ad is disposed and the flag cleared before the replacement exists, so
            // ShowfbInterstitialVideo cannot show the disposed instance.
            interstitialAd.Dispose();
            fbInterstitialIsLoaded = false;
        }

        // Create instance
        interstitialAd = new AudienceNetwork.InterstitialAd(FACEBOOK_INTERSTITIAL_PLACEMENT_ID);
        interstitialAd.Register(gameObject);

        interstitialAd.InterstitialAdDidLoad = delegate ()
        {
            Debug.Log("Interstitial ad loaded.");
            fbInterstitialIsLoaded = true;

            if (OnAdRewardLoaded != null)
            {
                EventArgs receiveEvent = new EventArgs();
                OnAdRewardLoaded(this, receiveEvent);
            }
        };

        interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("Interstitial ad failed to load with error: " + error);
			// Only a "No fill" error clears the flag here; the failure event is raised for every
			// error.
			if(error == "No fill"){
				fbInterstitialIsLoaded = false;
			}


            if (OnAdRewardFailedToLoad != null)
            {
                AdFailedToLoadEventArgs receiveEvent = new AdFailedToLoadEventArgs
                {
                    Message = "Unity Facebook Ads Fail with error: " + error
                };
                OnAdRewardFailedToLoad(this, receiveEvent);
            }
        };

        interstitialAd.InterstitialAdWillLogImpression = delegate ()
        {
            Debug.Log("Interstitial ad logged impression.");

            // The impression, not the close, grants the reward, so the reward event fires as soon
            // as the interstitial is displayed.
            Reward receiveEvent = new Reward
            {
                Type = "MelreNia reward",
                Amount = 1
            };

            OnAdRewardRewardedAndClose(this, receiveEvent);
            fbInterstitialIsLoaded = false;
        };

        interstitialAd.InterstitialAdDidClick = delegate ()
        {
            Debug.Log("Interstitial ad clicked.");
        };

        interstitialAd.interstitialAdDidClose = delegate ()
        {
            Debug.Log("Interstitial video ad did close.");
            // Closing starts loading the next interstitial right away, so another is requested as
            // soon as one is dismissed.
            if (interstitialAd != null)
            {
                fbInterstitialIsLoaded = false;
                LoadfbInterstitialVideo();
            }
        };

        interstitialAd.LoadAd();
    }

    public void ShowfbInterstitialVideo()
    {
        // When nothing is loaded, this call only starts a load: no ad appears now, and the next
        // event comes from the load callbacks.
        if (fbInterstitialIsLoaded)
        {
            Debug.Log("Interstitial showing...");
            interstitialAd.Show();
            fbInterstitialIsLoaded = false;
        }
        else
        {
            Debug.Log("Ad not loaded. Click load to request an ad.");
            LoadfbInterstitialVideo();
        }
    }

	public void ShowRewardedUnityAds(){
		// If the "rewardedVideo" placement is not ready, the interstitial fallback runs instead.
		if(Advertisement.IsReady("rewardedVideo")){
			Debug.Log("The Unity ad is Ready.");
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}else{
			Debug.Log("The Unity ad is not Ready.");
			ShowfbInterstitialVideo();
		}
	}

	/// <summary>
	/// Only a finished video grants the reward; skipped and failed results are just logged.
	/// </summary>
	private void HandleShowResult(ShowResult result){
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The Unity ad was successfully shown.");
			//Makethe reward as RewardInstance
			Reward instanceReward = new Reward
			{
				Type = "MelreNia reward",
				Amount = 1
			};
			OnAdRewardRewardedAndClose(this, instanceReward);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
    #endregion

    // Dispose the interstitial ad
    public void Destroy()
    {
        // Nulling the field makes a close callback that arrives afterwards skip the reload.
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
            interstitialAd = null;
        }
    }
}
