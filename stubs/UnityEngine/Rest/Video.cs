// Stands in for Unity's video module (UnityEngine.Video): VideoPlayer, VideoClip, VideoSource. No video is
// decoded or shown. Preparing takes one frame and then raises prepareCompleted; playing shows nothing, so the
// end of the video (loopPointReached) comes one frame after Play unless it is paused or stopped first.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public enum VideoSource
	{
		VideoClip = 0,
		Url = 1
	}

	public sealed class VideoClip : Object
	{
		public VideoClip()
		{
		}

		// Placeholder clips are named after the path they were loaded from.
		public string originalPath { get { return name; } }
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;

		private bool prepared;
		private bool preparing;
		// Bumped by every Play/Pause/Stop so a pending end-of-video from an earlier Play is dropped.
		private int playRequest;

		public string url { get; set; }
		public VideoClip clip { get; set; }
		public VideoSource source { get; set; }

		public bool isPrepared { get { return prepared; } }

		public void Prepare()
		{
			if (prepared || preparing)
				return;
			preparing = true;
			VideoFrameClock.NextFrame(this, FinishPrepare);
		}

		private void FinishPrepare()
		{
			if (!preparing)
				return;
			preparing = false;
			prepared = true;
			if (prepareCompleted != null)
				prepareCompleted(this);
		}

		public void Play()
		{
			int request = ++playRequest;
			if (!prepared)
				Prepare();
			VideoFrameClock.NextFrame(this, () =>
			{
				if (request != playRequest)
					return;
				if (!prepared)
					FinishPrepare();
				if (loopPointReached != null)
					loopPointReached(this);
			});
		}

		public void Pause()
		{
			playRequest++;
		}

		// Stopping also releases what was prepared, as in Unity.
		public void Stop()
		{
			playRequest++;
			preparing = false;
			prepared = false;
		}
	}

	// Runs video callbacks on the next frame of the engine loop, from a hidden object that survives scene loads.
	internal sealed class VideoFrameClock : MonoBehaviour
	{
		private static VideoFrameClock instance;
		private static List<KeyValuePair<VideoPlayer, Action>> pending = new List<KeyValuePair<VideoPlayer, Action>>();

		internal static void NextFrame(VideoPlayer player, Action action)
		{
			if (instance == null)
			{
				var holder = new GameObject("VideoPlayerClock");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<VideoFrameClock>();
			}
			pending.Add(new KeyValuePair<VideoPlayer, Action>(player, action));
		}

		private void Update()
		{
			if (pending.Count == 0)
				return;
			var due = pending;
			pending = new List<KeyValuePair<VideoPlayer, Action>>();
			foreach (var entry in due)
			{
				// A player destroyed meanwhile gets no callback.
				if (entry.Key != null)
					entry.Value();
			}
		}
	}
}
