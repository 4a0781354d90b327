// Stand-in for the Unity player's main loop (stand-in only, no Unity counterpart): the host registers
// scenes, starts the first one and runs frames; Time is advanced by FrameTime of game time per frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static bool inFrame;
		internal static Coroutines.Phase phase;
		internal static int fixedStepCount;
		static float fixedTime;

		/// <summary>Game time one frame advances (default 1/30 s).</summary>
		public static float FrameTime { get; set; } = 1f / 30f;

		/// <summary>Makes a scene loadable by name; <paramref name="build"/> creates its objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			SceneRegistry.builders[name] = build;
		}

		/// <summary>Builds the first scene, then sends OnApplicationPause(false) to every script, as the player does at start.</summary>
		public static void Start(string firstScene)
		{
			SceneRegistry.LoadNow(firstScene);
			DestroyQueue.Flush();
			foreach (MonoBehaviour mb in Lifecycle.LiveBehaviours())
				if (!mb.destroyed && mb.gameObjectRef.IsLive)
					Messages.Send(mb, "OnApplicationPause", false);
			DestroyQueue.Flush();
		}

		/// <summary>One frame: Start, FixedUpdate (and the 2D and 3D physics steps), Update, coroutines, Invoke, LateUpdate, scene loads, end of frame.</summary>
		public static void RunFrame()
		{
			Time.frameCountValue++;
			Time.deltaTimeValue = FrameTime * Time.timeScaleValue;
			Time.unscaledDeltaTimeValue = FrameTime;
			Time.timeValue += Time.deltaTimeValue;
			inFrame = true;
			try
			{
				phase = Coroutines.Phase.Update;
				CallStarts();
				DestroyQueue.Flush();

				phase = Coroutines.Phase.FixedUpdate;
				float fixedStep = Time.fixedDeltaTime > 0f ? Time.fixedDeltaTime : 0.02f;
				while (fixedTime + fixedStep <= Time.timeValue)
				{
					fixedTime += fixedStep;
					fixedStepCount++;
					Broadcast("FixedUpdate");
					Physics2DStep.Simulate(fixedStep);
					PhysicsTriggerStep.Simulate();
					Coroutines.Resume(Coroutines.Phase.FixedUpdate);
					DestroyQueue.Flush();
				}

				phase = Coroutines.Phase.Update;
				Broadcast("Update");
				DestroyQueue.Flush();
				Coroutines.Resume(Coroutines.Phase.Update);
				DestroyQueue.Flush();
				Invokes.Run();
				DestroyQueue.Flush();
				Broadcast("LateUpdate");
				DestroyQueue.Flush();
				SceneRegistry.ProcessPending();
				DestroyQueue.Flush();

				phase = Coroutines.Phase.EndOfFrame;
				Coroutines.Resume(Coroutines.Phase.EndOfFrame);
				DestroyQueue.Flush();
			}
			finally
			{
				inFrame = false;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				RunFrame();
		}

		/// <summary>Sends OnApplicationQuit to every script and writes PlayerPrefs.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Lifecycle.LiveBehaviours())
				if (!mb.destroyed && mb.gameObjectRef.IsLive)
					Messages.Send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>For tests: destroys every object, forgets scenes, timers, time and in-memory prefs.</summary>
		public static void Reset()
		{
			foreach (Object o in Object.Snapshot())
			{
				GameObject go = o as GameObject;
				if (go != null && !go.destroyed && go.transformRef.parentRef == null)
				{
					try
					{
						Object.DestroyNow(go);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			foreach (Object o in Object.Snapshot())
				o.MarkDestroyed();
			Lifecycle.behaviours.Clear();
			Coroutines.running.Clear();
			Invokes.entries.Clear();
			DestroyQueue.pending.Clear();
			SceneRegistry.Reset();
			Resources.ClearCache();
			PlayerPrefs.ClearCache();
			Time.ResetClock();
			Input.Reset();
			fixedTime = 0f;
			fixedStepCount = 0;
			inFrame = false;
			FrameTime = 1f / 30f;
		}

		/// <summary>Object.Destroy: at the end of the current step of the frame, or after the delay.</summary>
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			DestroyQueue.Add(obj, delay);
		}

		static void CallStarts()
		{
			foreach (MonoBehaviour mb in Lifecycle.LiveBehaviours())
			{
				if (mb.started || mb.destroyed || !mb.enabledState)
					continue;
				mb.started = true;
				Messages.Send(mb, "Start");
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Lifecycle.LiveBehaviours())
			{
				if (mb.destroyed || !mb.enabledState)
					continue;
				if (!mb.started)
				{
					// Enabled after this frame's Start pass: Start comes first, as in Unity.
					mb.started = true;
					Messages.Send(mb, "Start");
					if (mb.destroyed || !mb.enabledState)
						continue;
				}
				Messages.Send(mb, message);
			}
		}
	}
}
