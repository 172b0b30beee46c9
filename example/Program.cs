using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game's scripts: builds the scene, drives it with the options
/// given and prints what the scripts did.
/// </summary>
public static class Program
{
	const string Usage = "options: --frames N --throttle F --steer F --handbrake --boost --speed F --water --click X,Y";

	public static int Main(string[] args)
	{
		int frames = 600;
		float throttle = 0, steer = 0, speed = 0;
		bool handbrake = false, boost = false, inWater = false, launched = false;
		Vector2? click = null;
		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					// Each value option takes the next argument with ++i, so a missing value ends
					// in IndexOutOfRangeException and then the usage.
					case "--frames": frames = int.Parse(args[++i]); break;
					case "--throttle": throttle = Number(args[++i]); break;
					case "--steer": steer = Number(args[++i]); break;
					case "--speed": speed = Number(args[++i]); break;
					case "--handbrake": handbrake = true; break;
					case "--boost": boost = true; break;
					case "--water": inWater = true; break;
					case "--click":
						// For example "3.5,40" splits to 3.5 and 40, with a decimal point in any
						// locale; a single number fails at point[1] and gives the usage.
						float[] point = args[++i].Split(',').Select(Number).ToArray();
						click = new Vector2(point[0], point[1]);
						break;
					default: throw new FormatException(args[i]);
				}
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Console.Error.WriteLine(Usage);
			return 2;
		}

		Scene scene = new Scene();
		scene.velocity = new Vector3(0, 0, speed);
		scene.CarInWater(inWater);
		Input.Set(scene.control.accelAxis, throttle);
		Input.Set(scene.control.steerAxis, steer);
		// Input.GetButton counts any value other than 0 as held, so a button is set to 1 or 0.
		Input.Set(scene.control.ebrakeButton, handbrake ? 1 : 0);
		Input.Set(scene.control.boostButton, boost ? 1 : 0);
		GUI.click = click;
		Console.WriteLine("The engine stand-in has no physics: the car is held at " + speed + " m/s each frame" + (inWater ? ", in the water." : "."));

		for (int frame = 1; frame <= frames; frame++)
		{
			scene.Frame();
			// Engine.Frame clears GUI.click at the end of each frame, so a click can only act in
			// frame 1, and its result is read right after it.
			if (frame == 1 && click.HasValue)
				Console.WriteLine("Click at " + click.Value.x + "," + click.Value.y + ": banner " + (MoPubAndroid.bannerAdUnitId ?? "none")
					+ (MoPubAndroid.bannerHidden ? " (hidden)" : "") + ", keywords " + (MoPubAndroid.bannerKeywords ?? "none")
					+ ", interstitial loaded " + MoPubAndroid.interstitialLoaded + ", interstitials shown " + MoPubAndroid.interstitialsShown);
			// launched keeps Launch, which always returns true, to a single report.
			if (Application.loadedLevelName != null && !launched)
				launched = Launch();
			// Scene.Frame lasts 1/60 s by default, so frame 60 is second 1 and frame 120 is second
			// 2.
			if (frame % 60 == 0)
				Second(scene, frame / 60);
		}
		return 0;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Launch()
	{
		string[] keys = { "HighScore", "AudioEnabled", "AdsEnabled", "CurrentCamType", "TiltSensitivity", "TutorialDone", "LevelWinCount" };
		// PlayerPrefs.GetInt gives 0 for a key that is missing or holds a string.
		Console.WriteLine("Launch: settings " + string.Join(" ", keys.Select(k => k + "=" + PlayerPrefs.GetInt(k))));
		Console.WriteLine("Launch: count " + PlayerPrefs.GetInt("GameLaunchCount") + ", first run " + PluginManager.playingForTheFirstTime
			+ ", banner " + (MoPubAndroid.bannerAdUnitId ?? (PluginManager.playingForTheFirstTime ? "none yet (a first run waits 30 s)" : "none"))
			+ ", level loaded " + Application.loadedLevelName + ", screen sleeps " + (Screen.sleepTimeout != SleepTimeout.NeverSleep));
		Console.WriteLine("Launch: events " + string.Join("; ", FlurryAndroid.events.Select(e => e.Key + " " + string.Join(",", e.Value))));
		return true;
	}

	static void Second(Scene scene, int second)
	{
		VehicleParent car = scene.car;
		// In the four-wheel scene the last wheel is a rear, driven one, and wheels[0] is a front,
		// steered one.
		WheelCollider driven = scene.wheels[scene.wheels.Length - 1];
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"{0,3}s speed {1:F1} gear {2} torque {3:F1} steer {4:F1} score {5:F1} drifting {6} boosting {7} density {8:F2} ignition {9} game over {10}",
			second, car.velMag, car.gear, driven.motorTorque, scene.wheels[0].steerAngle, car.score, car.drifting, car.boosting, car.density, car.ignition, car.gameOver));
	}
}
