// Stands in for NGUI's RealTime (global namespace): time that ignores Time.timeScale. deltaTime is the
// engine stand-in's unscaled frame step; time is the real clock since start.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static float deltaTime
	{
		get { return Time.unscaledDeltaTimeValue; }
	}
}
