// Stand-in for the Etcetera Android plugin's alerts and review prompt, not the device's dialogs: it
// keeps and prints what was shown; the host or a test stands for the user who presses a button.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public static readonly List<string> shown = new List<string>();

	public static void showAlert(string title, string message, string positiveButton) { Show(title + ": " + message + " [" + positiveButton + "]"); }
	public static void askForReviewNow(string title, string message, bool isAmazonAppStore) { Show(title + ": " + message + " [review]"); }

	static void Show(string text)
	{
		shown.Add(text);
		Console.WriteLine("Alert: " + text);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	/// <summary>The user presses the alert's button with this label.</summary>
	public static void PressButton(string label) { alertButtonClickedEvent?.Invoke(label); }
}
