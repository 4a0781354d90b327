// Stand-in for the Google Analytics v4 plugin for Unity (global classes GoogleAnalyticsV4,
// EventHitBuilder and their base HitBuilder<T>): events the game logs are recorded in memory,
// nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public abstract class HitBuilder<T>
{
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
	internal string Category = "";
	internal string Action = "";
	internal string Label = "";
	internal double Value;

	public EventHitBuilder()
	{
	}

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		Category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		Action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		Label = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		Value = eventValue;
		return this;
	}

	public EventHitBuilder SetEventValue(double eventValue)
	{
		Value = eventValue;
		return this;
	}
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	internal readonly List<EventHitBuilder> LoggedEvents = new List<EventHitBuilder>();

	public void LogEvent(EventHitBuilder builder)
	{
		LoggedEvents.Add(builder);
	}
}
