// Stand-in for the Android utilities plug-in (native alerts and local notifications).
// An alert is written to the log and answered on the next frame with its first (positive)
// button. A scheduled notification is logged and kept for the run, due that many seconds from
// now on the device's clock (Time.realtimeSinceStartup, which runs on while the app is in the background); checking for notifications raises the received event for each one whose time has passed;
// cancelling drops every one still pending.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action<string> notificationReceivedEvent;

	internal static void RaiseAlertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(button);
	}

	internal static void RaiseNotificationReceived(string extraData)
	{
		if (notificationReceivedEvent != null)
			notificationReceivedEvent(extraData);
	}
}

public static class EtceteraAndroid
{
	class Notification
	{
		public int id;
		public float due;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
	}

	static readonly List<Notification> scheduled = new List<Notification>();
	static int nextId = 1;

	public static void showAlert(string title, string message, string positiveButton)
	{
		ShowAlert(title, message, positiveButton, null);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		ShowAlert(title, message, positiveButton, negativeButton);
	}

	static void ShowAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Debug.Log("[alert] " + title + ": " + message + " [" + positiveButton + "]" + (negativeButton != null ? " [" + negativeButton + "]" : "") + " -> " + positiveButton);
		PluginPump.Post(delegate { EtceteraAndroidManager.RaiseAlertButtonClicked(positiveButton); });
	}

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		Notification n = new Notification { id = nextId++, due = Time.realtimeSinceStartup + secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData };
		scheduled.Add(n);
		Debug.Log("[notification] scheduled #" + n.id + " \"" + title + "\" (" + tickerText + ") in " + secondsFromNow + " s");
		return n.id;
	}

	public static void cancelAllNotifications()
	{
		scheduled.Clear();
		Debug.Log("[notification] all cancelled");
	}

	public static void checkForNotifications()
	{
		float now = Time.realtimeSinceStartup;
		List<Notification> due = scheduled.FindAll(delegate(Notification n) { return n.due <= now; });
		foreach (Notification n in due)
		{
			scheduled.Remove(n);
			Debug.Log("[notification] received #" + n.id + " \"" + n.title + "\"");
			EtceteraAndroidManager.RaiseNotificationReceived(n.extraData);
		}
	}
}
