/*
 * Base of the slot views. Initialize stores the panel info, slot data and hut order that
 * subclasses read, so overrides call it first. SlotType and SlotId read _slotData, which stays
 * null until Initialize runs.
 */
using UnityEngine;

public abstract class BearWindowSlotItem : MonoBehaviour
{
    [SerializeField]
    protected BearWindowObserver _bearWindowObserver;

    [SerializeField]
    protected BearMaterialsPanelInfo _materialsPanelInfo;
    
    protected Bears.BearMiningSlot _slotData;
    
    protected int _orderInHut;

    #region Public

    public Bears.BearMiningSlotType SlotType
    {
        get
        {
            return _slotData.SlotType;
        }
    }
    
    public int SlotId
    {
        get { return _slotData.Id; }
    }

    public virtual void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        _materialsPanelInfo = materialsPanelInfo;
        _slotData = slotData;
        _orderInHut = orderInHut;
    }

    public abstract void SubscribeEvents();

    public abstract void UnsubscribeEvents();
    #endregion
}
