/*
 * Decides when to show the update news window and tells QuestManager about a new update quest. It
 * reads the current update's time, id and quest for "Android", then uses saved prefs to show the
 * window on up to three separate days per update, each time queued two seconds later.
 */
using UnityEngine;
using System.Collections;
using GameDataModel;
using SaveManagerNamespace;

public class UpdateNewsManager : MonoBehaviour
{

    public int updateQuestId;

    private int maxTime;
    public int MaxTime
    {
        get
        {
            return maxTime;
        }
    }

    private string updateId;
    public string UpdateId
    {
        get
        {
            return updateId;
        }
    }

    private static UpdateNewsManager _instance;

    public static UpdateNewsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UpdateNewsManager>();
            }
            return _instance;
        }
    }

    public void CheckUpdatesInQuests()
    {
        CheckMaxUpdate();
    }

    private void CheckMaxUpdate()
    {
        UpdateDataModels model = GameData.GetModel<UpdateDataModels>();
        maxTime = model.GetCurrentUpdateTime("Android");
        updateId = model.GetCurrentUpdateId("Android");
        updateQuestId = model.GetUpdateData(updateId).Quest;
        SendUpdateQuestToQuestManager();
        // OpenCount 1 or 2 means the window may show again once the next-day stamp in OnceAtDay
        // has passed. Each showing raises the count (1 becomes 2), so it stops at 3. An unexpired
        // stamp returns early and also skips the check below.
        int openCount = (int)PrefsManager.GetObj(PrefsTypes.OpenCount);
        int onceAtDayCount = (int)PrefsManager.GetObj(PrefsTypes.OnceAtDay);
        if (openCount > 0 && openCount < 3)
        {
            if (onceAtDayCount > UnixTime.instance.GetNowTime())
                return;
            openCount++;
            PrefsManager.SetObj(PrefsTypes.OpenCount, openCount);
            int onTommorow = UnixTime.instance.GetTommorowTime();
            PrefsManager.SetObj(PrefsTypes.OnceAtDay, onTommorow);
            OpenWindow();
        }

        int lastUpdateTime = (int)PrefsManager.GetObj(PrefsTypes.LastUpdateTime);
        // A newer update than the saved one opens the window only from user level 10 in the main
        // world. It then saves that time and restarts the count at 1.
        if (lastUpdateTime < maxTime)
        {
            if (UserManager.instance.userLevel < 10)
                return;
            if (WorldManager.instance.IsFriendWorld)
                return;
            if (!WorldManager.instance.IsMainWorld)
                return;
            PrefsManager.SetObj(PrefsTypes.LastUpdateTime, maxTime);
            PrefsManager.SetObj(PrefsTypes.OpenCount, 1);
            int onTommorow = UnixTime.instance.GetTommorowTime();
            PrefsManager.SetObj(PrefsTypes.OnceAtDay, onTommorow);
            OpenWindow();
            
        }
    }

    private void SendUpdateQuestToQuestManager()
    {
        // The quest ids are compared as strings because the saved value comes back as an object.
        // The quest is announced only when the id changes.
        string savedQuestId = PrefsManager.GetObj(PrefsTypes.NewUpdateQ).ToString();
        if (savedQuestId != updateQuestId.ToString())
        {
            PrefsManager.SetObj(PrefsTypes.NewUpdateQ, updateQuestId);
            QuestManager.instance.NewUpdateQuestComing(updateQuestId.ToString());
        }
    }

    private void OpenWindow()
    {
        // Invoke calls InvokedOpenWindow by name after 2 seconds, so the two names must stay in
        // step.
        Invoke("InvokedOpenWindow", 2);
    }

    private void InvokedOpenWindow()
    {
        System.Collections.Hashtable parametres = new System.Collections.Hashtable();

        parametres.Add("updateId", updateId);
        WindowManager.instance.AddWindowToQueue(WindowUtility.updateNewsWindow, WindowPriority.Normal, parametres);
    }
}
