/*
 * Tracks leaderboard totals and achievement progress for the player and forwards them to
 * GameServiceController. On Start it seeds both dictionaries from the user's JSON save, keyed by
 * enum value. It then waits for UnitPool to finish loading before checking the daily visit
 * achievement. Leaderboard reports add to a running total and send the total. Achievement reports
 * send steps directly, except for the visit achievement, whose count of consecutive days is
 * tracked here using a saved Unix timestamp.
 */
using System.Collections.Generic;
using GameServices;
using GameDataModel;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SaveManagerNamespace;
using UnityEngine;
using ConnectionState = Core.GameServices.ConnectionState;

[UsedImplicitly]
public class GameServicesManager : MonoBehaviour
{
    private const string LEADERBOARDS_JSON_KEY = "Leaderboards";
    private const string ACHIEVEMENTS_JSON_KEY = "Achievements";
      
    private AchievementsData achievementMissionsData;
    
    /// <summary>
    /// The key is the LeaderboardType as an int; the value is its cumulative score.
    /// </summary>
    private Dictionary<int, int> leaderboardScore = new Dictionary<int, int>();

    /// <summary>
    /// The key is the AchievementType as an int; the value is the locally counted progress.
    /// </summary>
    private Dictionary<int, int> achievementProgress = new Dictionary<int, int>();
      
    #region Singleton
    private static GameServicesManager _instance;
    /// <summary>
    /// Found lazily in the scene on first access and cached; it is null if no GameServicesManager
    /// exists.
    /// </summary>
    public static GameServicesManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GameServicesManager>();

