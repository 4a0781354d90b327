using System;
using UnityEngine;

namespace GameDataModel
{
	/// <summary>
	/// One month of the gift calendar: its title (a locale key), the gift of each day (day number to
	/// sid and count) and the sid of the month's main reward.
	/// </summary>
	[Serializable]
	public class CalendarData
	{
		public string Title;
		public DictInt_DictIntInt Items;
		public int Reward;
	}

	[Serializable]
	public class CalendarDataCollection : SerializableDictionary<int, CalendarData>
	{
	}

	/// <summary>
	/// Calendar months keyed by month number (1 to 12).
	/// </summary>
	public class CalendarDataModels : ScriptableObject
	{
		public CalendarDataCollection _calendarData;

		/// <summary>
		/// A missing month throws KeyNotFoundException.
		/// </summary>
		public CalendarData GetCalendar(int month)
		{
			if (_calendarData == null)
				Debug.LogError("Error");

			return _calendarData[month];
		}
	}
}
