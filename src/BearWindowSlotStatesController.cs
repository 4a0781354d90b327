/*
 * Hosts the five slot views of one mining slot and shows only the one that matches the slot's
 * type. Initialize hides all five, picks the view for slotData.SlotType, then activates and
 * initializes it. UpdateItem re-runs that initialization with the stored data. OnEnable subscribes
 * all five views to the observer, active or not, along with the highlight broadcasts, and
 * OnDisable removes the same set, so subscriptions stay paired with enable and disable.
 */
using UnityEngine;

public class BearWindowSlotStatesController : MonoBehaviour
{
    [SerializeField]
    private BearWindowObserver _windowObserver;

    [SerializeField]
    private BearWindowSlotItem product;
    
    [SerializeField]
    private BearWindowSlotItem locked;
    
    [SerializeField]
    private BearWindowSlotItem inQueue;
    
    [SerializeField]
    private BearWindowSlotItem harvest;
    
    [SerializeField]
    private BearWindowSlotItem free;

    [SerializeField] 
    private GameObject slotGlow;

    private BearMaterialsPanelInfo _materialsPanelInfo;

    private BearWindowSlotItem _currentSlot;
    
    private int _orderInHut;

    private Bears.BearMiningSlot _slotData;

    #region Public

    public Bears.BearMiningSlotType SlotType
    {
        get { return _currentSlot.SlotType; }
    }

    #region Unity
    
    private void OnEnable()
    {
        // Starts with no glow; a highlight only comes from a later HighlightSlot broadcast.
        IsGlowEnable = false;
        
        _windowObserver.HighlightSlot += OnSlotHighlight;
        _windowObserver.TurnOffSlotHighlight += OnTurnOffSlotHighlight;
        
        product.SubscribeEvents();
        locked.SubscribeEvents();
        inQueue.SubscribeEvents();
        harvest.SubscribeEvents();
        free.SubscribeEvents();
    }
    
    private void OnDisable()
    {
        IsGlowEnable = false;

        _windowObserver.HighlightSlot -= OnSlotHighlight;
        _windowObserver.TurnOffSlotHighlight -= OnTurnOffSlotHighlight;
        
        product.UnsubscribeEvents();
        locked.UnsubscribeEvents();
        inQueue.UnsubscribeEvents();
        harvest.UnsubscribeEvents();
        free.UnsubscribeEvents();
    }
    
    private bool IsGlowEnable
    {
        set { NGUITools.SetActive(slotGlow, value); }
    }

    private void OnSlotHighlight(int orderInHut, int slotId)
    {
        // Every controller hears each broadcast, so only the one whose hut order and slot id match
        // lights up. SlotId reads the current view, so Initialize must have run before any
        // highlight arrives.
        if (_orderInHut == orderInHut && SlotId == slotId)
        {
            IsGlowEnable = true;
        }
    }
    
    private void OnTurnOffSlotHighlight(int orderInHut, int slotId)
    {
        if (_orderInHut == orderInHut && SlotId == slotId)
        {
            IsGlowEnable = false;
        }
    }

    #endregion

    public int SlotId
    {
        get { return _currentSlot.SlotId;; }
    }

    public void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        // Hiding everything first leaves only the matching view active when the type changes, e.g.
        // a free slot that becomes queued.
        DisableAllSlots();

        _materialsPanelInfo = materialsPanelInfo;
        _slotData = slotData;
        _orderInHut = orderInHut;
        
        _currentSlot = GetCurrentSlotType(slotData);
        _currentSlot.Initialize(materialsPanelInfo, slotData, orderInHut);
        
        
    }

    public void UpdateItem()
    {
        // Rebuilds the same view from the stored data, e.g. so a product view recomputes its count
        // and timer from the current time; the slot type is not checked again.
        _currentSlot.Initialize(_materialsPanelInfo, _slotData, _orderInHut);
    }
    
    #endregion
    
    #region Private

    private BearWindowSlotItem GetCurrentSlotType(Bears.BearMiningSlot slotData)
    {
        BearWindowSlotItem item = null;
        
        switch (slotData.SlotType)
        {
            case Bears.BearMiningSlotType.Free:
                item = free;
                break;
            
            case Bears.BearMiningSlotType.Harvest:
                item = harvest;
                break;
            
            case Bears.BearMiningSlotType.InQueue:
                item = inQueue;
                break;
            
            case Bears.BearMiningSlotType.Product:
                item = product;
                break;
            
            case Bears.BearMiningSlotType.Locked:
                item = locked;
                break;
        }
        // A SlotType outside these five leaves item null, and reading item.gameObject then throws.
        NGUITools.SetActive(item.gameObject, true);
        return item;
    }

    private void DisableAllSlots()
    {
        NGUITools.SetActive(product.gameObject, false);
        NGUITools.SetActive(locked.gameObject, false);
        NGUITools.SetActive(inQueue.gameObject, false);
        NGUITools.SetActive(harvest.gameObject, false);
        NGUITools.SetActive(free.gameObject, false);
    }
    
    #endregion
}
