/*
 * Locked slot view: shows an open label and the gem unlock price. UnlockSlot reports the slot's id
 * and hut order through the observer's SlotUnlocked relay.
 */
using System;

using UnityEngine;

public class BearWindowLockedSlotItem : BearWindowSlotItem
{
    [SerializeField]
    private UILabel openLabel;
    
    [SerializeField]
    private UILabel gemCount;

    #region Public

    public event Action<int, int> SlotUnlocked;
    
    public override void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        base.Initialize(materialsPanelInfo, slotData, orderInHut);

        openLabel.text = Lang.localeDictionary["flash:1382952379890"];
        gemCount.text = slotData.UnlockPrice.ToString();
    }
    
    public void UnlockSlot()
    {
        // Reaches the observer only after SubscribeEvents; before that the ?. call does nothing.
        SlotUnlocked?.Invoke(_slotData.Id, _orderInHut);
    }

    public override void SubscribeEvents()
    {
        _bearWindowObserver.SubscribeLockedSlot(this);
    }

    public override void UnsubscribeEvents()
    {
        _bearWindowObserver.UnsubscribeLockedSlot(this);
    }
    
    #endregion
}
