/*
 * Initializes Unity Ads with the Android game id and retries every half second until the default
 * placement is ready. Shown ads report back through a one-shot callback. A count of finished views
 * is kept in PrefsManager along with a checkpoint time; once the checkpoint passes, the count
 * resets and the per-unit rewarded material records are cleared. Those records are loaded from the
 * save and are looked up, updated or replaced by unit sid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using SaveManagerNamespace;

namespace UnityAds
{
	public class AdvertisingManager : MonoBehaviour
	{
		[SerializeField] private string androidGameId = "YOUR_ANDROID_GAME_ID";
		[SerializeField] private string iosGameId = "YOUR_IOS_GAME_ID";
		public string currentGameId;
		[SerializeField] private bool enableTestMode;
		public string videoType;
		public CallBackMethod callBackMethod;
		private int timeChecpoint;
		public const int WATCH_ADD_LIMIT_AMOUNT = 10;
		public Action<bool> OnStatusChange;
		private bool lastReady;

		/// <summary>
		/// Per-unit record holding the unit sid, the time of the first attempt and counts keyed by
		/// material sid.
		/// </summary>
		[Serializable]
		public class RewardedMaterialsDailyCount
		{
			public int unitSID;
			public int firstAttemptTime;
			public Dictionary<int, int> rewardedMaterialsCounts;
			public RewardedMaterialsDailyCount(int unitSid)
			{
				unitSID = unitSid;
				firstAttemptTime = 0;
				rewardedMaterialsCounts = new Dictionary<int, int>();
			}
			public RewardedMaterialsDailyCount(int unitSid, int firstAttemptTime, Dictionary<int, int> matSidcounts)
			{
				unitSID = unitSid;
				this.firstAttemptTime = firstAttemptTime;
				rewardedMaterialsCounts = matSidcounts;
			}
		}
		public List<RewardedMaterialsDailyCount> UnitsGivingAdvertising = new List<RewardedMaterialsDailyCount>();
		public AdvertisingManager()
		{
			IsLimitRiched = false;
		}

		private static AdvertisingManager _instance;
		public int WatchAddCounter { get; set; }
		public bool IsLimitRiched { get; set; }

		public static AdvertisingManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<AdvertisingManager>();
				}
				return _instance;
			}
		}
		
		public delegate void CallBackMethod (bool succes);

		/// <summary>
		/// Initialization starts only in the last branch, which needs a non-empty id, a supported
		/// platform and Ads not yet initialized. That branch also restores the daily counter and
		/// loads the saved unit records.
		/// </summary>
		private void Start ()
		{
			string gameId = androidGameId;
			currentGameId = gameId;
			if (string.IsNullOrEmpty(gameId))
			{
				Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
			}
			else if (!Advertisement.isSupported)
			{
				Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
			}
			else if (Advertisement.isInitialized)
			{
				Debug.Log("Unity Ads is already initialized.");
			}
			else
			{
				Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId,
					(enableTestMode) ? "enabled" : "disabled"));
				StartCoroutine(StartShow(gameId));
				CheckFirstDay();
				LoadUnitsGivingAdvertisingFromSaves();
			}
		}

		private void LoadUnitsGivingAdvertisingFromSaves()
		{
			UnitsGivingAdvertising = SceneGameDataManager.instance.LoadAdvertising();
		}

		/// <summary>
		/// On first run the checkpoint is 0, so it is set to tomorrow with a zero counter before
		/// the daily check; the method then removes itself from UnitPool.OnAllUnitsLoad.
		/// </summary>
		void InvokedStart()
		{
			if ((Int32)PrefsManager.GetObj(PrefsTypes.AdsTimeCheckPoint) == 0)
			{
				int dbgInt = UnixTime.instance.GetTommorowTime();
				PrefsManager.SetObj(PrefsTypes.AdsTimeCheckPoint, dbgInt);
				PrefsManager.SetObj(PrefsTypes.WatchAddCounter, 0);
			}
			CheckFirstDay();
			UnitPool.OnAllUnitsLoad -= InvokedStart;
		}

		/// <summary>
		/// Skipped during the tutorial. Before the checkpoint, the stored counter is restored.
		/// After it, the counter resets and the checkpoint moves to tomorrow. The limit counts as
		/// reached when counter + 1 reaches WATCH_ADD_LIMIT_AMOUNT, so with 10 it is set after 9
		/// finished views.
		/// </summary>
		private void CheckFirstDay()
		{
			if (WorldManager.instance.IsTutorial) return;
			timeChecpoint = (int) PrefsManager.GetObj(PrefsTypes.AdsTimeCheckPoint);
			if (UnixTime.instance.GetNowTime() < timeChecpoint)
			{
				WatchAddCounter = (int) PrefsManager.GetObj(PrefsTypes.WatchAddCounter);
				IsLimitRiched = WatchAddCounter + 1 >= WATCH_ADD_LIMIT_AMOUNT;
			}
			else
			{
				WatchAddCounter = 0;
				PrefsManager.SetObj(PrefsTypes.WatchAddCounter, WatchAddCounter);
				PrefsManager.SetObj(PrefsTypes.AdsTimeCheckPoint, UnixTime.instance.GetTommorowTime());
				ResetBuildingsRewardedMaterials();
			}
		}

		public void AddAdvertisingData(int sid)
		{
			UnitsGivingAdvertising.Add(new RewardedMaterialsDailyCount(sid));
		}

		/// <summary>
		/// Replaces every record with this sid; an unknown sid adds nothing.
		/// </summary>
		public void RefreshUnitsGivingAdvertising(int unitSid, int firstAttemptTime, Dictionary<int, int> matSidcounts)
		{
			for (int i = 0; i < UnitsGivingAdvertising.Count; i++)
			{
				if (UnitsGivingAdvertising[i].unitSID == unitSid)
				{
					UnitsGivingAdvertising[i] = new RewardedMaterialsDailyCount(unitSid, firstAttemptTime, matSidcounts);
				}
			}
		}

		/// <summary>
		/// Updates only the first record with this sid; an unknown sid gets a new record whose time
		/// stays 0.
		/// </summary>
		public void SetAdvertisingDataFirstAttemptTime(int sid, int firstAttemptTime)
		{
			foreach (RewardedMaterialsDailyCount rewardedMaterialsDailyCount in UnitsGivingAdvertising)
			{
				if (rewardedMaterialsDailyCount.unitSID == sid)
				{
					rewardedMaterialsDailyCount.firstAttemptTime = firstAttemptTime;
					return;
				}
			}
			AddAdvertisingData(sid);
		}

		/// <summary>
		/// An unknown sid yields a new record that is not added to the list, so changes made to it
		/// are not kept.
		/// </summary>
		public RewardedMaterialsDailyCount GetBuildingsRewardedMaterials(int sid)
		{
			foreach (RewardedMaterialsDailyCount rewardedMaterialsDailyCount in UnitsGivingAdvertising)
			{
				if (rewardedMaterialsDailyCount.unitSID == sid)
				{
					return rewardedMaterialsDailyCount;
				}
			}
			return new RewardedMaterialsDailyCount(sid);
		}

		public void ResetBuildingsRewardedMaterials()
		{
			foreach (RewardedMaterialsDailyCount rewardedMaterialsDailyCount in UnitsGivingAdvertising)
			{
				rewardedMaterialsDailyCount.firstAttemptTime = 0;
				rewardedMaterialsDailyCount.rewardedMaterialsCounts.Clear();
			}
		}
		
		/// <summary>
		/// Calls Initialize again every 0.5 s until Ads is initialized and the default placement is
		/// ready.
		/// </summary>
		private IEnumerator StartShow (string gameId)
		{
			while (!Advertisement.isInitialized || !Advertisement.IsReady())
			{
				Advertisement.Initialize (gameId, enableTestMode);
				yield return new WaitForSeconds (0.5f);
			}
		}

		/// <summary>
		/// Keeps one callback at a time, so a second call made before the result replaces the
		/// first. An empty video type becomes null so the default placement is shown.
		/// </summary>
		public void ShowAds (string _videoType = "", CallBackMethod method = null)
		{
			if (!Advertisement.isInitialized || !IsReady(_videoType)) return;
			if (IsLimitRiched)
			{
				return;
			}
			callBackMethod = method;
			if (_videoType == string.Empty) _videoType = null;
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show (_videoType, options);
			Debug.Log(Advertisement.isSupported);
			Debug.Log(Advertisement.isShowing);
		}

		/// <summary>
		/// With no video type only the default placement's readiness is checked; a named type also
		/// needs the daily limit unreached and no tutorial.
		/// </summary>
		public bool IsReady(string _videoType)
		{
			return string.IsNullOrEmpty(_videoType) ? Advertisement.IsReady() : 
				Advertisement.IsReady (_videoType) && !IsLimitRiched && !WorldManager.instance.IsTutorial;
		}

		/// <summary>
		/// Freezes Time.timeScale while an ad is showing and then restores the earlier value; one
		/// frame passes before isShowing is polled.
		/// </summary>
		public IEnumerator WaitForAd ()
		{
			float currentTimeScale = Time.timeScale;
			Time.timeScale = 0f;

			yield return null;

			while (Advertisement.isShowing)
				yield return null;

			Time.timeScale = currentTimeScale;
		}
 
		/// <summary>
		/// Only a finished view counts toward the limit and passes true; skips and failures pass
		/// false. The callback is then cleared, and OnStatusChange fires only when rewardedVideo
		/// readiness differs from the last value reported.
		/// </summary>
		public void HandleShowResult (ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log ("Vidosik succes");
					WatchAddCounter++;
					PrefsManager.SetObj(PrefsTypes.WatchAddCounter, WatchAddCounter);
					IsLimitRiched = WatchAddCounter + 1 >= WATCH_ADD_LIMIT_AMOUNT;
					if (callBackMethod != null)
						callBackMethod.Invoke (true);
					break;
				case ShowResult.Skipped:
					Debug.Log ("Vidosik skipp");
					if (callBackMethod != null)
						callBackMethod.Invoke (false);
					break;
				case ShowResult.Failed:
					Debug.Log ("Vidosik failed");
					if (callBackMethod != null)
						callBackMethod.Invoke (false);
					break;
			}
			callBackMethod = null;

			if (lastReady != IsReady("rewardedVideo"))
            {
				lastReady = IsReady("rewardedVideo");
				if (OnStatusChange != null) OnStatusChange(lastReady);
            }
		}
	}
}
