/*
 * Measures play sessions. Each server time sync stores the current time as the session start. Each
 * OnTakeStatistic event stores the current time as the session end and reports end minus start
 * under the user's level and a sum key. Both times are kept through PrefsManager rather than in
 * fields, and StartCollect and StopCollect add and remove both handlers.
 */
using System.Collections.Generic;
using SaveManagerNamespace;

public class SessionStatisticCollector : IStatisticCollector
{
    private int lastSessionTime;

    public void Initialize()
    {
        StartCollect();
    }

    public void StartCollect()
    {
        UnixTime.OnServerTimeSync += StartSession;
        StatisticsCollector.OnTakeStatistic += OnTakeStatistic;
    }

    public void StopCollect()
    {
        UnixTime.OnServerTimeSync -= StartSession;
        StatisticsCollector.OnTakeStatistic -= OnTakeStatistic;
    }

    private void OnTakeStatistic()
    {
        EndSession();
        AddSessionToStat();
    }

    private void AddSessionToStat()
    {
        int sessionEnd = (int)PrefsManager.GetObj(PrefsTypes.SessionEnd);
        int sessionStart = (int)PrefsManager.GetObj(PrefsTypes.SessionStart);

        lastSessionTime = sessionEnd - sessionStart;

        // Nothing is sent when no start is recorded or the end is not after the start; e.g. start
        // 1000 and end 1600 send 600.
        if (sessionStart == 0 || lastSessionTime <= 0)
        {
            return;
        }

        SendStat();
    }

    private void SendStat()
    {
        // Nothing is sent while no UserManager instance exists.
        if (!UserManager.instance)
        {
            return;
        }

        int level = UserManager.instance.userLevel;
        List < string > keyList = new List < string > { level.ToString() , "sum" };
        StatisticsCollector.instance.AddToStat(StatisticType.session , lastSessionTime , keyList);
    }

    private static void EndSession()
    {
        int sessionEnd = UnixTime.instance.GetNowTime();
        PrefsManager.SetObj(PrefsTypes.SessionEnd , sessionEnd);
    }

    /// <summary>
    /// Runs on every time sync, so the start moves to the latest sync.
    /// </summary>
    private static void StartSession()
    {
        int sessionStart = UnixTime.instance.GetNowTime();
        PrefsManager.SetObj(PrefsTypes.SessionStart , sessionStart);
    }
}
