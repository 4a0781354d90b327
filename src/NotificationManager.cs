/*
 * Schedules the Facebook login prompt and the rate prompt. Start reads yes/no flags from the user
 * JSON, and a once-per-second coroutine counts both timers down from 86400. When a timer reaches
 * zero it is reset first, then checks for connectivity, the flag, an open quest, a show count
 * under 3 and a window not already active decide whether the window is queued. Each queued prompt
 * increments a persisted counter, so each prompt is queued at most three times while that counter
 * is kept. GetFBShow and GetRateShow return the flags for the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SaveManagerNamespace;
using UnityEngine;

public partial class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// A prompt whose stored count is 3 or more is never queued again.
    /// </summary>
    const int MAX_COUNT_WINDOW_SHOW = 3;
    /// <summary>
    /// Ticks of the one-second coroutine before each attempt, counted only while the coroutine
    /// runs.
    /// </summary>
    private const int TIME_FOR_SHOW_WINDOW = 86400;
    private static NotificationManager _instance;
    public static NotificationManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<NotificationManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Seconds left before the next attempt, decremented by one per tick.
    /// </summary>
    private float timeForFBWindow;
    private float timeForRateWindow;

    public bool showFB;
    public bool showRate;

    private const int fbQuestId = 2;
    private const int rateQuestId = 1;
    void Start()
    {
        // A missing key defaults to showing, and any value other than exactly "yes" disables the
        // prompt.
        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("showFBWind"))
        {
            string str = SceneGameDataManager.instance.userJsonFile["showFBWind"].ToString();
            if(str == "yes")
            {
                showFB = true;
            }
            else
            {
                showFB = false;
            }
        }
        else
        {
            showFB = true;
        }

        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("showRateWind"))
        {
            string str = SceneGameDataManager.instance.userJsonFile["showRateWind"].ToString();
            if (str == "yes")
            {
                showRate = true;
            }
            else
            {
                showRate = false;
            }
        }
        else
        {
            showRate = true;
        }
        
        RefreshTimeFB();
        RefreshTimeRate();
        
        // When both prompts are off, no countdown runs at all.
        if(showFB || showRate)
            StartCoroutine("Tick");
        
        CheckToOpenBankWindow();
    }

    private void RefreshTimeRate()
    {
        timeForRateWindow = TIME_FOR_SHOW_WINDOW;
    }
    
    private void RefreshTimeFB()
    {
        timeForFBWindow = TIME_FOR_SHOW_WINDOW;
    }

    IEnumerator Tick()
    {
        // Once the component is disabled, the loop exits at its next check and is not restarted
        // here.
        while (this.enabled)
        {
            yield return new WaitForSeconds( 1 );
            // Both timers count down even when only one prompt is enabled; the disabled one still
            // resets and is filtered out in its Open method.
            timeForRateWindow--;
            timeForFBWindow--;
            if(ShowFBWindow())
                OpenFBWindow();
            if(ShowRateWindow())
                OpenRateWindow();
        }
    }
    
    /// <summary>
    /// проверяем нужно ли показать окно FB
    /// </summary>
    private bool ShowFBWindow()
    {
        if (timeForFBWindow <= 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Открывает окно FB
    /// </summary>
    private void OpenFBWindow()
    {
        // The timer resets before any check, so a failed check postpones the next attempt by a
        // full 86400 ticks instead of retrying each second.
        RefreshTimeFB();
        // Runs the blocking DNS lookup from the coroutine once per period.
        if (!NetworkManager.checkInternetQuick())
            return;
        
        if (!showFB)
            return;
        
        if(!CheckQuestExist(fbQuestId))
            return;
        // The stored count is parsed from its string form. A count of 2 passes, then becomes 3
        // after queuing, which blocks later prompts.
        int openCount = int.Parse(PrefsManager.GetObj(PrefsTypes.CountOfFBWindowWasShowed).ToString());
        if (openCount >= MAX_COUNT_WINDOW_SHOW)
            return;

        if (FacebookManager.IsLoggedToFB)
            return;
        
        if (WindowManager.instance.GetWindow(WindowUtility.loginNoticeWindow).gameObject.activeSelf )
            return;

        Hashtable paraams = new Hashtable
        {
            {"needCheckBox", true}
        };
        
        WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.OverOtherWindows, paraams);

        int count = int.Parse(PrefsManager.GetObj(PrefsTypes.CountOfFBWindowWasShowed).ToString());
        count++;
        PrefsManager.SetObj(PrefsTypes.CountOfFBWindowWasShowed, count);
    }
    
    /// <summary>
    /// проверяем нужно ли показать окно оценки
    /// </summary>
    private bool ShowRateWindow()
    {
        if (timeForRateWindow <= 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Открывает окно оценки
    /// </summary>
    private void OpenRateWindow()
    {
        RefreshTimeRate();
        if (!NetworkManager.checkInternetQuick())
            return;
        
        if (!showRate)
            return;
        
        if(!CheckQuestExist(rateQuestId))
            return;
        
        int openCount = int.Parse(PrefsManager.GetObj(PrefsTypes.CountOfRateWindowWasShowed).ToString());
        if (openCount >= MAX_COUNT_WINDOW_SHOW)
            return;

        // A stored 1 means the rate button was clicked, and the prompt is suppressed for good.
        int rateState = (int)PrefsManager.GetObj(PrefsTypes.ClickRateButton);
        if (rateState == 1)
            return;
        
        if (WindowManager.instance.GetWindow(WindowUtility.rateWindow).gameObject.activeSelf )
            return;
      
        Hashtable paraams = new Hashtable()
        {
            {"needCheckBox", true}
        };
        
        WindowManager.instance.AddWindowToQueue(WindowUtility.rateWindow, WindowPriority.OverOtherWindows, paraams);
        
        int count = int.Parse(PrefsManager.GetObj(PrefsTypes.CountOfRateWindowWasShowed).ToString());
        count++;
        PrefsManager.SetObj(PrefsTypes.CountOfRateWindowWasShowed, count);
    }

    /// <summary>
    /// Returns the flag in the same "yes"/"no" form Start parses, so it survives a save and reload.
    /// </summary>
    public string GetFBShow()
    {
        return showFB ? "yes" : "no";
    }

    public string GetRateShow()
    {
        return showRate ? "yes": "no";
    }


    /// <summary>
    /// Prompts are tied to quest IDs 2 (FB) and 1 (rate) and are only shown while that quest is
    /// open.
    /// </summary>
    private bool CheckQuestExist(int searchedQuest)
    {
        if(QuestManager.instance.IsOpenQuest(searchedQuest))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Unsubscribes itself after opening, so one subscription opens the purchase window once.
    /// </summary>
    private void OpenGemsPurchaseWindow()
    {
        WindowManager.instance.helper.OpenPurchaseWindow(3,WindowPriority.Normal);
        InterfaceManager.instance.OnInterfaceInit -= OpenGemsPurchaseWindow;
    }
}
