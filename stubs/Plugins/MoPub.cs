// Stand-in for the MoPub Android ad plugin, not the ad service: it keeps the banner and the
// interstitial that the calls ask for, prints what it shows, and raises the manager's events. A
// request loads while Application.internetReachability is reachable and fails while it is not.
// The placement is the game's MoPubAdPlacement, which this assembly cannot name.
using System;
using UnityEngine;

public static class MoPubAndroid
{
	// The banner shown (null when none), where and whether hidden; its keywords.
	public static string bannerAdUnitId;
	public static Enum bannerPlacement;
	public static bool bannerHidden;
	public static string bannerKeywords;
	// The interstitial asked for, whether it loaded, and how many were shown.
	public static string interstitialAdUnitId;
	public static bool interstitialLoaded;
	public static int interstitialsShown;

	static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

	public static void createBanner(string adUnitId, Enum placement)
	{
		bannerAdUnitId = null;
		if (!Online)
		{
			MoPubAndroidManager.AdFailed();
			return;
		}
		bannerAdUnitId = adUnitId;
		bannerPlacement = placement;
		bannerHidden = false;
		Console.WriteLine("MoPub: banner " + adUnitId + " at " + placement);
		MoPubAndroidManager.AdLoaded();
	}

	public static void destroyBanner() { bannerAdUnitId = null; }
	public static void hideBanner(bool hide) { bannerHidden = hide; }
	public static void setBannerKeywords(string keywords) { bannerKeywords = keywords; }
	public static void reportApplicationOpen() { Console.WriteLine("MoPub: application open reported"); }

	public static void requestInterstitalAd(string adUnitId)
	{
		interstitialAdUnitId = adUnitId;
		interstitialLoaded = Online;
		if (Online)
			MoPubAndroidManager.InterstitialLoaded();
		else
			MoPubAndroidManager.InterstitialFailed();
	}

	// Only an interstitial that loaded is shown, once.
	public static void showInterstitalAd()
	{
		if (!interstitialLoaded)
			return;
		interstitialLoaded = false;
		interstitialsShown++;
		Console.WriteLine("MoPub: interstitial shown");
	}
}

public static class MoPubAndroidManager
{
	public static event Action onAdLoadedEvent, onAdFailedEvent, onInterstitialLoadedEvent, onInterstitialFailedEvent;

	internal static void AdLoaded() { onAdLoadedEvent?.Invoke(); }
	internal static void AdFailed() { onAdFailedEvent?.Invoke(); }
	internal static void InterstitialLoaded() { onInterstitialLoadedEvent?.Invoke(); }
	internal static void InterstitialFailed() { onInterstitialFailedEvent?.Invoke(); }
}
