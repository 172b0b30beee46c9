// Stand-in for the plugin that reads Android's display metrics: a screen whose diagonal is 7 inches
// or more, from Screen's size and dpi, is a tablet.
using UnityEngine;

public static class DisplayMetricsAndroid
{
	public static bool IsTablet
	{
		get { return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi >= 7; }
	}
}
