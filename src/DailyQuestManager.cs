using System;
using System.Collections.Generic;
using SaveManagerNamespace;

/// <summary>
/// The daily tasks given by the DailySender: three stages a day, stage 4 meaning all are done until
/// tomorrow. The stage is kept in prefs (DailyQuestStage, synced with the server) and starts again
/// at 1 when the day kept in DailyQuests has passed. This code holds no table of daily missions,
/// so a stage lists no missions and no bonus.
/// </summary>
public class DailyQuestManager
{
	public const int LastStage = 4;

	private static DailyQuestManager _instance;

	public static DailyQuestManager instance
	{
		get { return _instance ?? (_instance = new DailyQuestManager()); }
	}

	/// <summary>
	/// Raised when the day's last stage is done.
	/// </summary>
	public event Action OnDailyComplete;

	private readonly Dictionary<string, int> _stageBonus = new Dictionary<string, int>();

	/// <summary>
	/// Current stage, 1 to 3, or 4 when the day's stages are done.
	/// </summary>
	public int Stage
	{
		get
		{
			CheckNewDay();
			int stage = (int)PrefsManager.GetObj(PrefsTypes.DailyQuestStage);
			return stage < 1 ? 1 : Math.Min(stage, LastStage);
		}
	}

	public int MissionCount
	{
		get { return 0; }
	}

	/// <summary>
	/// Reward of the current stage: material sid (as text) to amount.
	/// </summary>
	public Dictionary<string, int> StageBonus
	{
		get { return _stageBonus; }
	}

	public void OpenDailyWindow()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.dailyQuestWindow, WindowPriority.Normal);
	}

	/// <summary>
	/// DailyQuests keeps the server time at which the current day ends.
	/// </summary>
	private void CheckNewDay()
	{
		int dayEnd;
		int.TryParse(PrefsManager.GetObj(PrefsTypes.DailyQuests).ToString(), out dayEnd);
		if (dayEnd != 0 && !UnixTime.instance.IsTomorrowComing(dayEnd))
		{
			return;
		}

		PrefsManager.SetObj(PrefsTypes.DailyQuests, UnixTime.instance.GetTommorowTime().ToString());
		PrefsManager.SetObj(PrefsTypes.DailyQuestStage, 1);
	}
}
