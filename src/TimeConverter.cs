/*
 * Turns a count of seconds into display text. timeToCuts lists the nonzero hours, minutes and
 * seconds with localized unit words. timeToString and timeToMinutes give zero-padded clock forms.
 * timeToDays and timeToDaysWithHours switch to whole days once the value reaches 24 hours. Every
 * method splits the input the same way: whole hours by integer division by 3600, minutes within
 * the hour from CutHours, and the rest as seconds.
 */
using UnityEngine;
using TimeExtensions;

public class TimeConverter : MonoBehaviour {

	public static string timeToCuts (int time)
	{		
		// Zero gets "0" with the seconds word. A negative input has no part above zero, so it
		// returns an empty string; for example, -30 gives hours 0, minutes 0 and seconds -30.
		if (time.Equals(0))
		{
			return time + " " +Lang.localeDictionary["flash:1382952379730"] + " ";
		}
		string days = string.Empty;
		// Example: 3725 gives hours 1, minutes (3725 % 3600) / 60 = 1 and seconds 3725 - 3600 - 60
		// = 5. Each nonzero part is followed by its unit word and a space, so the result ends with
		// a space.
		int hours = (int)Mathf.Floor(time.ToHours());
		int minutes = (int)Mathf.Floor(CutHours(time));
		int seconds = (int)Mathf.Floor(time - hours.HoursToSeconds() - minutes.MinutesToSeconds());		
		if (hours > 0)
		{
			days += hours + " " + Lang.localeDictionary["flash:1382952379728"] + " ";		
		}
		if (minutes > 0)
		{
			days += minutes + " " + Lang.localeDictionary["flash:1382952379729"] + " ";
		}
		if (seconds > 0)
		{
			days += seconds + " " + Lang.localeDictionary["flash:1382952379730"] +  " ";
		}		
		return days;
	}

	public static string timeToString (int time)
	{
		int hours = (int)Mathf.Floor(time.ToHours());
		int minutes = (int)Mathf.Floor(CutHours(time));
		int seconds = (int)Mathf.Floor(time - hours.HoursToSeconds() - minutes.MinutesToSeconds());
		// Hours are not capped at 24 or at two digits, so 360000 seconds gives "100:00:00".
		return toFormat(hours) + ':' + toFormat(minutes) + ':' + toFormat(seconds);
	}

	public static string timeToMinutes (int time)
	{
		int hours = (int)Mathf.Floor (time.ToHours());
		int minutes = (int)Mathf.Floor(CutHours(time));
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds() - minutes.MinutesToSeconds());
		// Hours are dropped, so 3725 seconds gives "01:05".
		return toFormat (minutes) + ':' + toFormat(seconds);
	}

	public static string timeToDays(int time)
	{
		string timeString;
		int hours = (int)Mathf.Floor (time.ToHours());
		int minutes = (int)Mathf.Floor(CutHours(time));
		int seconds = (int)Mathf.Floor (time - hours.HoursToSeconds() - minutes.MinutesToSeconds());
		if (hours >= 24)
		{
			// Integer division keeps only whole days, so 90000 seconds (25 hours) shows as "1"
			// followed by the days word.
			timeString = (hours / 24) + " " + Lang.localeDictionary["flash:1382952379727"];						
		}
		else
		{
			timeString = toFormat(hours) + ':' + toFormat(minutes) + ':' + toFormat(seconds);
		}
		return timeString;		
	}

	/// <summary>
	/// After removing whole days the hours, minutes and seconds are left. At exactly N days,
	/// timeToCuts(0) appends "0" plus the seconds word.
	/// </summary>
	public static string timeToDaysWithHours(int time)
	{
		string timeString;
		int hours = (int)Mathf.Floor (time.ToHours());
		if (hours >= 24)
		{
			timeString = (hours / 24) + " " + Lang.localeDictionary["flash:1382952379727"];
			// Example: 93784 seconds is 26 hours, so one day is shown and 86400 is subtracted.
			// That leaves 7384, which timeToCuts renders as 2 hours, 3 minutes and 4 seconds.
			time -= ((hours / 24) * 24).HoursToSeconds();
			timeString += " " + timeToCuts(time);
		}
		else
		{
			timeString = timeToCuts(time);
		}
		return timeString;
	}

	private static string toFormat(int time)
	{
		string t = time.ToString();
		// Only single characters are padded, so 5 becomes "05" and -5 stays "-5".
		if (t.Length == 1)
		{
			return '0' + t;
		}		
		return t;
	}

	private static int CutHours(int time)
	{
		// Gives the minutes within the current hour, 0 to 59 for non-negative input; 3725 gives 1.
		return (time % 3600) / 60;
	}
}
