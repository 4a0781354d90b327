/*
 * Checks the device clock against server time and counts penalty points for mismatches. Start
 * restores the points and a log of past check times from prefs. Each check, made either through
 * the CheckServerTime coroutine or through the CheckServerTimeWebRequest callback path that also
 * runs on resume, posts a time request and polls until it finishes. It compares the server time
 * with local UTC plus a stored offset, then appends the local time to the log and saves. A
 * separate unban request clears the ban and reloads the player's save when the server answers
 * without error.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using LitJson;
using SaveManagerNamespace;
using UnityEngine;

/// <summary>
/// TimeTraveler сравнивает серверное время и клиентское.
/// </summary>
public class TimeTraveler : MonoBehaviour
{
    /// <summary>
    /// Last game time datastorage.
    /// </summary>
    List<int> data;

    /// <summary>
    /// Points of ban.
    /// </summary>
    int pPoints;

    /// <summary>
    /// Time key.
    /// </summary>
    public string key;

    /// <summary>
    /// Server Time.  
    /// </summary>
    string serverTime;

    /// <summary>
    /// The expected server-minus-local offset in seconds, reread from prefs before each comparison.
    /// </summary>
    int serverTimeDifference;

    bool isChecked;

    const int CREATE_BACKUP = 2;
    const int PUNISH = 5;

    private static TimeTraveler _instance;

    public Dictionary<string, string> requestUnban;

    /// <summary>
    /// Lazily finds the scene's TimeTraveler on first access and returns null if none exists.
    /// </summary>
    public static TimeTraveler instance
    {
        get
        {
            if (_instance == null)
            {
                
                _instance = FindObjectOfType<TimeTraveler>();
            }
            return _instance;
        }
    }

    void Start()
    {
        isChecked = false;
        data = new List<int>();
        // Kept across scene loads so the instance and its in-memory log survive.
        DontDestroyOnLoad(gameObject);
        string tData = PrefsManager.GetObj(PrefsTypes.TimeTraveler).ToString();
        if (tData != string.Empty)
        {
            ReadTimeData(tData);
        }
    }

    /// <summary>
    /// Runs a check on resume (pauseStatus false) with no follow-up request.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            CheckServerTimeWebRequest(null);
        }
    }

    /// <summary>
    /// Convert data.
    /// </summary>
    /// <param name="tData">string from PlayerPrefs</param>
    void ReadTimeData(string tData)
    {
        // The stored format is the point count followed by logged times, comma-separated:
        // "2,1000,1600" restores 2 points and the times 1000 and 1600. A non-numeric field makes
        // int.Parse throw.
        string[] d = tData.Split(',');
        pPoints = int.Parse(d[0]);
        for (int i = 1; i < d.Length; i++)
        {
            data.Add(int.Parse(d[i]));
        }
    }

    /// <summary>
    /// Save time data
    /// </summary>
    void SaveTimeData()
    {
        // Writes the inverse of ReadTimeData's format, points first, so the two methods must
        // change together.
        string sTime = pPoints.ToString();
        foreach (int time in data)
        {
            sTime += "," + time.ToString();
        }
        PrefsManager.SetObj(PrefsTypes.TimeTraveler, sTime);
    }



    public void Punish()
    {
        pPoints = 0;
        // Resets the points and loads the save stored under the user id with "backup" appended.
        SyncManager.instance.LoadAnotherSave(UserManager.instance.userID + "backup");
    }

    #region UnbanUser

    public void RepairSave()
    {
        UnbanUserWebRequest();
    }

    public void UnbanUserWebRequest()
    {
        if (!NetworkManager.checkInternetQuick())
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows);
            return;
        }
        requestUnban = new Dictionary<string, string>();
        requestUnban.Add("ctr", "user");
        requestUnban.Add("act", "unban");
        requestUnban.Add("uID", UserManager.instance.userID);
        // The request reports completion only through its finish flag, so a coroutine polls it
        // every WebRequestPost.WAIT seconds.
        var res = WebRequestPost.StartSocketWebRequest(requestUnban);
        StartCoroutine(WaitToUnbanWebRequestCoro(res));
    }

    IEnumerator WaitToUnbanWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        WebRequestPost_RequestComplete(null, res);
    }

    private void WebRequestPost_RequestComplete(object sender, WebRequestResult e)
    {
        string response = e.resultString;
        // "ERROR" is the sentinel for a failed request; any other response counts as success.
        if (response != "ERROR")
        {
            UnixTime.instance.SetNoBan();
            SyncManager.instance.LoadAnotherSave(UserManager.instance.userID);
        }
    }
    #endregion

    public IEnumerator CheckServerTime()
    {
        if (UserControllerManager.instance == null)
        {
            yield break;
        }
        Dictionary<string, string> request = new Dictionary<string, string>();
        request.Add("ctr", "user");
        request.Add("act", "time");
        request.Add("uID", UserManager.instance.userID);

        var res = WebRequestPost.StartSocketWebRequest(request);
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        
        if (res.resultString != "ERROR")
        {
            JsonData responseData = JsonMapper.ToObject(res.resultString);
            serverTime = responseData["data"]["__time"].ToString();

            // An offset of 0 is taken to mean not yet recorded, so the first successful check
            // stores server minus local time. A real offset of exactly 0 is simply stored again.
            int diffTime = (int)PrefsManager.GetObj(PrefsTypes.ServerTimeDifference);
            if (diffTime == 0)
            {
                int difference = int.Parse(serverTime) - (int)GetUnixEpoch(DateTime.UtcNow);
                PrefsManager.SetObj(PrefsTypes.ServerTimeDifference, difference);
            }

            serverTimeDifference = (int)PrefsManager.GetObj(PrefsTypes.ServerTimeDifference);

            // The server time must lie within 300 seconds of local time plus the offset. For
            // example, offset 10 with local time 1000 accepts 710 through 1310. A server time of
            // 1400 adds a point and re-stores the offset as 400, so later checks measure against
            // the new offset.
            if ((int.Parse(serverTime) > (int)GetUnixEpoch(DateTime.UtcNow) + 300 + serverTimeDifference ||
             int.Parse(serverTime) < (int)GetUnixEpoch(DateTime.UtcNow) - 300 + serverTimeDifference) )
            {
                pPoints++;
                int difference = int.Parse(serverTime) - (int)GetUnixEpoch(DateTime.UtcNow);
                PrefsManager.SetObj(PrefsTypes.ServerTimeDifference, difference);

                // True when pPoints is 1, 2 or 3 after the increment.
                if (pPoints == CREATE_BACKUP || (pPoints - 1) == CREATE_BACKUP || (pPoints + 1) == CREATE_BACKUP)
                {
                    CreateBackup();
                }
            }
        }
        else
        {
            Debug.LogError("CheckTimeError");
            //при ошибке сравнивать серверное время с сохраненным последним
            if (data.Count != 0 && UnixTime.instance.GetNowTime() < data[data.Count - 1])
            {
                pPoints++;
            }
        }

        // Every completed check, failed or not, appends the local time and persists it, so the
        // next failed request has a recent time to compare against.
        data.Add(UnixTime.instance.GetNowTime());
        SaveTimeData();
        isChecked = true;
    }

    public void CheckServerTimeWebRequest(SocialNetworkingManager.NextRequest n)
    {
        if (UserControllerManager.instance == null)
        {
            return;
        }
        Dictionary<string, string> request = new Dictionary<string, string>()
        {
            {"ctr", "user"},
            {"act", "time"},
            {"uID", UserManager.instance.userID}
        };
        var res = WebRequestPost.StartSocketWebRequest(request);
        StartCoroutine(CheckServerTimeWebRequestCoro(res, n));
    }

    IEnumerator CheckServerTimeWebRequestCoro(WebRequestResult res, SocialNetworkingManager.NextRequest n)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        CheckServerTimePost_RequestComplete(null, res, n);
    }

    private void CheckServerTimePost_RequestComplete(object sender, WebRequestResult e, SocialNetworkingManager.NextRequest next)
    {
        string response = e.resultString;
        if (response != "ERROR")
        {
            JsonData responseData = JsonMapper.ToObject(response);
            serverTime = responseData["data"]["__time"].ToString();

            int diffTime = (int)PrefsManager.GetObj(PrefsTypes.ServerTimeDifference);
            if (diffTime == 0)
            {
                int difference = int.Parse(serverTime) - (int)GetUnixEpoch(DateTime.UtcNow);
                PrefsManager.SetObj(PrefsTypes.ServerTimeDifference, difference);
            }

            serverTimeDifference = (int)PrefsManager.GetObj(PrefsTypes.ServerTimeDifference);

            // Uses the same 300-second tolerance and offset rule as CheckServerTime; the two paths
            // must stay in step.
            if ((int.Parse(serverTime) > (int)GetUnixEpoch(DateTime.UtcNow) + 300 + serverTimeDifference ||
             int.Parse(serverTime) < (int)GetUnixEpoch(DateTime.UtcNow) - 300 + serverTimeDifference) )
            {
                pPoints++;
                int difference = int.Parse(serverTime) - (int)GetUnixEpoch(DateTime.UtcNow);
                PrefsManager.SetObj(PrefsTypes.ServerTimeDifference, difference);
                if (pPoints == CREATE_BACKUP || (pPoints - 1) == CREATE_BACKUP || (pPoints + 1) == CREATE_BACKUP)
                {
                    CreateBackup();
                }
            }
        }
        else
        {
            Debug.LogError("CheckTimeError");
            if (data.Count != 0 && UnixTime.instance.GetNowTime() < data[data.Count - 1])
            {
                pPoints++;
            }
        }

        data.Add(UnixTime.instance.GetNowTime());
        SaveTimeData();
        isChecked = true;
        // The continuation runs after both success and error, so a chain of requests is not
        // stalled by a failed time check.
        if (next != null)
            next.Invoke(null); //продолжить запросы
    }

    static double GetUnixEpoch(DateTime dateTime)
    {
        // Returns seconds since the Unix epoch; callers cast the result to int, which drops
        // fractional seconds.
        var unixTime = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return unixTime.TotalSeconds;
    }

    void CreateBackup()
    {
        Hashtable args = new Hashtable();
        args["needBackUp"] = true;
    }

    /// <summary>
    /// Becomes true once the first check of either kind completes.
    /// </summary>
    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
    }

    public int PPoints
    {
        get
        {
            return pPoints;
        }
    }
}
