/*
 * Queued slot view: shows the material's name and icon with a zero count. Cancel reports the
 * slot's id and hut order through the observer's SlotCancelled relay once SubscribeEvents has
 * connected the view.
 */
using System;
using GameDataModel;
using UnityEngine;

public class BearWindowInQueueSlotItem : BearWindowSlotItem
{
    [SerializeField]
    private UILabel materialName;
    
    [SerializeField]
    private UI2DSprite materialIco;
    
    [SerializeField] 
    private UILabel countLabel;

    #region Public

    public event Action<int, int> SlotCancelled; 

    public override void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        base.Initialize(materialsPanelInfo, slotData, orderInHut);

        var materialNameId = GameData.GetModel<StorageDataModel>().GetTitle(slotData.MaterialSid);
        materialName.text = Lang.localeDictionary[materialNameId];
        materialIco.sprite2D = SpriteManager.instance.GetSprite(_slotData.MaterialSid);
        // Nothing has been mined yet, so a slot of 8 shows 0/8.
        countLabel.text = $"0/{slotData.MaterialCount}";
    }

    public override void SubscribeEvents()
    {
        _bearWindowObserver.SubscribeInQueueSlot(this);
    }

    public override void UnsubscribeEvents()
    {
        _bearWindowObserver.UnsubscribeInQueueSlot(this);
    }
    #endregion

    public void Cancel()
    {
        // Does nothing until the observer has subscribed.
        SlotCancelled?.Invoke(_slotData.Id, _orderInHut);
    }
}
