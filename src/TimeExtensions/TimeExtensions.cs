/*
 * Extension methods that convert between seconds, minutes and hours on int. ToHours and ToMinutes
 * truncate, so 3599.ToHours() is 0.
 */
using UnityEngine;

namespace TimeExtensions{
	public static class TimeExtensions{

	    public static int ToHours(this int time) {
	        return time / 3600;
	    }

	    public static int ToMinutes(this int time) {
	        return time / 60;
	    }

	    public static int HoursToSeconds(this int time) {
	        return time * 3600;
	    }

	    public static int MinutesToSeconds(this int time) {
	        return time * 60;
	    }
	}
}
