/*
 * Chooses the ad network for interstitials, shows them, and runs rewarded videos through AppLovin.
 * Start loads the saved network and alternation counter, then SelectAdNetwork fetches a code that
 * maps to Chartboost, Alternate (AppLovin) or Split. ShowInterstitial routes by that choice, and
 * in Split mode it alternates providers using currentAdNum. AppLovin event strings reach
 * onAppLovinEventReceived, which mutes audio during ads, tracks whether a rewarded video is loaded
 * and fires the ShowIncentivizedVideo callback when a reward is approved.
 */
using UnityEngine;
using System.Collections;

public class AdManager : SingletonScript<AdManager> {
			
	public AudioCrumb giveRewardCrumb;
	
	[HideInInspector]
	public bool playingIncentivizedAd;
	
	string url = "http://www.config.example/highwayrider/AdNetwork.txt";
	string url2 = "http://www.config.example/highwayrider/AdNetwork-Android.txt";
	string incentivizedURL = "http://www.config.example/highwayrider/IncentivizedVideoDelay.txt";
	string incentivizedURL2 = "http://www.config.example/highwayrider/IncentivizedVideoDelay-Android.txt";
	int timeBetweenVideoAds = 300;
	
	// Chartboost credentials
	string chartboostAppID = "CHARTBOOST_APP_ID";
	string chartboostAppSig = "CHARTBOOST_APP_SIGNATURE";
	string appLovinKey = "APPLOVIN_SDK_KEY";
	string vungleKey = "VUNGLE_APP_ID";
	
	// Chartboost android credentials
	string chartboostAppIDAndroid = "CHARTBOOST_ANDROID_APP_ID";
	string chartboostAppSigAndroid = "CHARTBOOST_ANDROID_APP_SIGNATURE";
	string appLovinKeyAndroid = "";
	string vungleKeyAndroid = "VUNGLE_ANDROID_APP_ID";
	
	// Chartboost amazon credentials
	string chartboostAppIDAmazon = "CHARTBOOST_AMAZON_APP_ID";
	string chartboostAppSigAmazon = "CHARTBOOST_AMAZON_APP_SIGNATURE";
	string vungleKeyAmazon = "VUNGLE_AMAZON_APP_ID";
	
	AdNetwork currentNetwork;
	public AdNetwork CurrentNetwork
	{
		get 
		{
			return currentNetwork;	
		}
	}
	
	int currentAdNum;
	
	int playsSinceIncentivizedVideoShow;
	
	// how long to wait before showing next video
	int incentivizedVideoDelay = 5;
	
	bool showingVideo;
	
	public delegate void FinishedVideoPlaybackDelegate();
    FinishedVideoPlaybackDelegate finishedVideoPlaybackDelegate;
	
	float lastVideoShowTime;
	
	float lastCheckTime = -1;
	
	bool loadedRewardVideo;
		
	void OnEnable()
	{
		ChartboostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
		
		GameManager.newGameEvent += newGameEvent;
	}
	
	void OnDisable()
	{
		ChartboostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitialEvent;
		
		GameManager.newGameEvent -= newGameEvent;
	}
	
	// Use this for initialization
	void Start () {
		ChartboostAndroid.init(chartboostAppIDAndroid, chartboostAppSigAndroid, true); //cache interstitial automatically
		
		ChartboostAndroid.cacheInterstitial("Default");
		ChartboostAndroid.cacheMoreApps("MoreApps");
		
		AppLovin.InitializeSdk();
		AppLovin.SetUnityAdListener("AdManager");
		
		currentNetwork = (AdNetwork)PlayerPrefsx.GetInt("AdNetwork", 0);
		
		currentAdNum = PlayerPrefsx.GetInt("AdNum", 0);
		
		SelectAdNetwork();
	}
	
	public void SelectAdNetwork()
	{
		// The first call always fetches because lastCheckTime starts at -1. Later calls fetch only
		// after more than 200 seconds of real time.
		if(lastCheckTime < 0 || (Time.realtimeSinceStartup - lastCheckTime > 200)) // check once every 200 seconds
		{
			StartCoroutine(SelectNetworkHelper(url2));
			lastCheckTime = Time.realtimeSinceStartup;
		}
	}
	
	private IEnumerator SelectNetworkHelper(string address)
	{
		WWW www = new WWW(address);
		
		float submitTimeout = 2.5f;
        // Wait until we're either finished or have timed out:
        float timer = 0.0f;
		// The timer adds Time.deltaTime, so the 2.5 second limit counts scaled frame time, and a
		// response that arrives after it is ignored.
		while(timer < submitTimeout && !www.isDone)
        {
            // Wait a single frame:
            timer += Time.deltaTime;
            yield return null;
		}
		
        // On an error or timeout, the network loaded from PlayerPrefs in Start stays in use and
        // nothing is saved.
        if( www.error == null && timer < submitTimeout ){
            string networkStr = www.text;
			
			switch(networkStr)
			{
				case "CB":
					currentNetwork = AdNetwork.Chartboost;
					break;
					
				case "AL":
					case "VU":
					currentNetwork = AdNetwork.Alternate;
					break;
					
				case "CBAL":
					currentNetwork = AdNetwork.Split;
					break;
					
				// Any unrecognised code falls back to Chartboost.
				default:
					currentNetwork = AdNetwork.Chartboost;
					break;
			}
						
			PlayerPrefsx.SetInt("AdNetwork", (int)currentNetwork);
        }
        www.Dispose();
        
		if(currentNetwork == AdNetwork.Alternate || currentNetwork == AdNetwork.Split)
		{
			AppLovin.PreloadInterstitial();
		}
		
		// wait 8 seconds, then test to see if we were able to preload a video
		yield return new WaitForSeconds(8.0f);
		// Only Alternate falls back to Chartboost when nothing is preloaded after 8 seconds. This
		// switch is not written to PlayerPrefs, so the next launch starts from the saved network
		// again.
		if(currentNetwork == AdNetwork.Alternate && !AppLovin.HasPreloadedInterstitial())
		{
			currentNetwork = AdNetwork.Chartboost;
			currentAdNum = 0;
			Debug.Log("opt out");
		}
	}
	