            return _instance;
        }
    }
    #endregion

    private void Start()
    {
        InitializationLeaderBoardScores();
        InitializationAchievementProgresses();
        // The handler unsubscribes itself, so the visit check runs once after units load.
        UnitPool.OnAllUnitsLoad += UnitPool_OnAllUnitsLoad;
    }

    #region Leaderboard
    private void InitializationLeaderBoardScores()
    {
        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains(LEADERBOARDS_JSON_KEY))
        {
            var leaderboardsFromUser = SceneGameDataManager.instance.userJsonFile[LEADERBOARDS_JSON_KEY];
            foreach (var leaderboardJsonKey in leaderboardsFromUser.Keys)
            {
                // Saved keys and values are parsed as ints; a non-numeric entry throws
                // FormatException.
                leaderboardScore.Add(int.Parse(leaderboardJsonKey), int.Parse(leaderboardsFromUser[leaderboardJsonKey].ToString()));
            }
            
        }
        else
        {
            // create
            leaderboardScore.Clear();
            // Without saved data, keys 0 to count-1 start at 0, one per LeaderboardType name; for
            // example, four names give keys 0, 1, 2 and 3.
            for (var i = 0; i < System.Enum.GetNames(typeof(LeaderboardType)).Length; i++)
            {
                leaderboardScore.Add(i, 0);
            }
        }
    }

    public Dictionary<int, int> GetLeaderboardScore()
    {
        Debug.Log("Leaderboards Progress: " + JsonConvert.SerializeObject(leaderboardScore));
        return leaderboardScore;
    }

    public void ReportLeaderboardScore(LeaderboardType type, int score = 1)
    {
        try
        {
            // Adds to the running total and reports the total; for example, a saved 4 plus a score
            // of 1 sends 5. A missing key throws KeyNotFoundException, which the catch turns into
            // a warning.
            leaderboardScore[(int)type] += score;
            GameServiceController.SetLeaderboardProgress(type, leaderboardScore[(int)type]);
        }
        catch
        {
            Debug.LogWarning("Dictionary leaderboardScore not initialized");
        }
    }
    #endregion

    #region Achievement
    private void InitializationAchievementProgresses()
    {
        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains(ACHIEVEMENTS_JSON_KEY))
        {
            var achievementsFromUser = SceneGameDataManager.instance.userJsonFile[ACHIEVEMENTS_JSON_KEY];
            foreach (var achievementJsonKey in achievementsFromUser.Keys)
            {
                achievementProgress.Add(int.Parse(achievementJsonKey), int.Parse(achievementsFromUser[achievementJsonKey].ToString()));
            }
            
        }
        else
        {
            // create 
            achievementProgress = new Dictionary<int, int>();

        }
        
    }

    private void UnitPool_OnAllUnitsLoad()
    {
        ReportAcvievementProgressFromSave(AchievementType.VisitGame);
        UnitPool.OnAllUnitsLoad -= UnitPool_OnAllUnitsLoad;
    }

    public Dictionary<int, int> GetAchievementProgress()
    {
        Debug.Log("Achievement Progress: " + JsonConvert.SerializeObject(achievementProgress));
        return achievementProgress;
    }
    /// <summary>
    /// Ensures an entry exists, then either reports the saved count as steps once it reaches the
    /// configured FinalCount, or updates the daily streak instead.
    /// </summary>
    public void ReportAcvievementProgressFromSave(AchievementType type)
    {
        achievementMissionsData = GameData.GetModel<AchievementsDataModel>().GetData((int)type);
        if (!achievementProgress.ContainsKey((int)type))
            achievementProgress.Add((int)type , 0);
        if ((int)type == achievementMissionsData.Id && achievementProgress[(int)type] >= achievementMissionsData.FinalCount)
            ReportAchievementProgress(type, achievementProgress[(int)type]);
        else
            CheckAchievementProgress(type);
    }

    private void CheckAchievementProgress(AchievementType type)
    {
        var timeNow = UnixTime.instance.DateTimeFromUnixTime();
        // The saved value is a Unix time stored as an int, cast to long before conversion.
        var prefDate = UnixTime.instance.DateTimeFromUnixTime((long)(int)PrefsManager.GetObj(PrefsTypes.DataVisitGameForAchievement));

        if (prefDate.Day == 0)
        {
            SetToStartSavedAchievement(type, PrefsTypes.DataVisitGameForAchievement, UnixTime.instance.GetNowTime());
            return;
        }
        
        // Counts by day of month: a last visit on the 14th and now the 15th gives 1, extending the
        // streak; the same day gives 0.
        var countDay = timeNow.Day - prefDate.Day;
        // Across a month or year change, the day difference alone does not measure the gap. A
        // visit within two TwelveHour spans of the saved time, less its hour, counts as the next
        // day; for example, the 31st to the 1st in that window gives 1. Otherwise the difference,
        // here -30, falls to the default case and restarts the streak.
        if ((timeNow.Month - prefDate.Month != 0) || (timeNow.Year - prefDate.Year != 0))
        {
            if (UnixTime.instance.GetNowTime() - (int)PrefsManager.GetObj(PrefsTypes.DataVisitGameForAchievement) - prefDate.Hour <= UnixTime.TwelveHour + UnixTime.TwelveHour)
            {
                countDay = 1;
            }
        }
        switch (countDay)
        {
            case 0: 
                break;
            case 1:
                achievementProgress[(int) type]++;
                PrefsManager.SetObj(PrefsTypes.DataVisitGameForAchievement, UnixTime.instance.GetNowTime());
                break;
            // Any gap other than 0 or 1 restarts the streak at 1 and saves the current time.
            default: SetToStartSavedAchievement(type, PrefsTypes.DataVisitGameForAchievement, UnixTime.instance.GetNowTime());
                break;
        }
    }

    private void SetToStartSavedAchievement(AchievementType type, PrefsTypes prefsType, object save)
    {
        // save must box an int; the (int) unboxing cast throws otherwise.
        PrefsManager.SetObj(prefsType, (int) save);
        achievementProgress[(int) type] = 1;
    }
    
    public void ReportAchievementProgressBySid(AchievementType type, int sid)
    {
        achievementMissionsData = GameData.GetModel<AchievementsDataModel>().GetData((int)type);
        // Reports one step only when sid matches the achievement's configured Sid; other sids are
        // ignored.
        if (sid == achievementMissionsData.Sid)
            ReportAchievementProgress(type);
    }

    public void ReportAchievementProgress(AchievementType type, int steps = 1)
    {
        GameServiceController.SetAchievementProgress(type, steps);
    }
    #endregion
}
