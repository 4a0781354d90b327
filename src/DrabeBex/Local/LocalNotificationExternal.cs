/*
 * Describes a local notification and its buttons as plain data: NotificationData takes a delay,
 * title and message in a constructor, and its chainable With* methods then set optional fields and
 * return the same object. NotificationAction names a button plus the MonoBehaviour and method name
 * to call. Neither type sends anything; a handler reads the fields.
 */
using UnityEngine;

namespace DrabeBex.Local
{
	public class NotificationAction
	{
		public string Identifier;
		public string Title;
		public string Icon;
		
		/// <summary>
		/// Defaults to true; the constructor leaves it and Icon untouched, so callers set them
		/// afterwards.
		/// </summary>
		public bool Foreground = true;
		public MonoBehaviour GameObject;
		public string HandlerMethod;
		
		public NotificationAction(string identifier, string title, MonoBehaviour handlerObject, string handlerMethodName = "")
		{
			Identifier = identifier;
			Title = title;
			GameObject = handlerObject;
			HandlerMethod = handlerMethodName;
		}
	}
	
	public class NotificationData
	{
		public const string DefaultSoundName = "boing";
		public const string DefaultSmallIcon = "notify_icon_small";
		
		public long Delay_ms;
		public string Title;
		public string Message;
		public bool NeedRepeat = false;
		public long RepeatTimeout_ms = 0;
		public string ShortMessage = null;
		public Color32 BgColor = new Color32(255, 68, 68, 255);
		public bool Sound = true;
		public string SoundName = DefaultSoundName;
		public bool Vibrate = false;
		public bool Lights = false;
		public string IconSmallName = DefaultSmallIcon;
		public string IconLargeName = string.Empty;
		public NotificationImportance NotificationImportance;
		public NotificationAction[] Actions;
		
		/// <summary>
		/// The cast binds to TotalSeconds before the multiply, so fractions of a second are
		/// dropped: 1.5 s becomes 1 × 1000 = 1000 ms.
		/// </summary>
		public NotificationData(System.TimeSpan delay, string title, string message)
		  : this((long) delay.TotalSeconds * 1000L, title, message)
		{
		}
		
		public NotificationData(System.TimeSpan delay, string title, string message, Color32 bgColor)
		  : this((long) delay.TotalSeconds * 1000L, title, message, bgColor)
		{
		}
		
		public NotificationData(long delay_ms, string title, string message)
		{
			Construct(delay_ms, title, message);
		}

		public NotificationData(long delay_ms, string title, string message, Color32 bgColor)
		{
			// The color is set before Construct, which touches only delay, title and message.
			BgColor = bgColor;
			Construct(delay_ms, title, message);
		}

		/// <summary>
		/// Mutates and returns this same instance; it repeats every 10000 ms unless another
		/// interval is given.
		/// </summary>
		public NotificationData Repeated(long repeatTimeout_ms = 10000)
		{
			NeedRepeat = true;
			RepeatTimeout_ms = repeatTimeout_ms;
			return this;
		}

		public NotificationData WithShortMessage(string shortMessage)
		{
			ShortMessage = shortMessage;
			return this;
		}

		public NotificationData WithSound(string soundName = DefaultSoundName)
		{
			Sound = true;
			SoundName = soundName;
			return this;
		}

		/// <summary>
		/// Clears SoundName as well as Sound, so a later WithSound must name a sound or take the
		/// default.
		/// </summary>
		public NotificationData Silently()
		{
			Sound = false;
			SoundName = null;
			return this;
		}

		public NotificationData WithVibration()
		{
			Vibrate = true;
			return this;
		}

		public NotificationData WithLight()
		{
			Lights = true;
			return this;
		}

		public NotificationData WithIcons(string iconSmallName = DefaultSmallIcon, string iconLargeName = "")
		{
			IconSmallName = iconSmallName;
			IconLargeName = iconLargeName;
			return this;
		}

		public NotificationData WithImportance(NotificationImportance notificationImportance)
		{
			this.NotificationImportance = notificationImportance;
			return this;
		}
		
		/// <summary>
		/// Replaces any earlier actions rather than appending to them.
		/// </summary>
		public NotificationData WithActions(params NotificationAction[] actions)
		{
			Actions = actions;
			return this;
		}
		
		private void Construct(long delay_ms, string title, string message)
		{
			Delay_ms = delay_ms;
			Title = title;
			Message = message;
		}
	}
}
