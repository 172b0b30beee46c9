using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new install: nothing saved, and a new run of the player with its scene.
/// </summary>
public abstract class SceneTest
{
	protected Scene scene;
	protected VehicleParent car { get { return scene.car; } }
	protected ControlScript control { get { return scene.control; } }

	protected SceneTest()
	{
		PlayerPrefs.DeleteAll();
		Relaunch();
	}

	/// <summary>A new run of the player: the saved settings stay, all else starts anew.</summary>
	protected void Relaunch(int wheelCount = 4)
	{
		Engine.Reset();
		PluginManager.manager = null;
		PluginManager.interstitialCounter = 0;
		// The plugin stand-ins' state and the handlers left by earlier runs.
		foreach (Type type in typeof(MoPubAndroid).Assembly.GetTypes().Where(t => t.Namespace == null && !t.IsNested))
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (field.IsInitOnly)
					((IList)field.GetValue(null)).Clear();
				else
					field.SetValue(null, null);
		scene = new Scene(wheelCount);
	}

	// Frames of 0.02 s, one physics step each.
	protected void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			scene.Frame(0.02F);
	}

	protected void Press(string input, bool held = true)
	{
		Input.Set(input, held ? 1 : 0);
	}
}
