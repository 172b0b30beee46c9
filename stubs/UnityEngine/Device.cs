// Stand-in for the engine's device and app services (UnityEngine), not the engine: input, screen,
// system, application, saved settings (kept in memory) and GUI buttons. The host (the example or
// a test) sets what a device would report.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly Dictionary<string, float> values = new Dictionary<string, float>();
		static Dictionary<string, float> previous = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;

		/// <summary>Set by the host: an axis's value, or 1 for a button held and 0 released.</summary>
		public static void Set(string name, float value) { values[name] = value; }

		public static float GetAxis(string name) { return Value(values, name); }
		public static bool GetButton(string name) { return GetAxis(name) != 0; }
		public static bool GetButtonDown(string name) { return GetButton(name) && Value(previous, name) == 0; }
		public static bool GetButtonUp(string name) { return !GetButton(name) && Value(previous, name) != 0; }

		static float Value(Dictionary<string, float> from, string name)
		{
			float v;
			return from.TryGetValue(name, out v) ? v : 0;
		}

		internal static void EndFrame() { previous = new Dictionary<string, float>(values); }
		internal static void Reset()
		{
			values.Clear();
			previous.Clear();
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width, height, sleepTimeout;
		public static float dpi;
		static Screen() { Reset(); }
		internal static void Reset()
		{
			width = 800;
			height = 480;
			dpi = 240;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class SystemInfo
	{
		public static int systemMemorySize = 2048;
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static NetworkReachability internetReachability;
		// What the stand-in did in place of the device: the level asked for, the address opened,
		// and whether the app was told to quit.
		public static string loadedLevelName, openedURL;
		public static bool quit;

		static Application() { Reset(); }
		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = openedURL = null;
			quit = false;
			SystemInfo.systemMemorySize = 2048;
		}

		public static void LoadLevel(string name) { loadedLevelName = name; }
		public static void OpenURL(string url) { openedURL = url; }
		public static void Quit()
		{
			quit = true;
			Engine.Send("OnApplicationQuit");
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) && prefs[key] is int ? (int)prefs[key] : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
		// Kept in memory: there is nothing to write.
		public static void Save() { }
	}

	public static class GUI
	{
		/// <summary>Set by the host: where the user clicks this frame, from the top left.</summary>
		public static Vector2? click;

		// As in the engine, the first button under the click uses it.
		public static bool Button(Rect position, string text)
		{
			if (!click.HasValue || !position.Contains(click.Value))
				return false;
			click = null;
			return true;
		}
	}
}
