/*
 * Keeps one shared registry that maps each advertising type to an event with a begin and an end
 * time, and answers whether that event is running now. AddEvent stores a model or replaces the old
 * one. EventIsStarted looks the model up, refreshes its IsStarted flag against the current Unix
 * time, and returns that flag. A type that was never added reports false.
 */
using System.Collections.Generic;

namespace Advertising
{
	public class AdvertisingEventsModel
	{		
		static readonly AdvertisingEventsModel instance;

		public static AdvertisingEventsModel Instance
		{
			get
			{
				return instance;
			}
		}

		private AdvertisingEventsModel()
		{
		}

		static AdvertisingEventsModel()
		{
			instance = new AdvertisingEventsModel();
		}

		private Dictionary<AdvertisingType, EventModel> events;

		/// <summary>
		/// A second call for the same type overwrites the earlier model.
		/// </summary>
		public void AddEvent(EventModel model, AdvertisingType type)
		{
			if (events == null)
				events = new Dictionary<AdvertisingType, EventModel>();

			if (!events.ContainsKey(type))
				events.Add(type, model);
			else
				events[type] = model;
		}

		public bool EventIsStarted(AdvertisingType type)
		{
			bool result = false;
			var ev = GetEventInfo(type);
			if (ev != null)
			{
				UpdateStarted(ev);
				result = ev.IsStarted;
			}
			return result;
		}

		private EventModel GetEventInfo(AdvertisingType type)
		{
			EventModel result = null;
			if (events == null)
				events = new Dictionary<AdvertisingType, EventModel>();

			if (events.ContainsKey(type))
				result = events[type];
			return result;
		}

		/// <summary>
		/// The flag turns true once DataBegin has passed, then false once DataEnded has passed;
		/// between checks it keeps its last value. For example, with begin 100 and end 200: at time
		/// 150 it is true, and at time 250 it is false.
		/// </summary>
		private static void UpdateStarted(EventModel model)
		{
			if (model == null)
				return;

			var time = UnixTime.instance.GetNowTime();
			var diff = (int)model.DataBegin - time;
			if (diff < 0)
				model.IsStarted = true;

			diff = (int)model.DataEnded - time;
			if (diff < 0)
				model.IsStarted = false;
		}
	}

	public class EventModel
	{
		public bool IsStarted;
		public int DataBegin;
		public int DataEnded;
	}
}
