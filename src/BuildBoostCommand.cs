/*
 * Finishes a building's current production at once, paid either from stock or through an ad. A
 * paid boost needs at least SpeedPriceCount of material 3. With less, the purchase window for that
 * material opens and NeedGems is returned; otherwise the work is finished and collected.
 */
using System;
using UnityEngine;

public class BuildBoostCommand
{
    public Result Execute(ProgressBarWorkData progressBarWorkData, bool isAds)
    {
        var win = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
        if (win == null)
        {
            throw new NullReferenceException("No ProductionWindowController!");
        }

        // The ad path skips both this price check and the quest report below.
        if (!isAds && Stock.instance.GetMaterialCount(3) < progressBarWorkData.SpeedPriceCount)
        {
            var purchaseWindowHelper = WindowManager.instance.helper;
            purchaseWindowHelper.OpenPurchaseWindow(3, WindowPriority.Normal, null);

            return Result.NeedGems;
        }

        Building usingBuilding = progressBarWorkData.TargetBuilding;

        if (!isAds)
        {
            QuestManager.instance.CheckAction("building", "boost", usingBuilding.sid, 1, 0.5f);
        }

        // The work is finished before Collect is called, so the collect step runs on completed
        // work.
        usingBuilding.FinishWork();
        usingBuilding.Collect(false);

        return Result.Success;
    }

    public enum Result
    {
        Success,
        NeedGems,
    }
}
