/*
 * Keeps the game's server clock in a lazily created singleton that persists across scenes, and
 * also saves the game every 180 seconds. CheckServerTimeWebRequest posts a request, and a
 * coroutine polls for the answer. The coroutine stores the time, reads the ban and version data,
 * fires OnServerTimeSync and, once any update prompt has been closed, sets isTimeGet. Between
 * syncs, Tick advances the time by one per Timer tick. WaitTimeGet lets other code wait for that
 * flag, and resuming from pause clears it and requests the time again.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;
using LitJson;
using System.Collections.Generic;
public class UnixTime : MonoBehaviour
{
    private static UnixTime _instance;
    private bool isTimeGet;
    private int serverTime;
    private BanType banType;
    private bool wasChecked;

	public static event System.Action OnServerTimeSync;

	private float _autosaveTime = 180f;
	
    public static UnixTime instance
    {
        get
        {
            if (_instance == null)
            {			
				// Reuses an existing instance first. Only when none exists does it build one, with
				// a Timer added beside it.
				_instance = FindObjectOfType<UnixTime>();
				if (_instance == null)
				{
					GameObject container = new GameObject();
					container.name = "UnixTime";
					container.AddComponent<UnixTime>();
					container.AddComponent<Timer>();				
					_instance = container.GetComponent<UnixTime>();	
				}
			}
			
			return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Subscribes to the static tick event, which OnDestroy removes.
        Timer.OnTick += Tick;
        StartCoroutine(AutoSave());
    }

	public IEnumerator AutoSave() {
		while ( true ) {
			yield return new WaitForSeconds( _autosaveTime );
			if (SaveManager.instance) {
				SaveManager.instance.SaveGame();			
			}
		}
	}

	public int GetNowTime()
	{
		// Counts up from 0 through Tick until the first answer sets it.
		return serverTime;
	}

	public int GetNowTimeLocal()
	{
		// DateTime.Now minus an epoch with no kind, so the result includes the local offset from
		// UTC.
		return (int)(DateTime.Now - (new DateTime(1970, 1, 1))).TotalSeconds;
	}

    public static int TwelveHour = 12;
    public int GetTwelveHoursThisOrNextDay()
    {
        var now = DateTime.Now;
        return GetTwelveHoursThisOrNextDay(now);
    }
    public int GetTwelveHoursThisOrNextDay(DateTime now)
    {
        DateTime dayTime = now;
        DateTime twelve = new DateTime(dayTime.Year, dayTime.Month, dayTime.Day, UnixTime.TwelveHour, 0, 0);
        // Moves on to tomorrow's noon once today's has passed. At 13:00, that is 23 hours away.
        if (twelve.CompareTo(dayTime) < 0)
        {
            twelve = twelve.AddDays(1);
        }
        var hours = (twelve - dayTime).TotalHours;
        // Requires at least 6 hours of lead. At 08:00, noon is 4 hours away, so the next day's
        // noon is used. At 05:00 it is 7 hours away, so today's noon is kept.
        if (hours < 6)
        {
            twelve = twelve.AddDays(1);
        }
        int unixTwelve = (int)(twelve - (new DateTime(1970, 1, 1))).TotalSeconds;         
        return unixTwelve;
    }
    

	public int GetTodayTime() {
		// Rounds down to a multiple of 86400. For example, 100000 - 13600 = 86400.
		return GetNowTime() - (GetNowTime() % SecondsInDay);
	}
	public int GetYestardayTime(){
		return GetTodayTime() - SecondsInDay;
	}
	public int GetTommorowTime(){
		return GetTodayTime() + SecondsInDay;
	}
	public bool IsTomorrowComing(int midnight){
		// Strictly after, so a time equal to midnight returns false.
		if(serverTime > midnight)
			return true;
		return false;
	}

	private const int SecondsInDay = 86400;

	public DateTime DateTimeFromUnixTime( long unixTime ) {
			return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( unixTime );
	}
	public DateTime DateTimeFromUnixTime() {
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverTime);
	}

    public bool CheckServerTimeWebRequest()
    {
        if (!NetworkManager.checkInternetQuick())
        {
            OpenNoInternetWindow();
            return false;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("ctr", "user");
        parameters.Add("act", "time");
        parameters.Add("uID", SystemInfo.deviceUniqueIdentifier);

        var result = WebRequestPost.StartSocketWebRequest(parameters, WebRequestPost.RouteType.Null);

        StartCoroutine(CheckServerTimeWebRequestCoroutine(result));
        return true;
    }

    private IEnumerator CheckServerTimeWebRequestCoroutine(WebRequestResult result)
    {
        while (!result.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        // Closes the wait window 0.1 s later by method name, whether or not the answer succeeded.
        Invoke("CloseWaitWindow", 0.1f);
        
        string resultString = result.resultString;
        if (resultString == "ERROR")
        {
            OpenNoInternetWindow();
            yield break;
        }

        // An empty answer skips parsing and keeps the old time, but still raises the event and
        // sets isTimeGet.
        if (resultString != string.Empty)
        {
            JsonData requestAnswer = JsonMapper.ToObject(resultString);
            
            // A missing key or a non-numeric value throws here, which ends the coroutine before
            // isTimeGet is set.
            serverTime = int.Parse(requestAnswer["data"]["__time"].ToString());
            SetBanInStart(requestAnswer);
            CheckMarketAppVersion(requestAnswer);
        }
        if (OnServerTimeSync != null)
        {
            OnServerTimeSync();
        }

		// Holds isTimeGet at false while the update prompt is open, so WaitTimeGet callers wait
		// until OnCloseClick clears updateNeedOpened.
		while (updateNeedOpened)
		{
			yield return new WaitForSeconds(0.2f);
		}

        isTimeGet = true;
    }

	public static IEnumerator WaitTimeGet(){
		while (!instance.isTimeGet) {
			yield return new WaitForSeconds(WebRequestPost.WAIT);
		}
	}

    private void SetBanInStart(JsonData requestAnswer)
    {
        // Resets first so that each answer replaces an older ban. Codes other than 1–4 leave
        // NO_BAN.
        banType = BanType.NO_BAN;
        Debug.LogWarning("Server answer " + requestAnswer["data"].ToJson());
        if (requestAnswer["data"]["ban"] != null)
        {
            if (requestAnswer["data"]["ban"].ToString() != string.Empty)
            {
                string falseTimeReason = requestAnswer["data"]["ban"].ToString();
                switch (falseTimeReason)
                {
                    case "1":
                        banType = BanType.TIME_REWIND_BAN;
                        break;
                    case "2":
                        banType = BanType.PAYMENTS_CRACK_BAN;
                        break;
                    case "3":
                        banType = BanType.REPAIR_BAN;
                        break;
                    case "4":
                        banType = BanType.SAVE_REPAIR;
                        break;
                }
            }
        }
    }

    public BanType GetBanType()
    {
        return banType;
    }

    public void SetNoBan()
    {
        banType = BanType.NO_BAN;
    }

    private void CheckMarketAppVersion(JsonData requestAnswer)
    {
		// The version check runs only in the pre-game scene, and only once per instance.
		if(Application.loadedLevelName != "PreGameScene")
			return;
		if(wasChecked)
			return;
		wasChecked = true;

		String android = String.Empty;
		String critical = String.Empty;


		try {
			android = requestAnswer["data"]["version"]["android"].ToString();
			critical = requestAnswer["data"]["version"]["critical"].ToString();
		} catch {
			Debug.LogWarning("Market AppVersion ERROR");
			return;
		}
		
		if (String.IsNullOrEmpty(android) || String.IsNullOrEmpty(critical))
			return;

		Debug.LogError("income " + android + " /our "+ Application.version);
        bool canClose;
		bool check = LoadManager.CheckVersion(android);
		if (!check) {
			// A critical value of "1" makes the prompt impossible to close, and any other value
			// allows closing.
			canClose = critical == "1" ? false : true;
            OpenUpdateNeedWindow(canClose);
		}
    }

    private bool updateNeedOpened;

    private void OpenUpdateNeedWindow(bool canClose)
    {
        // Without a prompt window, updateNeedOpened stays false and the sync finishes without
        // waiting.
        if (NetworkManager.instance.needUpdateFromMarketWindow != null)
        {
            NGUITools.SetActive(NetworkManager.instance.needUpdateFromMarketWindow.gameObject, true);
            NetworkManager.instance.needUpdateFromMarketWindow.Init(OnOkClick, OnCloseClick, canClose);
            updateNeedOpened = true;
        }
    }

    public void OnOkClick()
    {
		// Opens the app's store page and leaves the prompt open.
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.drasarex.FantasyGarden");
    }

    public void OnCloseClick()
    {
        NGUITools.SetActive(NetworkManager.instance.needUpdateFromMarketWindow.gameObject, false);
        updateNeedOpened = false;
    }

    private void CloseWaitWindow()
    {
        if (WaitToLoadWindow.instance != null)
        {
            WaitToLoadWindow.instance.CloseWindow(false);
        }
    }

    private void OpenNoInternetWindow()
    {
    }

    private void Tick()
    {
        serverTime++;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
		// Runs only on resume. Clearing the flag makes WaitTimeGet callers wait for a fresh sync.
		if (!pauseStatus) {
            isTimeGet = false;
            CheckServerTimeWebRequest();
        }
    }

    void OnDestroy()
    {
        Timer.OnTick -= Tick;
    }

    public bool IsTimeGet
    {
        get
        {
            return isTimeGet;
        }
    }
}
