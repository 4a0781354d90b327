// Stand-in for the native local-notification plugin for Android that the game's
// LocalNotificationHandler forwards to (global class LocalNotification with its nested Action).
// There is no device to show notifications on: scheduled notifications are kept in memory, by id,
// until cancelled or cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	/// <summary>
	/// A button on a notification; HandlerMethod is the method called on the handler's object when
	/// the button is pressed.
	/// </summary>
	public class Action
	{
		internal readonly string Identifier;
		internal readonly string Title;
		internal readonly MonoBehaviour Handler;

		public string Icon;
		public bool Foreground = true;
		public string HandlerMethod;

		public Action(string identifier, string title, MonoBehaviour handler)
		{
			Identifier = identifier;
			Title = title;
			Handler = handler;
		}
	}

	/// <summary>
	/// One scheduled notification, as the game sent it.
	/// </summary>
	internal sealed class Scheduled
	{
		public int Id;
		public DateTime FireTime;
		public long RepeatMs;
		public string Title;
		public string Message;
		public Color32 BgColor;
		public bool Sound;
		public bool Vibrate;
		public bool Lights;
		public string BigIcon;
		public string SoundName;
		public string Channel;
		public Action[] Actions;
	}

	internal static readonly Dictionary<int, Scheduled> ScheduledNotifications = new Dictionary<int, Scheduled>();

	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
	{
		Schedule(id, delayMs, 0, title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, channel, actions);
	}

	public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
	{
		Schedule(id, delayMs, timeoutMs, title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, channel, actions);
	}

	public static void CancelNotification(int id)
	{
		ScheduledNotifications.Remove(id);
	}

	public static void ClearNotifications()
	{
		ScheduledNotifications.Clear();
	}

	/// <summary>
	/// A notification with an id already scheduled replaces the earlier one.
	/// </summary>
	private static void Schedule(int id, long delayMs, long repeatMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, Action[] actions)
	{
		ScheduledNotifications[id] = new Scheduled
		{
			Id = id,
			FireTime = DateTime.UtcNow.AddMilliseconds(delayMs),
			RepeatMs = repeatMs,
			Title = title,
			Message = message,
			BgColor = bgColor,
			Sound = sound,
			Vibrate = vibrate,
			Lights = lights,
			BigIcon = bigIcon,
			SoundName = soundName,
			Channel = channel,
			Actions = actions
		};
	}
}
