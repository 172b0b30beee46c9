/*
 * Checks the launcher's PluginManager: first-launch defaults and the launch count in PlayerPrefs,
 * the delayed menu load and banner, the single-manager rule, the low-memory and tablet setups,
 * banner and interstitial handling, the rate prompt, the analytics session, the quit alert, mobile
 * shaders and the ad test screen. Tests advance 0.02 s frames or call the manager directly. They
 * then read PlayerPrefs, the Application and Screen values, and the static state on MoPubAndroid,
 * FlurryAndroid and EtceteraAndroid. Relaunch keeps the saved settings and resets all else, so
 * tests use it to play a later run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// P1 to P8: the launcher, ads, analytics, prompts, shaders and the ad test screen.
public class LauncherTests : SceneTest
{
	/// <summary>
	/// Stands in as the menu controller: it counts each BannerAdLoaded message the manager sends to
	/// it.
	/// </summary>
	public class Menu : MonoBehaviour
	{
		public int bannersLoaded;
		void BannerAdLoaded() { bannersLoaded++; }
	}

	PluginManager manager { get { return scene.launcher; } }

	/// <summary>
	/// Runs a frame after setting the click, so the GUI buttons see it during that frame.
	/// </summary>
	void Click(float x, float y)
	{
		GUI.click = new Vector2(x, y);
		Frames(1);
	}

	[Fact]
	public void AFirstLaunchWritesTheDefaultsAndALaterOneKeepsThem()
	{
		Frames(1);
		Assert.Equal(100, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(5, PlayerPrefs.GetInt("TiltSensitivity"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameLaunchCount"));
		Assert.Equal("1", FlurryAndroid.events.Single(e => e.Key == "game launch count").Value["count"]);
		Assert.True(FlurryAndroid.sessionOpen);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Null(Application.loadedLevelName);
		// 1 + 51 frames are 1.04 s; the menu level must not load before that.
		Frames(51);
		Assert.Equal("Menu", Application.loadedLevelName);
		// A first run shows its banner after 30 seconds.
		Assert.Null(MoPubAndroid.bannerAdUnitId);
		// 1 + 51 + 1449 frames are 1501, or 30.02 s, so the first-run banner appears just after 30
		// s.
		Frames(1449);
		Assert.Equal("YOUR_PHONE_BANNER_AD_UNIT_ID", MoPubAndroid.bannerAdUnitId);
		Assert.Equal(MoPubAdPlacement.BottomCenter, MoPubAndroid.bannerPlacement);

		PlayerPrefs.SetInt("HighScore", 5000);
		Relaunch();
		// On a later launch the saved high score stays, the count rises to 2, and the banner is
		// created in the first frame.
		Frames(1);
		Assert.False(PluginManager.playingForTheFirstTime);
		Assert.Equal(5000, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(2, PlayerPrefs.GetInt("GameLaunchCount"));
		Assert.NotNull(MoPubAndroid.bannerAdUnitId);
	}

	[Fact]
	public void ASecondManagerDestroysItself()
	{
		Frames(1);
		new GameObject("Second Launcher").AddComponent<PluginManager>();
		// Within one frame the second manager is gone and the first stays; the single event shows
		// that the second logged no launch.
		Frames(1);
		Assert.Null(GameObject.Find("Second Launcher"));
		Assert.Same(manager, PluginManager.manager);
		Assert.Single(FlurryAndroid.events);
	}

	[Fact]
	public void LowMemoryOrATabletChangesTheSetup()
	{
		Frames(1);
		Relaunch();
		// 700 MB marks a low-end device, which gets the mobile road shader; the 1280x800 screen at
		// 160 dpi gets the tablet ad units.
		SystemInfo.systemMemorySize = 700;
		Screen.width = 1280;
		Screen.height = 800;
		Screen.dpi = 160;
		Frames(1);
		Assert.True(PluginManager.isLowEndDevice);
		Assert.Same(manager.mobileRoadShader, manager.road.material.shader);
		Assert.Equal("YOUR_TABLET_BANNER_AD_UNIT_ID", MoPubAndroid.bannerAdUnitId);
		manager.ShowInterstitialAd();
		// The second call is the one that preloads, which sets the interstitial unit.
		manager.ShowInterstitialAd();
		Assert.Equal("YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID", MoPubAndroid.interstitialAdUnitId);

		Relaunch();
		// At 400 MB banners are turned off, and no banner unit is set.
		SystemInfo.systemMemorySize = 400;
		Frames(1);
		Assert.True(PluginManager.disableBannerAds);
		Assert.Null(MoPubAndroid.bannerAdUnitId);
	}

	[Fact]
	public void ABannerLoadedAfterReconnectingTellsTheMenuOnce()
	{
		Frames(1);
		Relaunch();
		Menu menu = new GameObject("MainMenuControl").AddComponent<Menu>();
		Frames(1);
		Assert.Equal(1, menu.bannersLoaded);
		Application.internetReachability = NetworkReachability.NotReachable;
		// Offline, the banner is not loaded; reconnecting through AdAutoConnection loads it and
		// tells the menu a second time.
		manager.AdAutoConnection();
		manager.CreateBannerAd();
		Assert.False(PluginManager.mopubBannerAdLoaded);
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		manager.AdAutoConnection();
		Assert.True(PluginManager.mopubBannerAdLoaded);
		Assert.Equal(2, menu.bannersLoaded);

		// Without a menu controller the notice goes to the UI root.
		Object.Destroy(menu.gameObject);
		// The menu controller is gone, so the manager must find the UI Root instead.
		Menu root = new GameObject("UI Root").AddComponent<Menu>();
		manager.CreateBannerAd();
		Assert.Equal(1, root.bannersLoaded);
	}

	[Fact]
	public void BannersFollowTheAdsSetting()
	{
		Frames(1);
		manager.CreateBannerAd();
		manager.ToggleBannerAd(false);
		Assert.True(MoPubAndroid.bannerHidden);
		manager.ToggleBannerAd(true);
		Assert.False(MoPubAndroid.bannerHidden);

		PlayerPrefs.SetInt("AdsEnabled", 0);
		// With AdsEnabled at 0 a request to show still hides the banner, no new banner is created,
		// and the interstitial counter does not advance.
		manager.ToggleBannerAd(true);
		Assert.True(MoPubAndroid.bannerHidden);
		MoPubAndroid.destroyBanner();
		manager.CreateBannerAd();
		Assert.Null(MoPubAndroid.bannerAdUnitId);
		manager.ShowInterstitialAd();
		Assert.Equal(0, PluginManager.interstitialCounter);
	}

	[Fact]
	public void TheThirdCallShowsTheInterstitialPreloadedOnTheSecond()
	{
		Frames(1);
		// The first call only counts, the second preloads, and the third shows the ad and resets
		// the counter to 0.
		manager.ShowInterstitialAd();
		Assert.False(MoPubAndroid.interstitialLoaded);
		manager.ShowInterstitialAd();
		Assert.True(MoPubAndroid.interstitialLoaded);
		manager.ShowInterstitialAd();
		Assert.Equal(1, MoPubAndroid.interstitialsShown);
		Assert.Equal(0, PluginManager.interstitialCounter);
	}

	[Fact]
	public void WhenNoInterstitialLoadedTheCycleStartsAgain()
	{
		Frames(1);
		Application.internetReachability = NetworkReachability.NotReachable;
		// Offline, three calls reset the counter with nothing shown; back online, two calls only
		// preload.
		for (int i = 0; i < 3; i++)
			manager.ShowInterstitialAd();
		Assert.Equal(0, PluginManager.interstitialCounter);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		manager.ShowInterstitialAd();
		manager.ShowInterstitialAd();
		Assert.True(MoPubAndroid.interstitialLoaded);
		Assert.Equal(0, MoPubAndroid.interstitialsShown);
	}

	[Fact]
	public void TheRatePromptComesAfterFiveWinsOnlineThenEightMore()
	{
		Frames(1);
		for (int i = 0; i < 5; i++)
			manager.ShowRateUsPopUp();
		Application.internetReachability = NetworkReachability.NotReachable;
		// The offline call is not counted, since LevelWinCount stays 5 after six calls.
		manager.ShowRateUsPopUp();
		Assert.Empty(EtceteraAndroid.shown);
		Assert.Equal(5, PlayerPrefs.GetInt("LevelWinCount"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// The first prompt shows on this online call; eight more calls show nothing and the ninth
		// shows the second.
		manager.ShowRateUsPopUp();
		Assert.Single(EtceteraAndroid.shown);
		for (int i = 0; i < 8; i++)
			manager.ShowRateUsPopUp();
		Assert.Single(EtceteraAndroid.shown);
		manager.ShowRateUsPopUp();
		Assert.Equal(2, EtceteraAndroid.shown.Count);
	}

	[Fact]
	public void AnalyticsFollowTheAppAndLogEvents()
	{
		Frames(1);
		// Pausing closes the analytics session and resuming reopens it; the events must come in
		// order after the launch count.
		manager.gameObject.SendMessage("OnApplicationPause", true);
		Assert.False(FlurryAndroid.sessionOpen);
		manager.gameObject.SendMessage("OnApplicationPause", false);
		Assert.True(FlurryAndroid.sessionOpen);
		manager.AddFlurryLog("level won");
		manager.AddFlurryLogWithParameters("car chosen", "car", "2");
		manager.OpenMoreAppsPage();
		Assert.StartsWith("market://", Application.openedURL);
		Assert.Equal(new[] { "game launch count", "level won", "car chosen", "more games button clicked" }, FlurryAndroid.events.Select(e => e.Key));
		Assert.Equal("2", FlurryAndroid.events[2].Value["car"]);
		manager.gameObject.SendMessage("OnApplicationQuit");
		Assert.False(FlurryAndroid.sessionOpen);
	}

	[Fact]
	public void YesOnTheAlertQuitsTheGame()
	{
		Frames(1);
		manager.ShowEtceteraMessage("Quit?", "Leave the game?", "Yes");
		Assert.Contains("Leave the game?", EtceteraAndroid.shown[0]);
		// Only the "Yes" button quits.
		EtceteraAndroidManager.PressButton("No");
		Assert.False(Application.quit);
		EtceteraAndroidManager.PressButton("Yes");
		Assert.True(Application.quit);
		// Quitting ends the analytics session.
		Assert.False(FlurryAndroid.sessionOpen);
	}

	[Fact]
	public void MobileShadersReplaceTheMaterialsShader()
	{
		Material material = new Material();
		manager.ApplyMobileDiffuseShader(material);
		Assert.Same(manager.mobileDiffuseShader, material.shader);
		manager.ApplyMobileShader(material);
		Assert.Same(manager.mobileRoadShader, material.shader);
		// This call passes only if a null material does not throw.
		manager.ApplyMobileShader(null);
	}

	[Fact]
	public void TheAdTestScreenButtonsCallThePlugin()
	{
		// On an 800 px screen the buttons are 320x80, 90 px apart; the right column ends 5 px from
		// the edge.
		Frames(1);
		// The right column starts at 800 - 5 - 320 = 475, so x 470 misses it and x 480 hits; y 10,
		// 100, 190 and 280 hit the four rows.
		Click(10, 10);
		Assert.Equal("YOUR_BANNER_AD_UNIT_ID", MoPubAndroid.bannerAdUnitId);
		Click(10, 190);
		Assert.Equal("coffee,tea", MoPubAndroid.bannerKeywords);
		Click(480, 280);
		Assert.True(MoPubAndroid.bannerHidden);
		Click(480, 190);
		Assert.False(MoPubAndroid.bannerHidden);
		Click(10, 100);
		Assert.Null(MoPubAndroid.bannerAdUnitId);
		Click(470, 10);
		Assert.False(MoPubAndroid.interstitialLoaded);
		Click(480, 10);
		Assert.True(MoPubAndroid.interstitialLoaded);
		Click(480, 100);
		Assert.Equal(1, MoPubAndroid.interstitialsShown);

		// On a 480x800 screen the large buttons' columns overlap: the first button takes the tap.
		Screen.width = 480;
		Screen.height = 800;
		// At 480 wide the right column starts at 480 - 5 - 320 = 155, so x 200 lies in both
		// columns and hits only the banner button.
		Click(200, 10);
		Assert.Equal("YOUR_BANNER_AD_UNIT_ID", MoPubAndroid.bannerAdUnitId);
		Assert.False(MoPubAndroid.interstitialLoaded);

		// On a smaller screen they are 160x40, 50 px apart.
		Screen.width = 480;
		Screen.height = 320;
		// x 320 falls in the right column and y 60 in the second row, 50 px below the first.
		Click(320, 10);
		Assert.True(MoPubAndroid.interstitialLoaded);
		Click(10, 60);
		Assert.Null(MoPubAndroid.bannerAdUnitId);
	}
}
