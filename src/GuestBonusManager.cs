/*
 * Tracks how many guest actions the player has made today in a friend's world and pays out reward
 * tiers as the count reaches thresholds from the guest bonus data model. Each Stock guest action
 * increments the count and refreshes the button text through OnButtonViewUpdate. When the count
 * lands exactly on a tier's action count, that tier's outputs are added to Stock and a reward
 * window is queued; RewardDrop then spawns the visual bonus. Reaching the largest threshold sets a
 * checkpoint at tomorrow's time, and the first load after it passes resets the count to zero. Tier
 * data loads only in a friend world, and the count is saved to prefs on disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using GameDataModel;
using SaveManagerNamespace;

/// <summary>
/// Менеджер бонуса за проявленное уважение к другу
/// Назначение: управлять раздачей денег после определенного количества гостевых действий в день
/// </summary>
public class GuestBonusManager : MonoBehaviour
{
    public event Action<ButtonUpdateParametr> OnButtonViewUpdate;

    /// <summary>
    /// Проверка на открытость окна после раздачи бонуса
    /// </summary>
    private bool rewardWindowIsOpen = false;

    /// <summary>
    /// Объект кнопки для обновлений от конкретного объекта
    /// </summary>
    [SerializeField]
    private GameObject guestBonusButton;
    /// <summary>
    /// Проверка перехода через последний рубеж приветствий, также для определения выводимого в конце окна
    /// </summary>
    private int _lastActionsCount;
    /// <summary>
    /// количество сделанных действий
    /// </summary>
    private int madeActions;
    /// <summary>
    /// Максимальное значение гостевых действий
    /// </summary>
    private int maxActions;

    private GuestBonusDataModel dataModel;

    /// <summary>
    /// Tier sids sorted by ascending Order; GetNearestCount walks the tiers in this order.
    /// </summary>
    private SortedList<int, int> orderAndSid = new SortedList<int, int>();

    /// <summary>
    /// Maps a tier's required action count to its sid, so each action count must be unique across
    /// tiers.
    /// </summary>
    private Dictionary<int, int> needActsAndSid = new Dictionary<int, int>();

    /// <summary>
    /// Эксземпляр данного класса
    /// </summary>
    private static GuestBonusManager _instance;
    /// <summary>
    /// Дескриптор доступа к экземпляру данного класса
    /// </summary>
    public static GuestBonusManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GuestBonusManager>();
            return _instance;
        }
    }

    public void LoadRewardData()
    {
        if (!WorldManager.instance.IsFriendWorld)
            return;

        // Load only once: both tier maps are filled with Add, so a second load throws on the
        // repeated keys.
        GetDataFromJson();
    }

    /// <summary>
    /// Открытие окошка информации о сделанных действиях и получаемой награде
    /// </summary>
    public void DelayedOpenInformationWindow()
    {
        // Invoke finds OpenInformationWindow by name after 0.3 seconds, so renaming that method
        // breaks this call.
        Invoke("OpenInformationWindow", 0.3f);
    }

    /// <summary>
    /// Взятие батона с окна и расп бонуса
    /// </summary>
    public void RewardDrop()
    {
        if (rewardWindowIsOpen)
        {
            // The bonus spawns two units above the camera, at z 0.
            var position = Camera.main.gameObject.transform.position + new Vector3(0, 2f, 0);
            position.z = 0;
            TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(GetSidCountDictionary()), position, true , 2));
        }
        // Cleared in every case, so a second call without a new reward window spawns nothing.
        rewardWindowIsOpen = false;
    }

    /// <summary>
    /// Открытие окна
    /// </summary>
    public void OpenInformationWindow()
    {
        // Skipped when the window is already open, so repeated calls do not stack copies.
        if (!WindowManager.instance.IsWindowOpen(WindowUtility.guestActionRewardWindow))
        {
            // targAct comes from GetNearestCount, which also refreshes _lastActionsCount before
            // lastCount is read in the same initializer.
            var args = new Hashtable
            {
                { "madeAct", madeActions },
                { "targAct", GetNearestCount() },
                { "lastCount", _lastActionsCount },
                { "dict", orderAndSid }
            };
            WindowManager.instance.AddWindowToQueue(WindowUtility.guestActionRewardWindow, WindowPriority.Normal, args);
        }
    }

    /// <summary>
    /// Подписка метода и обновление вида кнопки
    /// </summary>
    void Start()
    {
        // Subscribed in every world. Outside a friend world no tiers load, so the view update
        // returns early, and _lastActionsCount stays 0 while the count is at least 1, so no reward
        // is paid.
        Stock.OnGuestAction += MadeGuestClick;

        if (!WorldManager.instance.IsFriendWorld)
            return;

        StartCoroutine(WaitViewUpdate());
    }

    System.Collections.IEnumerator WaitViewUpdate()
    {
        UpdateButtonView();

        // Updates once right away, then waits up to 10 frames for the button to become active and
        // updates again; if it never activates, the second update is skipped.
        int tryCount = 10;
        while (!guestBonusButton.activeInHierarchy)
        {
            if (tryCount <= 0)
                yield break;

            tryCount--;
            yield return new WaitForEndOfFrame();
        }

        UpdateButtonView();
    }

    private void GetDataFromJson()
    {
        dataModel = GameData.GetModel<GuestBonusDataModel>();

        foreach (var data in dataModel.GetAllBonuses())
        {
            // SortedList.Add throws on a duplicate Order.
            orderAndSid.Add(data.Order, data.Sid);
        }

        foreach (var item in orderAndSid)
        {
            needActsAndSid.Add(dataModel.GetGBbyOrder(item.Key).ActionsCount, item.Value);
            // Example: tiers of 3, 6 and 10 actions give needActsAndSid keys 3, 6 and 10, and
            // maxActions 10.
            if (dataModel.GetGBbyOrder(item.Key).ActionsCount > maxActions)
                maxActions = dataModel.GetGBbyOrder(item.Key).ActionsCount;
        }

        // The casts assume prefs hold boxed ints under both keys.
        madeActions = (int)PrefsManager.GetObj(PrefsTypes.MadeGuestActions);
        int val = (int)PrefsManager.GetObj(PrefsTypes.GuestTimeCheckpoint);
        // A checkpoint of 0 means none is set; once a set checkpoint has passed, the count
        // restarts at 0 and the checkpoint is cleared.
        if (val > 0)
            if (UnixTime.instance.GetNowTime() > val)
            {
                madeActions = 0;
                PrefsManager.SetObj(PrefsTypes.GuestTimeCheckpoint, 0);
            }
         
    }


    /// <summary>
    /// Для обновления сообщения на кнопке
    /// </summary>
    private void UpdateButtonView()
    {
        // With no tiers loaded, as outside a friend world, no update is sent.
        if (orderAndSid.Count == 0)
            return;

        int stickersid = 0;
        int nearestCount = GetNearestCount();
        int count = nearestCount;
        // Example: with tiers 3, 6 and 10 and 7 actions made, the text is 7/10; with 12 made,
        // after all tiers, it is 10/10.
        string message = Mathf.Min(madeActions, nearestCount) + "/" + count;

        // GetNearestCount runs again here and returns the same value as nearestCount.
        var win = dataModel.GetGBbySid(needActsAndSid[GetNearestCount()]).Outs;

        // The sprite sid is the first key of the tier's Outs in enumeration order, or 0 if Outs is
        // empty.
        foreach (var key in win.Keys)
        {
            stickersid = key;
            break;
        }

        ButtonUpdateParametr paraams = new ButtonUpdateParametr { sidForSprite = stickersid, messageText = message };
        OnButtonUpdate(paraams);
    }

    /// <summary>
    /// Для отправки функции на подпись
    /// </summary>
    private void OnButtonUpdate(ButtonUpdateParametr param)
    {
        // Copying the event to a local guards against it changing between the check and the call.
        var handleEvent = OnButtonViewUpdate;
        if (handleEvent != null)
            OnButtonViewUpdate(param);
    }

    /// <summary>
    /// Метод для определения ближайшего но не выполненного действия
    /// </summary>
    private int GetNearestCount()
    {
        // Returns the first action count not yet reached and stores each reached count in
        // _lastActionsCount along the way. Example: tiers 3, 6 and 10 with 7 made store 6 and
        // return 10; with 2 made, nothing new is stored and 3 is returned.
        foreach (var item in orderAndSid)
        {
            int sid = item.Value;

            int count = dataModel.GetGBbySid(sid).ActionsCount;


            if (madeActions < count)
            {
                return count;
            }
            else
            {
                _lastActionsCount = count;
            }
        }
        // When every tier is reached, this is the last tier's count; with no tiers, it is whatever
        // value was stored before.
        return _lastActionsCount;
    }

    private void AddRewardToStock()
    {
        // Relies on UpdateButtonView having just run GetNearestCount, so the equality holds only
        // on the click that reaches a threshold. Example: going from 5 to 6 with tiers 3, 6 and 10
        // pays the 6 tier; going to 7 pays nothing.
        if (madeActions == _lastActionsCount)
        {
            Stock.instance.AddAll(GetSidCountDictionary());
            OpenRewardWindow();
            // Equal only at the largest threshold; the checkpoint then lets GetDataFromJson reset
            // the count once tomorrow's time has passed.
            if (madeActions == maxActions)
                PrefsManager.SetObj(PrefsTypes.GuestTimeCheckpoint, UnixTime.instance.GetTommorowTime());
        }
    }

    private void OpenRewardWindow()
    {
        var args = new Hashtable
            {
                { "madeAct", madeActions },
                { "rewardSidCount", GetSidCountDictionary() }
            };
        WindowManager.instance.AddWindowToQueue(WindowUtility.getGuestRewardWindow, WindowPriority.Normal, args);
        rewardWindowIsOpen = true;
    }

    private Dictionary<int, int> GetSidCountDictionary()
    {
        // Indexing throws unless _lastActionsCount is some tier's action count, so this needs a
        // threshold to have been reached.
        int getSid = needActsAndSid[_lastActionsCount];
        // The result is a new dictionary, so changes made to it by callers leave the model's Outs
        // untouched.
        var rewardSidCount = new Dictionary<int, int>();

        foreach (var key in dataModel.GetGBbySid(getSid).Outs.Keys)
        {
            rewardSidCount.Add(key, dataModel.GetGBbySid(getSid).Outs[key]);
        }
        return rewardSidCount;
    }

    private void MadeGuestClick()
    {
        madeActions++;
        // The view update must come first, because it refreshes _lastActionsCount for the reward
        // check.
        UpdateButtonView();
        AddRewardToStock();
    }

    private void SaveGuestManagerPrefs()
    {
        PrefsManager.SetObj(PrefsTypes.MadeGuestActions, madeActions);
    }

    /// <summary>
    /// Отписка + локальное сохранение
    /// </summary>
    void OnDisable()
    {
        Stock.OnGuestAction -= MadeGuestClick;
        // Counts are saved only in a friend world, matching LoadRewardData, which loads them only
        // there.
        if (!WorldManager.instance.IsFriendWorld)
            return;

        SaveGuestManagerPrefs();
    }
}
