// Stands in for the Unity Ads SDK (UnityEngine.Advertisements). There is no ad network here: initialising
// succeeds, but no placement is ever ready, and Show answers through the callback that nothing was shown
// (Failed), so no reward is ever given.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool initialized;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get { return initialized; } }
		public static bool isShowing { get { return false; } }

		public static void Initialize(string gameId, bool testMode)
		{
			if (!string.IsNullOrEmpty(gameId))
				initialized = true;
		}

		public static bool IsReady()
		{
			return false;
		}

		public static bool IsReady(string placementId)
		{
			return false;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.LogWarning("Unity Ads: placement " + (placementId ?? "(default)") + " is not ready; nothing shown.");
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Failed);
		}
	}
}
