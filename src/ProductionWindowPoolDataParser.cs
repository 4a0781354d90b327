/*
 * Builds the sorted item list for a crafting building's production window. Each crafting id in the
 * building's Devel.Craft is resolved to its output item; missing or invisible ones are skipped. An
 * item is available when the player's level reaches its requirement or the shop unlocker has
 * unlocked it, and locked otherwise. Of the locked items, only those sharing the smallest level
 * gap are kept. The result is ordered by required level, then by crafting order. The constructor
 * caches singletons and the current world's shop data, so it needs those to exist and a numeric
 * world name.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class ProductionWindowPoolDataParser
{
    private readonly SpriteManager _spriteManager;
    private readonly StorageDataModel _storageData;
    private readonly CraftingDataModels _craftingData;
    private readonly MaterialsDataModel _materialsData;
    private readonly Stock _stock;
    private readonly UnitsManager _unitsManager;
    private readonly ShopDataModel _shopData;
    private readonly ShopItemsUnlockerService _unlockerService;
    private readonly DictInt_DictIntInt _currentWorldShopitems;
    /// <summary>
    /// Localized caption read once at construction and given to every locked item.
    /// </summary>
    private readonly string requiredLevel = Lang.localeDictionary["flash:1504267819004"];



    public ProductionWindowPoolDataParser()
    {
        _spriteManager = SpriteManager.instance;
        _craftingData = GameData.GetModel<CraftingDataModels>();
        _materialsData = GameData.GetModel<MaterialsDataModel>();
        _storageData = GameData.GetModel<StorageDataModel>();
        _stock = Stock.instance;
        _unitsManager = UnitsManager.instance;
        _unlockerService = ShopItemsUnlockerService.Instance;


        var w = WorldManager.instance.currentWorldName;
        // int.Parse throws if the current world name is not numeric.
        _currentWorldShopitems = GameData.GetModel<LandsDataModel>().GetLand(int.Parse(w)).Shop;

    }


    public List<ProductionWindowItemData> ParseToProductionWindowItemData(Building targetUnit)
    {
        int userLevel = UserManager.instance.userLevel;

        List<ProductionWindowItemData> listSorted = new List<ProductionWindowItemData>();
        List<ProductionWindowItemData> tmpList = new List<ProductionWindowItemData>();
        // Sentinel for the smallest level gap. With user level 4 and locked items requiring 6, 6
        // and 8, the gaps are 2, 2 and 4, so both level-6 items are kept and the level-8 item is
        // dropped.
        int maxLevel = 10000;
        DevelData craftingBuildingDevel = GameData.GetModel<BuildingDataModels>()
            .GetBuilding(targetUnit.sid).Devel;

        foreach (var craftFromShop in craftingBuildingDevel.Craft)
        {
            // The outer keys are not used; the inner values are crafting ids.
            foreach (var craftingIds in craftFromShop.Value)
            {
                int fId = craftingIds.Value;

                CraftingData craftingData;
                // Crafting ids without crafting data are skipped silently.
                if (!_craftingData.TryGetCrafting(fId, out craftingData))
                {
                    continue;
                }

                int sId = craftingData.Out;
                StorageData item = _storageData.GetData(sId);
                Sprite itemSprite = _spriteManager.GetSprite(sId);
                string itemName = Lang.localeDictionary[item.Title];
                int order = craftingData.Order;

                int lvl = craftingData.Level;
                int count = craftingData.Count;

                // check visibility
                if (!_storageData.GetData(sId).Visible)
                {
                    continue;
                }

                // A shop unlock overrides the level requirement.
                if (userLevel < lvl && !_unlockerService.IsUnlocked(sId))
                {
                    // production pool data item is locked!
                    var data = new ProductionItemLockedData()
                    {
                        Sid = sId,
                        Fid = fId,
                        Count = count,
                        Name = itemName,
                        Ico = itemSprite,
                        Order = order,
                        RequiredLevel = lvl,
                        RequiredLevelText = requiredLevel
                    };

                    // Always positive here, because userLevel < lvl.
                    int numLevels = data.RequiredLevel - userLevel;

                    if (numLevels == maxLevel)
                    {
                        tmpList.Add(data);
                    }
                    else if (maxLevel > numLevels)
                    {
                        tmpList = new List<ProductionWindowItemData>();
                        tmpList.Add(data);
                        maxLevel = numLevels;
                    }

                    // Locked items go only to tmpList, never straight into the result.
                    continue;
                }

                // production pool data item is available!
                var availData = new ProductionItemAvailableData()          
                {
                    Sid = sId,
                    Fid = fId,
                    Count = count,
                    Name = itemName,
                    Ico = itemSprite,
                    Order = order,
                    RequiredLevel = lvl
                };

                listSorted.Add(availData);
            }
        }

        // The locked group joins the available items before the final sort.
        listSorted.AddRange(tmpList);

        // Ordering by level does not keep locked items last: with user level 4, a shop-unlocked
        // item at level 10 sorts after a locked level-6 item. Items of equal level follow Order,
        // so orders 5 and 1 become 1, 5.
        listSorted = listSorted.OrderBy(item => item.RequiredLevel).ThenBy(item => item.Order).ToList() ;
        return listSorted;
    }
}
