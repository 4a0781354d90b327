/*
 * Holds one action slot's state: id, capacity, unlock level and price table (serialized), plus
 * fill, open flag, state and current action id kept at runtime. Most setters raise
 * OnActionVOChange so a listener can refresh. WorkTimeTotal and MiningStartTime are set without
 * notifying anyone, and WorkTimeLeft is recomputed from them on each read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSlotVO
{
    public delegate void actionChangeDelegate();

    public const int DEFAULT_PRICE = 0;

    [SerializeField] private int _id;
    [SerializeField] private int _capacity;
    [SerializeField] private int _openLevel;
    [SerializeField] private DictInt_Int _openPrice;

    private int _currentFill;
    private bool _isOpen;

    /// <summary>
    /// This is a plain delegate field, not an event, so callers can assign it with = and replace
    /// any earlier listener. CallChangeEvent skips the call while it is null.
    /// </summary>
    public actionChangeDelegate OnActionVOChange;

    private int _miningStartTime =-1;
    private int _workTimeTotal = -1;
    
    private int _state = -1;

    private int _currentActionID = 3;

    public void CallChangeEvent()
    {
        if(OnActionVOChange!=null)
        OnActionVOChange();
    }

    public int WorkTimeTotal
    {
        get => _workTimeTotal;
        set => _workTimeTotal = value;
    }

    /// <summary>
    /// Remaining seconds are counted from the shared clock: start 1000, total 300 and now 1100 give
    /// 200. The value turns negative once the period is over. While both fields keep their -1
    /// defaults, the result is -2 minus now.
    /// </summary>
    public int WorkTimeLeft {
        get
        {
           return _miningStartTime+_workTimeTotal-UnixTime.instance.GetNowTime();
        }
    }

    public int MiningStartTime 
    {
        get => _miningStartTime;
        set => _miningStartTime=value;
    }
    
    public bool IsOpen
    {
        get => _isOpen;
        set {
            _isOpen = value;
            CallChangeEvent();
        }
    }

    public int CurrentFill
    {
        get => _currentFill;
        // Every assignment raises the change callback, even when the value is unchanged. The same
        // holds for the other notifying setters below.
        set
        {
            _currentFill = value;
            CallChangeEvent();
        }
    }

    public int CurrentActionID
    {
        get => _currentActionID;
        set
        {
            _currentActionID = value;
            CallChangeEvent();
        }
    }

    public int State
    {
        get => _state;
        set
        {
            _state = value;
            CallChangeEvent();
        }
    }


    public int Id{
        get => _id;
        set
        {
          _id = value;
          CallChangeEvent();
        }
    }

    public int Capacity
    {
        get => _capacity;
        set 
        {
            _capacity =value;
            CallChangeEvent();
        }
    }

    public int OpenLevel 
    {
        get => _openLevel;
        set {
            _openLevel = value;
            CallChangeEvent();
        }
    }

    public DictInt_Int OpenPrice { 
        get => _openPrice;
        set{
            _openPrice = value;
            CallChangeEvent();
        }
    }

    /// <summary>
    /// Builds a fresh one-entry map from the current action id to the current fill, e.g. {3: 7} for
    /// action 3 filled with 7.
    /// </summary>
    public Dictionary<int, int> GetMined(){
        return new Dictionary<int,int>(){{CurrentActionID,CurrentFill}};
    }

    /// <summary>
    /// Reads the price stored under key 3 of OpenPrice and falls back to DEFAULT_PRICE (0) when
    /// that key is absent.
    /// </summary>
    public int GemPrice
    {
        get
        {
            if (OpenPrice.ContainsKey(3))
            {
                return OpenPrice[3];
            }

            return DEFAULT_PRICE;
        }
    }
}
