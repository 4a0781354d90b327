/*
 * Turns a building's production status into one of three kinds of progress bar data: empty, take
 * or work. Localized texts are looked up once when the parser is built, and the constructor also
 * reads the current world's shop items. ParseToProgressBarData reads the building's busy flag,
 * unit state and remaining work time, and picks the kind from them.
 */
using UnityEngine;

public class ProgressBarDataParser
{
    private readonly SpriteManager _spriteManager;
    private readonly GameDataModel.StorageDataModel _storageData;
    private readonly GameDataModel.CraftingDataModels _craftingDataModel;
    private readonly GameDataModel.MaterialsDataModel _materialsData;
    private readonly Stock _stock;
    private readonly UnitsManager _unitsManager;
    private readonly GameDataModel.ShopDataModel _shopData;
    private readonly ShopItemsUnlockerService _unlockerService;
    private readonly DictInt_DictIntInt _currentWorldShopitems;

    private readonly string emptyStatusLoc = Lang.localeDictionary["flash:1494577752582"];
    private readonly string takeCraftLoc = Lang.localeDictionary["flash:1504608220575"];
    private readonly string takeLoc = Lang.localeDictionary["flash:1509699157274"];
    private readonly string producedLoc = Lang.localeDictionary["flash:1494577244433"] + " ";

    public ProgressBarDataParser()
    {
        _spriteManager = SpriteManager.instance;
        _craftingDataModel = GameData.GetModel<GameDataModel.CraftingDataModels>();
        _materialsData = GameData.GetModel<GameDataModel.MaterialsDataModel>();
        _storageData = GameData.GetModel<GameDataModel.StorageDataModel>();
        _stock = Stock.instance;
        _unitsManager = UnitsManager.instance;
        _unlockerService = ShopItemsUnlockerService.Instance;

        string currentWorldName = WorldManager.instance.currentWorldName;
        var landsData = GameData.GetModel<GameDataModel.LandsDataModel>();
        // int.Parse throws FormatException if the current world name is not numeric.
        this._currentWorldShopitems = landsData.GetLand((int.Parse(currentWorldName))).Shop;
    }

    public ProgressBarData ParseToProgressBarData(Building building)
    {
        // No building means nothing is produced, so empty data is returned at once.
        if (building == null)
        {
            return new ProgressBarEmptyData() { NothingProductionText = this.emptyStatusLoc };
        }
        ProgressBarData result = null;

        GameDataModel.CraftingData currentCraftingData = null;
        Sprite mainSprite = null;

        int fullCraftTime = 0;

        int craftSid;

        string extraInfo = building.ExtraInfo;
        Unit.UnitState unitState = building.unitState;
        int workTime = building.GetWorkTime();

        // Only a busy building has its ExtraInfo parsed as a crafting id. Otherwise fullCraftTime
        // stays 0 and no sprite is set.
        if (building.IsBusy == true)
        {
            craftSid = int.Parse(extraInfo);
            currentCraftingData = GameData.GetModel<GameDataModel.CraftingDataModels>().GetCrafting(craftSid);
            mainSprite = _spriteManager.GetSprite(currentCraftingData.Out);

            fullCraftTime = currentCraftingData.Time;
        }

        bool isInProductionState = unitState == Unit.UnitState.Product && building.IsBusy == true;
        bool isReadyToCollectState = unitState == Unit.UnitState.NeedCollect;

        bool isWorkTimeNull = workTime <= 0;
        bool isReadyToCollect = isWorkTimeNull && isReadyToCollectState;
        bool isCraftTimeNull = fullCraftTime <= 0;

        // Empty data is chosen when the building is neither producing while busy nor waiting to be
        // collected.
        if (isInProductionState == false && isReadyToCollectState == false)
        {
            result = new ProgressBarEmptyData()
            {
                NothingProductionText = this.emptyStatusLoc,
            };
        }
        else if (isReadyToCollectState == true && isReadyToCollect == true || isWorkTimeNull == true && isCraftTimeNull == false)
        {
            // Take data is chosen when the building waits for collection with no work time left,
            // or when the work time has run out and the recipe has a positive craft time.
            result = new ProgressBarTakeData()
            {
                TakeString = this.takeCraftLoc,
                TakeButtonString = this.takeLoc,
                Sid = currentCraftingData.Out,
                TargetBuilding = building,
                MainSprite = mainSprite
            };
        }
        else if (isReadyToCollect != true)
        {
            // This branch is reached only when isReadyToCollect is false, because otherwise the
            // previous branch would have matched. As a result, every non-empty path ends in take
            // or work data.
            workTime = building.GetWorkTime();
            int speedPriceCount;

            if (WorldManager.instance.IsTutorial)
            {
                // During the tutorial a boost costs nothing.
                speedPriceCount = 0;
            }
            else
            {
                currentCraftingData = this._craftingDataModel
                    .GetCrafting(int.Parse(extraInfo));

                float tempVarForPriceCalculation = 0;
                if (currentCraftingData.Time > 0)
                {
                    // The price shrinks with the share of craft time still remaining and is
                    // rounded up. For example, Price[3] of 10 with 30 of 120 time units left gives
                    // 2.5, which becomes 3.
                    tempVarForPriceCalculation =
                        (float)currentCraftingData.Price[3] * (float)workTime / (float)fullCraftTime;
                }
                speedPriceCount = Mathf.CeilToInt(tempVarForPriceCalculation);
            }

            result = new ProgressBarWorkData()
            {
                Sid = currentCraftingData.Out,

                MainSprite = mainSprite,

                TargetBuilding = building,

                SpeedPriceCount = speedPriceCount,

                FullCraftTime = fullCraftTime,

                CreationText = this.producedLoc + Lang.GetTitle(currentCraftingData.Out),
            };
        }
        return result;
    }
}
