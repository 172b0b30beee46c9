// Stand-in for the Flurry Android analytics plugin, not the analytics service: it keeps whether a
// session is open and the events logged with their parameters, and prints each event.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
	public static bool logEnabled, sessionOpen;
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setLogEnabled(bool enable) { logEnabled = enable; }
	public static void onStartSession(string apiKey, bool enableCrashReporting, bool enableTestAds) { sessionOpen = true; }
	public static void onEndSession() { sessionOpen = false; }

	public static void logEvent(string eventName) { logEvent(eventName, new Dictionary<string, string>()); }
	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
		Console.WriteLine("Flurry: " + eventName + " " + string.Join(", ", parameters));
	}
}

public static class FlurryAndroidManager
{
	public static event Action<string> spaceDidReceiveAdEvent, spaceDidFailToReceiveAdEvent;
}
