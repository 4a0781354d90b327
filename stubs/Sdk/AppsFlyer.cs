// Stand-in for the AppsFlyer Unity plugin (global class AppsFlyer): the tracker keeps the key and
// app id it is given and records every rich event in memory; with debug on it also logs each one.
// Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	/// <summary>
	/// One tracked event, as the game sent it.
	/// </summary>
	internal sealed class TrackedEvent
	{
		public string Name;
		public Dictionary<string, string> Values;
	}

	internal static readonly List<TrackedEvent> TrackedEvents = new List<TrackedEvent>();
	internal static string DevKey;
	internal static string AppId;
	internal static string CallbackObject;
	private static bool isDebug;

	public static void setAppsFlyerKey(string key)
	{
		DevKey = key;
	}

	public static void setAppID(string appleAppId)
	{
		AppId = appleAppId;
	}

	public static void init(string devKey, string callbackObject)
	{
		DevKey = devKey;
		CallbackObject = callbackObject;
	}

	public static void setIsDebug(bool isDebug)
	{
		AppsFlyer.isDebug = isDebug;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		TrackedEvents.Add(new TrackedEvent { Name = eventName, Values = eventValues != null ? new Dictionary<string, string>(eventValues) : null });
		if (isDebug)
			Debug.Log("AppsFlyer event " + eventName + (eventValues != null ? " " + string.Join(", ", eventValues) : ""));
	}
}
