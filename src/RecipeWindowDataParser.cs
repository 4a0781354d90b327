/*
 * Turns a production window item and its building into the recipe data that the panel shows. A
 * null item gives none data. A recipe whose level is above the player's and whose output the
 * unlocker service has not unlocked gives locked data. Otherwise each ingredient is read from the
 * storage, material and stock models into a row, and the rows go into available data. Captions and
 * model references are fetched once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using CustomLogger;
using UnityEngine;

public class RecipeWindowDataParser
{
	private readonly string _requiredLevelLocale = Lang.localeDictionary["flash:1504267819004"];
	private readonly string _createLocale = Lang.localeDictionary["flash:1382952380036"];
	private readonly SpriteManager _spriteManager;
	private readonly StorageDataModel _storageDataModel;
	private readonly CraftingDataModels _craftingDataModels;
	private readonly MaterialsDataModel _materialsDataModel;
	private readonly Stock _stock;
	private readonly UnitsManager _unitsManager;
	private readonly ShopDataModel _shopData;
	private readonly ShopItemsUnlockerService _unlockerService;
    private readonly DictInt_DictIntInt _currentWorldShopitems;

	public RecipeWindowDataParser()
	{
		_spriteManager = SpriteManager.instance;
		_craftingDataModels = GameData.GetModel<CraftingDataModels>();
		_materialsDataModel = GameData.GetModel<MaterialsDataModel>();
		_storageDataModel = GameData.GetModel<StorageDataModel>();
		_stock = Stock.instance;
		_unitsManager = UnitsManager.instance;
		_unlockerService = ShopItemsUnlockerService.Instance;
	    var worldId = WorldManager.instance.currentWorldName;
		// The current world name is parsed as an int land id, so a name that is not numeric makes
		// int.Parse throw FormatException.
		_currentWorldShopitems = GameData.GetModel<LandsDataModel>().GetLand(int.Parse(worldId)).Shop;

	}

	public RecipeData ParseToRecipeWindowData(ProductionWindowItemData productionWindowItemData, Building building)
	{
		if (productionWindowItemData == null)
		{
			return new RecipeNoneData();
		}

		RecipeData recipeData;

		int recipeSid = productionWindowItemData.Fid;
		CraftingData crafting = _craftingDataModels.GetCrafting(recipeSid);
		int outSid = crafting.Out;
		string name = Lang.localeDictionary[_storageDataModel.GetData(outSid).Title];
		int requiredLevel = crafting.Level;

		// A recipe is locked only when both conditions hold; for example, at level 5 a level 8
		// recipe is locked unless its output has been unlocked.
		if (UserManager.instance.userLevel < requiredLevel && !_unlockerService.IsUnlocked(outSid))
		{
			recipeData = new RecipeLockedData { Sid = outSid, Name = name, RequiredLevel = requiredLevel, requiredLevelText = _requiredLevelLocale };
		} else
		{
			List<RecipeWindowItemData> materialList = new List<RecipeWindowItemData>();
		    var materialSids = crafting.Items.Keys.ToList();
            int notEnoughCount = 0;
		    foreach (var itemKey in materialSids)
		    {
		        var itemData = _storageDataModel.GetData(itemKey);
                var data = _materialsDataModel.GetMaterial(itemKey);
                // Only the first entry of the material's price is read: its key becomes the
                // currency sid and its value becomes the price.
                SerializableDictionary<int, int>.Enumerator priceEnum = data.Price.GetEnumerator();
                priceEnum.MoveNext();

                string itemName = Lang.localeDictionary[itemData.Title];
                Sprite ico = _spriteManager.GetSprite(itemKey);
                int price = priceEnum.Current.Value;
                int priceSid = priceEnum.Current.Key;
                int inStockCount = Stock.instance.GetMaterialCount(itemKey);
                int needCount = crafting.Items[itemKey];
                // countToBuy is negative when the stock holds more than the recipe needs.
                int countToBuy = needCount - inStockCount;

                if (_storageDataModel.GetData(itemKey).Visible)
                {
                    // Clamping adds only the shortfall; a need of 4 with 1 in stock adds 3, and
                    // with 6 in stock it adds 0.
                    notEnoughCount += Mathf.Clamp(countToBuy, 0, needCount);

                    RecipeWindowItemData recipeItemData = new RecipeWindowItemData
                    {
                        Sid = itemKey,
                        Name = itemName,
                        Ico = ico,
                        Price = price,
                        PriceSid = priceSid,
                        InStockCount = inStockCount,
                        NeedCount = needCount,
                    };

                    // A row with the same sid replaces the earlier row instead of adding a second
                    // one.
                    int index =
                        materialList.FindIndex(item => item.Sid == recipeItemData.Sid);
                    if (index != -1)
                    {
                        materialList[index] = recipeItemData;
                    }
                    else
                    {
                        materialList.Add(recipeItemData);

                    }
                }
                else
                {
                    // Invisible materials are logged and left out of the rows and the shortfall,
                    // so they don't affect IsMaterialEnough.
                    DebugLogger.Error(this, $"Error Recipe Data Parser: Item sid {itemKey} is invisible!");
                }
            }

			Sprite outIco = _spriteManager.GetSprite(crafting.Out);
			int craftTime = crafting.Time;
			// Only the Product state counts as busy here; CraftRecipeCommand checks NeedCollect on
			// its own.
			bool busy = building.unitState == Unit.UnitState.Product;

			// IsMaterialEnough is true only when the summed shortfall of the visible materials is
			// zero.
			recipeData = new RecipeAvailableData
			{
				Sid = outSid,
				Fid = recipeSid,
				Name = name,
				Ico = outIco,
				RequiredLevel = requiredLevel,
				FullCraftTime = craftTime,
				MaterialList = materialList,
				CraftingCount = crafting.Count,
				IsMaterialEnough = notEnoughCount == 0,
				Busy = busy,
				Create = _createLocale,
				TargetBuilding = building
			};
		}


		return recipeData;
	}
}
