/*
 * A single persistent object sets up saved settings, analytics and ads at launch, then offers
 * helpers that the game's scenes call. Start keeps only the first instance and attaches the plugin
 * callbacks. It then seeds or updates PlayerPrefs, opens a Flurry session, picks tablet or phone
 * ad ids and requests a banner before loading the menu a second later. Ad state is shared through
 * the loaded flags and the interstitial counter: the load callbacks set them and
 * ShowInterstitialAd reads and resets them. Flurry sessions follow the app's pause, resume and
 * quit events.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginManager : MonoBehaviour {
	
	//static values
	public static PluginManager manager;
	public static string googlePlayStoreURL = "https://links.example/app";

	//FB setup
	public static bool isFBInit;
	//purchase properties
	bool showPurchasesRestoredMessage;
	


	//ad control
	public static int interstitialCounter;
	/// <summary>
	/// Every third ShowInterstitialAd call can show an ad, and the call before it preloads one.
	/// </summary>
	int interstitialFrequency = 3;
	
	
	//ad ids	
	string tabletInterstitialAdId = "YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID";
	string phoneInterstitialAdId = "YOUR_PHONE_INTERSTITIAL_AD_UNIT_ID";	
	string tabletBannerAdID = "YOUR_TABLET_BANNER_AD_UNIT_ID";
	string phoneBannerAdID = "YOUR_PHONE_BANNER_AD_UNIT_ID";
	string flurryKey = "YOUR_FLURRY_API_KEY";
	
	//mopub ad control
	bool smartToggleAd = false;
	/// <summary>
	/// Cleared when a banner is requested and set by the MoPub load callback, so it stays false
	/// until the current request has loaded.
	/// </summary>
	public static bool mopubBannerAdLoaded = false;
	bool moPubInterstitialAdLoaded;
	
	string interstitialAdId;
	string bannerAdId;
	/// <summary>
	/// The last reachability seen, which AdAutoConnection compares against to catch the moment a
	/// lost connection comes back.
	/// </summary>
	NetworkReachability prevNetworkReachability;
	
	/// <summary>
	/// Set from system memory in Start. Below 750 MB a device counts as low end, and below 500 MB
	/// banners are turned off as well.
	/// </summary>
	public static bool isLowEndDevice;
	public static bool disableBannerAds;
	
	
	public static string etceteraMessageState;
	
	public static bool playingForTheFirstTime;

	void Start () {
		
		// Only the first instance survives, and any later copy destroys itself, so the callbacks
		// below are attached just once.
		if(manager == null)
		{
			
			isLowEndDevice = false;
			disableBannerAds = false;
			if(SystemInfo.systemMemorySize < 750)
			{
				isLowEndDevice = true;
				ApplyMobileShader(road.material);
			}
			if(SystemInfo.systemMemorySize < 500)
			{
				disableBannerAds = true;
			}
			
			
			
			
			// Reset here, and SetupPlayerData turns it back on when no saved data exists, so it
			// must run before that call.
			playingForTheFirstTime = false;
			
			// Attached before any ad request below, so the load and fail events of these requests
			// reach this object.
			EtceteraAndroidManager.alertButtonClickedEvent += PopUpButtonClicked;
			MoPubAndroidManager.onAdLoadedEvent += BannerAdLoaded;
			MoPubAndroidManager.onAdFailedEvent += onAdFailedEvent;
			MoPubAndroidManager.onInterstitialLoadedEvent += InterstitialAdLoaded;
			MoPubAndroidManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
			FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
			FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
			
			manager = this;
			DontDestroyOnLoad(gameObject);
			SetupPlayerData();
			
			
			
			// The session is opened before the launch count is logged. SetupPlayerData has already
			// incremented the count, so a first launch logs 1.
			ToggleFlurryLogging(true);
			//record game launch count
			AddFlurryLogWithParameters("game launch count", "count", PlayerPrefs.GetInt("GameLaunchCount").ToString());
			
			// The ids are chosen before CreateBannerAd runs, because it reads bannerAdId.
			bannerAdId = (DisplayMetricsAndroid.IsTablet) ? tabletBannerAdID : phoneBannerAdID;
			interstitialAdId = (DisplayMetricsAndroid.IsTablet) ? tabletInterstitialAdId : phoneInterstitialAdId;
			
			// On a fresh install the banner request waits 30 seconds, and otherwise it is made at
			// once.
			if(playingForTheFirstTime == true)
			{
				Invoke("CreateBannerAd", 30.0f);
			}
			else
			{
				CreateBannerAd();
			}
			
			prevNetworkReachability = Application.internetReachability;
			
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Invoke("LoadMenu", 1.0f); //this just delays the menu so the ads can be created in the background
			
		}
		else
		{
			Destroy(gameObject);
		}
		
		
	}
	
	
	void LoadMenu()
	{
		Application.LoadLevel("Menu");
	}
	
	/// <summary>
	/// Ends the Flurry session when the app goes to the background and starts a new one when it
	/// returns.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus){
			ToggleFlurryLogging(false);
		}else{
			ToggleFlurryLogging(true);
		}
	}
	
	void OnApplicationQuit()
	{
		ToggleFlurryLogging(false);
	}
	
	void SetupPlayerData()
	{
		// The key "1000" marks that defaults were written. If it is missing, all saved prefs are
		// wiped and rebuilt, so changing this number resets every player's data.
		int appId = 1000;
		if(!PlayerPrefs.HasKey(appId.ToString()))
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();

			
			//remember app id
			PlayerPrefs.SetInt(appId.ToString(), appId);
			PlayerPrefs.SetInt("HighScore", 100);
			
			//game settings
			PlayerPrefs.SetInt("AudioEnabled", 1);
			
			//car unlocking
			PlayerPrefs.SetInt("Car2UnlockScore", 5000);
			PlayerPrefs.SetInt("Car3UnlockScore", 10000);
			
			//ads settings
			PlayerPrefs.SetInt("AdsEnabled", 1);
			
			
			//Car driving restart load the tutorial straight away
			PlayerPrefs.SetInt("RestartAndLoadTutorial", 0);
			
			
			//rate us popup settings
			PlayerPrefs.SetInt("LevelWinCount", 0);
			
			//player prefs car unlocks
			PlayerPrefs.SetInt("Car1Unlocked", 1);
			PlayerPrefs.SetInt("Car2Unlocked", 0);
			PlayerPrefs.SetInt("Car3Unlocked", 0);
			
			//cam setting
			PlayerPrefs.SetInt("CurrentCamType", 0); //0=normal; 1=close; 2=farCam
			
			//Input setting for steering
			PlayerPrefs.SetString("SteerInput", "Tilt");
			
			//Input sensitivity
			PlayerPrefs.SetInt("TiltSensitivity", 5); //5 is default
			
			//tutorial done or not
			PlayerPrefs.SetInt("TutorialDone", 0); //0 = no; 1=yes
			
			PlayerPrefs.SetInt("PlayCount", 0);
			
			
			
			
			playingForTheFirstTime = true;
			
		}
		// Runs on every launch. GetInt returns 0 for a missing key, so the first launch stores 1.
		PlayerPrefs.SetInt("GameLaunchCount", 1+PlayerPrefs.GetInt("GameLaunchCount"));
		PlayerPrefs.Save();
	}
	
	
	public void ShowEtceteraMessage(string heading, string message, string buttonLabel)
	{
		EtceteraAndroid.showAlert(heading, message, buttonLabel);
	}

	public void AdAutoConnection()
	{
		// Acts only on the change from offline to online, so it has to be called repeatedly. Each
		// call stores the current state for the next comparison.
		if(prevNetworkReachability == NetworkReachability.NotReachable  && Application.internetReachability != NetworkReachability.NotReachable)
		{
			//connected to the internet now
			if(PlayerPrefs.GetInt("AdsEnabled") == 1)
				CreateBannerAd();
		}
		prevNetworkReachability = Application.internetReachability;
	}

	public void CreateBannerAd()
	{
		// Skipped when the player has turned ads off or the device has less than 500 MB of memory.
		if(PlayerPrefs.GetInt("AdsEnabled") == 1 && !disableBannerAds)
		{
			mopubBannerAdLoaded = false;
			MoPubAndroid.createBanner(bannerAdId, MoPubAdPlacement.BottomCenter);
		}
	}
	
	public void ToggleBannerAd(bool state)
	{
		
		
		if(PlayerPrefs.GetInt("AdsEnabled") == 1){
			// hideBanner takes a hide flag, so state is inverted. With ads off, the banner is
			// hidden whatever state asks for.
			MoPubAndroid.hideBanner(!state);
			
		}
		else{
			MoPubAndroid.hideBanner(true);
		}
	}
	
	public void ShowInterstitialAd()
	{
		if(PlayerPrefs.GetInt("AdsEnabled") == 1)
		{
			// With a frequency of 3, call 1 does nothing and call 2 requests an ad if none is
			// loaded. Call 3 shows the ad if it loaded and resets the counter either way, so a
			// failed load just starts the next cycle.
			interstitialCounter++;
			
			if(interstitialCounter == interstitialFrequency-1)
			{
				//preload Ad
				
				if(!moPubInterstitialAdLoaded)
				{
					MoPubAndroid.requestInterstitalAd(interstitialAdId);
				}
				
			}
			else if(interstitialCounter >= interstitialFrequency)
			{
				if(moPubInterstitialAdLoaded)
				{
					interstitialCounter = 0;
					
			    	MoPubAndroid.showInterstitalAd();
					moPubInterstitialAdLoaded = false;
				}
				else
				{
					interstitialCounter = 0;
					moPubInterstitialAdLoaded = false;
				}
				
				
			}
			
		}
	}
	
	
	public void OpenMoreAppsPage()
	{
		Application.OpenURL("market://search?q=pub:examplepublisher");	
		AddFlurryLog("more games button clicked");
	}
	
	void PopUpButtonClicked(string button)
	{
		switch(button)
		{
			// The alert reports the button label. "Yes" quits the app, and any other label is
			// ignored.
			case "Yes":
				Application.Quit();
				break;
			case "No":
				break;
		}
	} 
	
	public void ShowRateUsPopUp()
	{
		
		// Counts wins up to 5 and prompts on the next call if online. Setting -3 then takes eight
		// more counted wins, so the ninth call prompts again. When offline, the count stays at 5
		// and the prompt is retried on the next call.
		if(PlayerPrefs.GetInt("LevelWinCount") < 5)
		{
			PlayerPrefs.SetInt("LevelWinCount", PlayerPrefs.GetInt("LevelWinCount")+1);
			PlayerPrefs.Save();
		}
		else
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				PlayerPrefs.SetInt("LevelWinCount", -3);
				PlayerPrefs.Save();
				string heading = "Loved it?";
				string message = "Then give us 5 stars!";
				EtceteraAndroid.askForReviewNow(heading, message, false);
			}
		}
	}
	
	public void ToggleFlurryLogging(bool state)
	{
		if(state == true)
		{
			FlurryAndroid.setLogEnabled(false); //true shows all flurry logs in console
			FlurryAndroid.onStartSession(flurryKey, false, false);
		}
		else
		{
			FlurryAndroid.onEndSession();
		}
	}
	
	public void AddFlurryLog(string log)
	{
		FlurryAndroid.logEvent(log);
	}
	
	public void AddFlurryLogWithParameters(string log, string parameterKey, string parameterValue)
	{
		// Flurry takes event parameters as a dictionary, so the single key and value pair is
		// wrapped in one.
		Dictionary<string,string> paramsDict = new Dictionary<string, string>();
		paramsDict.Add(parameterKey, parameterValue);
		FlurryAndroid.logEvent(log, paramsDict);
	}
	
	public void spaceDidReceiveAdEvent( string adSpace )
	{
	}
	
	public void spaceDidFailToReceiveAdEvent( string adSpace )
	{
	}
	
	
	private void BannerAdLoaded()
	{
		mopubBannerAdLoaded = true;
		
		print ("Banner Ad Loaded");
		// Tells the menu controller if it exists, and otherwise the UI root, so whichever scene is
		// loaded can react to the new banner.
		GameObject go = GameObject.Find("MainMenuControl");
		if(go)
		{
			go.SendMessage("BannerAdLoaded");
		}
		else
		{
			go = GameObject.Find("UI Root");
			if(go)
			{
				go.SendMessage("BannerAdLoaded");
			}
		}
		
		
	}

	private void onAdFailedEvent()
	{
		
	}
	
	private void onAdClickedEvent()
	{
		
	}
	private void onAdExpandedEvent()
	{
		
	}
	private void onAdCollapsedEvent()
	{
		
	}
	
	public void InterstitialAdLoaded()
	{
		// ShowInterstitialAd reads this and clears it when deciding whether to show.
		moPubInterstitialAdLoaded = true;
	}
	
	private void onInterstitialFailedEvent()
	{
	}
	private void onInterstitialShownEvent()
	{
		
	}
	private void onInterstitialClickedEvent()
	{
		
	}
	private void onInterstitialDismissedEvent()
	{
		
	}
	
	
	//Mobile diffuse shader
	public Shader mobileRoadShader;
	public Shader mobileDiffuseShader;
	public Renderer road;
	
	public void ApplyMobileShader(Material objectMaterial)
	{
		// A null material is ignored.
		if(objectMaterial != null)
			objectMaterial.shader = mobileRoadShader;
	}
	public void ApplyMobileDiffuseShader(Material objectMaterial)
	{
		if(objectMaterial != null)
			objectMaterial.shader = mobileDiffuseShader;
	}
	
}
