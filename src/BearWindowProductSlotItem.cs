/*
 * In-progress slot view: shows the material, a countdown to FinishTime and a progress bar whose
 * count is estimated from the current time. It raises no events, so its subscribe methods are
 * empty.
 */
using GameDataModel;
using UnityEngine;

public class BearWindowProductSlotItem : BearWindowSlotItem
{
    [SerializeField]
    private UILabel materialName;
    
    [SerializeField]
    private UI2DSprite materialIco;
    [SerializeField] 
    private UILabel progressBarValue;
    
    [SerializeField]
    private UISprite progressBar;
    
    [SerializeField]
    private UILabel timer;
    
    #region Public

    public override void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        base.Initialize(materialsPanelInfo, slotData, orderInHut);

        var materialNameId = GameData.GetModel<StorageDataModel>().GetTitle(slotData.MaterialSid);
        materialName.text = Lang.localeDictionary[materialNameId];
        materialIco.sprite2D = SpriteManager.instance.GetSprite(_slotData.MaterialSid);

        var currentCount = CalculateCurrentMaterialCount();
        
        // A negative remainder means the batch is finished, and the timer is then hidden.
        var seconds = slotData.FinishTime - UnixTime.instance.GetNowTime();
        timer.text = TimeConverter.timeToString(seconds);
        NGUITools.SetActive(timer.gameObject,seconds >= 0);

        progressBar.fillAmount = (float)currentCount / _slotData.MaterialCount;
        progressBarValue.text = $"{currentCount}/{_slotData.MaterialCount}";
    }

    public override void SubscribeEvents()
    {
    }

    public override void UnsubscribeEvents()
    {
    }
    #endregion
    
    private int CalculateCurrentMaterialCount()
    {
        var currentTime = UnixTime.instance.GetNowTime();
        var startTime = _slotData.FinishTime - (_slotData.MiningTimePerItem * _slotData.MaterialCount);

        // Scales the elapsed time to the batch size with integer division. For example, FinishTime
        // 1000, 10 per item and 5 items give a start of 950; at time 975, (25 * 5) / 50 = 2 items.
        // Past 1000, the result is capped at 5 below.
        var currectCount = (currentTime -startTime) * _slotData.MaterialCount / (_slotData.FinishTime - startTime);

        if (currectCount > _slotData.MaterialCount)
        {
            currectCount = _slotData.MaterialCount;
        }
        
        return currectCount;
    }
    
}
