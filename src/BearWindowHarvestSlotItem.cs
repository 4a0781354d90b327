/*
 * Harvest slot view: shows the finished material's name and icon with a full count. Collect plays
 * a flying reward animation and reports the slot's id and hut order through the observer's
 * SlotCollected relay. Collect only does anything after SubscribeEvents has connected the view to
 * the observer.
 */
using System;
using GameDataModel;
using UnityEngine;

public class BearWindowHarvestSlotItem : BearWindowSlotItem
{
    [SerializeField]
    private UILabel materialName;
    
    [SerializeField]
    private UI2DSprite materialIco;
    
    [SerializeField]
    private UILabel collectLabel;
    
    [SerializeField]
    private UILabel countLabel;

    #region Public

    public event Action<int, int> SlotCollected;
    
    public override void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        base.Initialize(materialsPanelInfo, slotData, orderInHut);

        var materialNameId = GameData.GetModel<StorageDataModel>().GetTitle(slotData.MaterialSid);
        materialName.text = Lang.localeDictionary[materialNameId];
        materialIco.sprite2D = SpriteManager.instance.GetSprite(_slotData.MaterialSid);
        collectLabel.text = Lang.localeDictionary["flash:1509699157274"];
        // Both sides of the count show MaterialCount, so a batch of 5 reads 5/5.
        countLabel.text = $"{slotData.MaterialCount}/{slotData.MaterialCount}";
    }

    private void MakeFly(int rewardId, Transform parentTrans)
    {
        // With addCount at 1, the loop spawns exactly one flying item.
        var addCount = 1;
        var scale = new Vector3(1.6f, 1.6f, 1.6f);
        
        OverDepthItems.instance.SetActive(true);
        for (var i = 0; i < addCount; ++i)
        {
            var buyedItem = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
            buyedItem.transform.position = parentTrans.position;
            buyedItem.transform.localScale = scale;
            
            // Random.Range with ints excludes the upper bound 2, so it gives -1, 0 or 1. A 0
            // becomes 1, so boom receives -1 or 1, and 1 is twice as likely.
            var rnd = UnityEngine.Random.Range(-1, 2);
            if (rnd == 0)
                rnd = 1;

            buyedItem.GetComponent<CollectedItem>().sid = rewardId;
            buyedItem.GetComponent<CollectedItem>().achievement = true;

            NGUITools.SetActive(buyedItem.GetComponent<CollectedItem>().shine, true);
            var buyedItemCollectedItem = buyedItem.GetComponent<CollectedItem>();
            buyedItemCollectedItem.StartCoroutine(
                buyedItemCollectedItem.boom(true, Vector3.zero, 2.5f, rnd));
            OverDepthItems.instance.LastObjectSpawned(buyedItem);
        }
    }

    public override void SubscribeEvents()
    {
        _bearWindowObserver.SubscribeHarvestSlot(this);
    }

    public override void UnsubscribeEvents()
    {
        _bearWindowObserver.UnsubscribeHarvestSlot(this);
    }
    #endregion

    public void Collect()
    {
        // Without a subscriber the whole collect is skipped, animation included.
        if (SlotCollected != null)
        { 
            // The flying item starts from the collect label's position.
            MakeFly(_slotData.MaterialSid, collectLabel.transform);
            SlotCollected(_slotData.Id, _orderInHut);
        }
    }
}
