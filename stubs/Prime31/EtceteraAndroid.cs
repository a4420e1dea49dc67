// Stand-in for Prime31's Etcetera Android plug-in: alerts, toasts and notifications print; the host taps alert buttons.
using System;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		internal static string[] alert;

		/// <summary>
		/// No dialog appears; the stub only keeps the two button labels for ClickAlertButton, where
		/// Prime31 shows a native Android alert.
		/// </summary>
		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			alert = new[] { positiveButton, negativeButton };
			Debug.Log("[Alert] " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
		}

		public static void showToast(string text, bool useShortDuration) { Debug.Log("[Toast] " + text); }

		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode) { Debug.Log("[Notification] #" + requestCode + " in " + secondsFromNow + " s: " + title + ": " + subtitle); }

		public static void cancelNotification(int notificationId) { Debug.Log("[Notification] #" + notificationId + " cancelled"); }
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;

		public static void ClickAlertButton(string button)
		{
			var a = EtceteraAndroid.alert;
			var b = a == null ? null : Array.Find(a, x => string.Equals(x, button, StringComparison.OrdinalIgnoreCase));
			if (b == null) { Debug.Log(a == null ? "[Alert] no alert open" : "[Alert] no such button"); return; }
			EtceteraAndroid.alert = null;
			if (alertButtonClickedEvent != null) alertButtonClickedEvent(b);
		}
	}
}
