/*
 * Describes one bear slot. The serialized part holds identity, premium flag, lifetime, unlock
 * level, price table and a list of ActionSlotVO entries, and purchase and capacity state are kept
 * at runtime. Capacity is derived from the action slots rather than stored. Whether the slot is
 * open combines the purchase flag with the current user level. Only IsBought and CurrentCapacity
 * raise OnBearVOChange.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BearSlotVO
{
    public const int DEFAULT_PRICE = 0;
    public const int CAPACITY_PER_SLOT_MULTIPLIER = 5;
    public const int SINGLE_FEED_PRICE = 1;
    public const int SINGLE_FEED_GAIN = 5;
    
    /// <summary>
    /// These are state codes matched against ActionSlotVO.State. Within this type only CLOSED is
    /// tested.
    /// </summary>
    public const int MINING = 0;
    public const int HARVEST = 1;
    public const int OPEN = 2;
    public const int CLOSED = 3;
    public const int SELECTED = 4;
     
    [SerializeField]private int _id;
    [SerializeField]private int _sid;
    [SerializeField]private bool _isPremium;
    [SerializeField]private int _lifetime;
    [SerializeField]private int _openLevel;
    [SerializeField]private int _maxCapacity;
    [SerializeField]private DictInt_Int _openPrice;
    [SerializeField]private List<ActionSlotVO> _actionSlotVos;

    bool _isBought;

    int _currentCapacity;

    int _workStartTime = -1;
    int _workTimeLeft = -1;

    public bearChangeDelegate OnBearVOChange;

    public void CallChangeEvent()
    {
        if(OnBearVOChange!=null)
            OnBearVOChange();
    }

    /// <summary>
    /// Counts five units per action slot that is not in the CLOSED state: three slots with one
    /// closed give 2 * 5 = 10.
    /// </summary>
    public int MaxCapacity {
        get {
            return _actionSlotVos.Count(item=>item.State!=CLOSED)*CAPACITY_PER_SLOT_MULTIPLIER;
        }
    }

    public int WorkStartTime
    {
        get => _workStartTime;
        set => _workStartTime = value;
    }

    public int WorkTimeLeft
    {
        get => _workTimeLeft;
        set => _workTimeLeft = value;
    }

    public bool IsBought
    {
        get => _isBought;
        set
        {
            _isBought = value;
            CallChangeEvent();
        }
    }
    
    /// <summary>
    /// The expression reduces to: bought, or non-premium with the user level at least OpenLevel. A
    /// premium slot opens only through purchase.
    /// </summary>
    public bool IsOpen
    {
        get => (IsPremium && IsBought) || IsBought || (!IsPremium && UserManager.instance.userLevel >= OpenLevel);
    }
    
    public int CurrentCapacity
    {
        get => _currentCapacity;
        set
        {
            _currentCapacity = value;
            CallChangeEvent();
        }
    }
    
    public int Id
    {
        get => _id;
        set => _id = value;
    }

    public int Sid
    {
        get => _sid;
        set => _sid = value;
    }

    public bool IsPremium
    {
        get => _isPremium;
        set => _isPremium = value;
    }

    public int Lifetime
    {
        get => _lifetime;
        set => _lifetime = value;
    }

    public int OpenLevel
    {
        get => _openLevel;
        set => _openLevel = value;
    }

    public DictInt_Int OpenPrice
    {
        get => _openPrice;
        set => _openPrice = value;
    }

    public List<ActionSlotVO> ActionSlotVos
    {
        get => _actionSlotVos;
        set => _actionSlotVos = value;
    }

    /// <summary>
    /// Uses the same lookup as ActionSlotVO: the price under key 3, else 0.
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

    public delegate void bearChangeDelegate();
}
