/*
 * Views a monthly reward calendar and forwards user input as events. Start wires each child day
 * item's buy and get-today events, plus three buttons, to handlers that play a sound and raise
 * OnItemBuy, OnItemGetToday, OnRewardGet, NextClicked or PrewClicked, but only when something is
 * subscribed. A controller fills the view through SetCalendarMonth, SetDaysCount, SetReward and
 * SetRewardLocked. SetCalendarMonth resets every day to None, then gives each day its reward and a
 * state. The state depends on whether the viewed month is before, equal to or after the current
 * month, and a December/January block corrects the year wrap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CalendarWindowView : Window
{
    public Transform[] itemTransform;
    public Transform rewardTransform;

    /// <summary>
    /// Day items. Index i stands for day i+1, which is the key used in the rewards dictionary.
    /// </summary>
    [SerializeField]
    List<CalendarItem> _children;

    [SerializeField]
    int _activeChildrenCount;

    [SerializeField]
    UILabel _monthName;

    [SerializeField]
    UILabel _descriptionText;

    [SerializeField]
    UI2DSprite _rewardItemIcon;

    [SerializeField]
    UILabel _rewardItemName;

    [SerializeField]
    GameObject _tick;

    [SerializeField]
    UILabel _daysCount;

    [SerializeField]
    UILabel _daysText;

    [SerializeField]
    UIButton _buttonCollectReward;

    [SerializeField]
    UIButton _buttonNextMonth;

    [SerializeField]
    UIButton _buttonPrevMonth;

    public event Action<int> OnItemGetToday;
    public event Action<int> OnItemBuy;
    public event Action OnRewardGet;
    public event Action PrewClicked;
    public event Action NextClicked;

    /// <summary>
    /// This runs once, so _children must already be populated; items added later would not forward
    /// their events.
    /// </summary>
    void Start()
    {
        foreach (var calendarItem in _children)
        {
            calendarItem.OnBuy += BuyItem;
            calendarItem.OnGetToday += GetTodayItem;
        }

        _buttonCollectReward.onClick.Add(new EventDelegate(GetReward));
        _buttonNextMonth.onClick.Add(new EventDelegate(OnNextMonthClicked));
        _buttonPrevMonth.onClick.Add(new EventDelegate(OnPreviousMonthClicked));

        SetLocales();
    }

    private void SetLocales()
    {
        _daysText.text = Lang.localeDictionary["flash:1480443084683"];
        _descriptionText.text = Lang.localeDictionary["flash:1480443347475"];
        _buttonCollectReward.GetComponentInChildren<UILabel>().text = Lang.localeDictionary["flash:1480443546989"];
    }

    /// <summary>
    /// rewards maps a 1-based day number to a dictionary whose first key is taken as the reward sid
    /// and whose value is the count. Days missing from rewards are skipped and keep the None state
    /// set by SetDefaultStateForDays. alreadyAquired is matched against each item's ItemId, not its
    /// day number.
    /// </summary>
    public void SetCalendarMonth(string title, List<int> alreadyAquired, int todayId, int dayCount, int viewMonth, DictInt_DictIntInt rewards)
    {
        _monthName.text = title;
        SetDefaultStateForDays();

        // Only Month is compared below, never the year, which is why the wrap region at the end is
        // needed.
        var date = UnixTime.instance.DateTimeFromUnixTime();
        int sidReward   = 0;
        int valueReward = 0;

        // An earlier month shows Bought or Past days. Only the next-month arrow stays visible.
        if (viewMonth < date.Month)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if(rewards.Keys.Contains(i+1))
                {
                    sidReward   = rewards[i + 1].Keys.First();
                    valueReward = rewards[i + 1][sidReward];
                }
                else
                    continue;

                _children[i].DayRewardSid = sidReward;
                _children[i].DayRewardCount = valueReward;

                if (alreadyAquired.Contains(_children[i].ItemId))
                    _children[i].State = CalendarItem.CallendarDayState.Bought;
                else
                    _children[i].State = CalendarItem.CallendarDayState.Past;
            }

            NGUITools.SetActive(_buttonPrevMonth.gameObject, false);
            NGUITools.SetActive(_buttonNextMonth.gameObject, true);
        }
        else if (viewMonth == date.Month)
        {
            // Bought wins over the date comparison. For example, with todayId 5, day 5 is Current,
            // days 1–4 are Past and days from 6 on are Future, unless a day's ItemId is in
            // alreadyAquired.
            for (int i = 0; i < _children.Count; i++)
            {
                if (rewards.Keys.Contains(i + 1))
                {
                    sidReward = rewards[i + 1].Keys.First();
                    valueReward = rewards[i + 1][sidReward];
                }
                else
                    continue;

                _children[i].DayRewardSid = sidReward;
                _children[i].DayRewardCount = valueReward;

                if (alreadyAquired.Contains(_children[i].ItemId))
                    _children[i].State = CalendarItem.CallendarDayState.Bought;
                else if (i + 1 == todayId)
                    _children[i].State = CalendarItem.CallendarDayState.Current;
                else if (i + 1 < todayId)
                    _children[i].State = CalendarItem.CallendarDayState.Past;
                else
                    _children[i].State = CalendarItem.CallendarDayState.Future;
            }

            NGUITools.SetActive(_buttonNextMonth.gameObject, true);
            NGUITools.SetActive(_buttonPrevMonth.gameObject, true);
        }
        else
        {
            // A later month marks every rewarded day Future without checking alreadyAquired. Only
            // the previous-month arrow stays visible.
            for (int i = 0; i < _children.Count; i++)
            {
                if (rewards.Keys.Contains(i + 1))
                {
                    sidReward = rewards[i + 1].Keys.First();
                    valueReward = rewards[i + 1][sidReward];
                }
                else
                    continue;

                _children[i].DayRewardSid = sidReward;
                _children[i].DayRewardCount = valueReward;
                _children[i].State = CalendarItem.CallendarDayState.Future;
            }

            NGUITools.SetActive(_buttonPrevMonth.gameObject, true);
            NGUITools.SetActive(_buttonNextMonth.gameObject, false);
        }

        #region переход между декабрем и январем
        // This overwrites the result of the branches above. With the current month 12 and
        // viewMonth 1, the first branch ran because 1 < 12 and set Past/Bought; here those days
        // become Future and the arrows flip. With the current month 1 and viewMonth 12, the else
        // branch set Future; the second block below turns those days back into Past or Bought.
        if (date.Month == 12 && viewMonth == 1)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if (rewards.Keys.Contains(i + 1))
                {
                    sidReward = rewards[i + 1].Keys.First();
                    valueReward = rewards[i + 1][sidReward];
                }
                else
                    continue;

                _children[i].DayRewardSid = sidReward;
                _children[i].DayRewardCount = valueReward;
                _children[i].State = CalendarItem.CallendarDayState.Future;
            }

            NGUITools.SetActive(_buttonNextMonth.gameObject, false);
            NGUITools.SetActive(_buttonPrevMonth.gameObject, true);
        }
        else if (date.Month == 1 && viewMonth == 12)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                if (rewards.Keys.Contains(i + 1))
                {
                    sidReward = rewards[i + 1].Keys.First();
                    valueReward = rewards[i + 1][sidReward];
                }
                else
                    continue;

                _children[i].DayRewardSid = sidReward;
                _children[i].DayRewardCount = valueReward;

                if (alreadyAquired.Contains(_children[i].ItemId))
                    _children[i].State = CalendarItem.CallendarDayState.Bought;
                else
                    _children[i].State = CalendarItem.CallendarDayState.Past;
            }

            NGUITools.SetActive(_buttonNextMonth.gameObject, true);
            NGUITools.SetActive(_buttonPrevMonth.gameObject, false);
        }

        #endregion
    }

    /// <summary>
    /// Without this reset, a day with no reward entry would keep the state from the month shown
    /// before.
    /// </summary>
    void SetDefaultStateForDays()
    {
        for (int i = 0; i < _children.Count; i++)
            _children[i].State = CalendarItem.CallendarDayState.None;
    }

    public void SetDaysCount(int daysOpened, int daysInMonth)
    {
        // For example, 3 and 31 give "3/31".
        _daysCount.text = daysOpened.ToString() + "/" + daysInMonth.ToString();
    }

    public void SetReward(Sprite rewardIcon, string rewardName, int rewardId)
    {
        _rewardItemIcon.sprite2D = rewardIcon;
        // The icon is fitted to a 90 by 90 box. The click tip is bound to this window with the
        // reward id.
        SpriteManager.MakeSpritePerfect(_rewardItemIcon, 90, 90);
        _rewardItemIcon.GetComponent<ClickTipOnCollider>().Initialization(gameObject, rewardId, true);
        _rewardItemName.text = rewardName;
    }

    /// <summary>
    /// The collect button shows only when the reward is unlocked; the tick shows only when tickOn
    /// is true.
    /// </summary>
    public void SetRewardLocked(bool isLocked, bool tickOn = false)
    {
        NGUITools.SetActive(_buttonCollectReward.gameObject, !isLocked);

        if (tickOn)
            NGUITools.SetActive(_tick, true);
        else
            NGUITools.SetActive(_tick, false);
    }

    public void SetPuzzleImage()
    {
    }

    void OnNextMonthClicked()
    {
        if (NextClicked != null)
        {
            SoundManager.Instance.PlaySingle("ArrowClick");
            NextClicked();
        }
    }

    void OnPreviousMonthClicked()
    {
        if (PrewClicked != null)
        {
            SoundManager.Instance.PlaySingle("ArrowClick");
            PrewClicked();
        }
    }

    public void BuyItem(int itemId)
    {
        if (OnItemBuy != null)
        {
            SoundManager.Instance.PlaySingle("Click");
            OnItemBuy(itemId);
        }
    }

    public void GetTodayItem(int itemId)
    {
        if (OnItemGetToday != null)
        {
            SoundManager.Instance.PlaySingle("Click");
            OnItemGetToday(itemId);
        }
    }

    /// <summary>
    /// The tick and the hidden button are applied even with no subscriber, so the reward looks
    /// collected locally either way.
    /// </summary>
    void GetReward()
    {
        if (OnRewardGet != null)
        {
            SoundManager.Instance.PlaySingle("Click");
            OnRewardGet();
        }

        NGUITools.SetActive(_tick, true);
        NGUITools.SetActive(_buttonCollectReward.gameObject, false);
    }

    /// <summary>
    /// contentParams is not used; only id is passed on. iTween.ScaleFrom grows the window from zero
    /// to its current scale over 0.5 seconds.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);

        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    /// <summary>
    /// If the window closes mid-animation its scale is below 1. Restoring it keeps the next
    /// ScaleFrom from ending at a partial size.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);

        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
    }
}
