// Stand-in for UnityEngine.Time (Unity engine core): game time advanced by EngineLoop.RunFrame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue;
		internal static float deltaTimeValue;
		internal static float unscaledDeltaTimeValue;
		internal static float timeScaleValue = 1f;
		internal static int frameCountValue;
		static float fixedDeltaTimeValue = 0.02f;
		static Stopwatch realtime = Stopwatch.StartNew();

		/// <summary>Game time in seconds since the start (scaled by timeScale).</summary>
		public static float time
		{
			get { return timeValue; }
		}

		/// <summary>The frame's step; inside a physics step (FixedUpdate, WaitForFixedUpdate) the fixed step, as in Unity.</summary>
		public static float deltaTime
		{
			get { return EngineLoop.inFrame && EngineLoop.phase == Coroutines.Phase.FixedUpdate ? fixedDeltaTimeValue : deltaTimeValue; }
		}

		public static float fixedDeltaTime
		{
			get { return fixedDeltaTimeValue; }
			set { fixedDeltaTimeValue = value; }
		}

		public static float timeScale
		{
			get { return timeScaleValue; }
			set { timeScaleValue = value < 0f ? 0f : value; }
		}

		public static float timeSinceLevelLoad
		{
			get { return timeValue - (SceneRegistry.active != null ? SceneRegistry.active.loadTime : 0f); }
		}

		public static int frameCount
		{
			get { return frameCountValue; }
		}

		/// <summary>Real (wall-clock) seconds since the start.</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)realtime.Elapsed.TotalSeconds; }
		}

		internal static void ResetClock()
		{
			timeValue = 0f;
			deltaTimeValue = 0f;
			unscaledDeltaTimeValue = 0f;
			timeScaleValue = 1f;
			frameCountValue = 0;
			fixedDeltaTimeValue = 0.02f;
			realtime = Stopwatch.StartNew();
		}
	}
}