	public void ShowInterstitial()
	{
		Debug.Log("showing interstitial");
		if(currentNetwork == AdNetwork.Chartboost)
		{
			ChartboostAndroid.showInterstitial("Default");
		}
		else if(currentNetwork == AdNetwork.Alternate)
		{
			AppLovin.ShowInterstitial();
		}
		else if(currentNetwork == AdNetwork.Split)
		{
			// With currentAdNum 0, Chartboost is preferred and AppLovin covers a missing cache.
			// With 1, AppLovin is preferred and Chartboost covers a missing preload. Each show
			// flips the counter, so shows go 0, 1, 0, 1.
			if(currentAdNum == 0)
			{
				if(ChartboostAndroid.hasCachedInterstitial("Default"))
				{
					ChartboostAndroid.showInterstitial("Default");
				}
				else
				{
					AppLovin.ShowInterstitial();
				}
				currentAdNum = 1;
			}
			else
			{
				if(AppLovin.HasPreloadedInterstitial())
				{
					AppLovin.ShowInterstitial();
				}
				else
				{
					ChartboostAndroid.showInterstitial("Default");
				}
				currentAdNum = 0;
			}
		}
		
		// Clearing this keeps later display events from being treated as part of a rewarded video.
		playingIncentivizedAd = false;
	}
	
	public void CacheIncentivizedVideo()
	{
		AppLovin.LoadRewardedInterstitial();
	}
	
	public void ShowIncentivizedVideo(FinishedVideoPlaybackDelegate callbackFunction)
	{
		// Without a loaded video this only requests one and returns without calling
		// callbackFunction, so the caller must try again later.
		if(!loadedRewardVideo)
		{
			CacheIncentivizedVideo();
			return;
		}
		
		AppLovin.ShowRewardedInterstitial();
		this.finishedVideoPlaybackDelegate = callbackFunction;
		
		playingIncentivizedAd = true;
	}
	
	void newGameEvent(bool firstRun)
	{
		playsSinceIncentivizedVideoShow++;
	}
	
	void didFinishInterstitialEvent(string location, string reason)
	{
		// Re-caches the same location after each Chartboost interstitial so the next show has one
		// ready.
		ChartboostAndroid.cacheInterstitial(location);
	}
	
	public bool ShowingInterstitial()
	{
		// Only AppLovin is queried, so with Chartboost as the network this reports false.
		if(currentNetwork == AdNetwork.Alternate || currentNetwork == AdNetwork.Split)
		{
			return AppLovin.IsInterstitialShowing();
		}
		return false;
	}
	
	public bool ShowingVideo()
	{
		return showingVideo;
	}
	
	public bool ShouldShowIncentivizedVideoAd()
	{
		// A delay of 0 allows a video every time. Otherwise newGameEvent must have counted that
		// many plays, such as 5 new games with the default delay of 5.
		return (incentivizedVideoDelay == 0 || playsSinceIncentivizedVideoShow >= incentivizedVideoDelay);
	}
	
	void onAppLovinEventReceived(string ev)
	{
		// Events are matched by substring. Display and video-start events mute all audio, and hide
		// or stop events restore the volume to 1.
		if(ev.Contains("DISPLAYEDINTER") || ev.Contains("VIDEOBEGAN"))
		{
			AudioListener.volume = 0;
			
			if(ev.Contains("VIDEOBEGAN"))
			{
				showingVideo = true;
			}
		}
		else if(ev.Contains("HIDDENINTER") || ev.Contains("VIDEOSTOPPED"))
		{
			AudioListener.volume = 1;
			
			if(ev.Contains("VIDEOSTOPPED"))
			{
				showingVideo = false;
			}
		}
		
		if(ev.Contains("LOADEDREWARDED"))
		{
			loadedRewardVideo = true;
		}
			
		if(ev.Contains("DISPLAYEDINTER"))
		{
			// An interstitial shown while a rewarded video is requested consumes the loaded video,
			// so another load event is needed first.
			if(playingIncentivizedAd)
			{
				loadedRewardVideo = false;
			}
		}
		else if(ev.Contains("REWARDAPPROVED"))
		{
			// lastVideoShowTime starts at 0, so approvals within 5 seconds of startup are also
			// ignored.
			if(Time.realtimeSinceStartup - lastVideoShowTime < 5) // prevents double receiving of this event
				return;
			
			if(playingIncentivizedAd)
			{
				// Resetting the counter restarts the ShouldShowIncentivizedVideoAd delay, and the
				// next rewarded video is requested after the callback.
				playsSinceIncentivizedVideoShow = 0;
				
				if(finishedVideoPlaybackDelegate != null)
	            {
					finishedVideoPlaybackDelegate();
	            }
				
				CacheIncentivizedVideo();
				
				lastVideoShowTime = Time.realtimeSinceStartup;
			}
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			// The Split alternation position survives restarts only through this save.
			PlayerPrefsx.SetInt("AdNum", currentAdNum);
		}
	}
}
