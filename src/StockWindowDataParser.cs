/*
 * Converts stock counts into StockWindowItemData for the window. An entry is kept only if its
 * count is positive, its storage data is visible and at least one rule gives it a click action.
 * The rules run in order and later ones overwrite earlier ones: crop and recipe material types,
 * decor storage types, buildings from the shop decor tab, energy, and finally materials with
 * ConvertOnSetUp. Prices are stored XOR-encrypted with a fresh key for each item. Any sid from the
 * stock that did not make it into the result is logged as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StockWindowDataParser
{
	/// <summary>
	/// Compared against MaterialsData.Mtype to choose the Crop or Recipies tab.
	/// </summary>
	private const int CropMaterialType = 7;
	private const int RecipeMaterialType = 0;

	private GameDataModel.StorageDataModel _storageData;
	private Stock _stock;
	private SpriteManager _spriteManager;
	private GameDataModel.MaterialsDataModel _materialData;
	private readonly GameDataModel.ShopDataModel _shopData;

	private readonly string[] _decorTypes = new string[]
	{
		"golden", "decor", "walkgolden"
	};

	public StockWindowDataParser(
		GameDataModel.StorageDataModel storageData,
		Stock stock,
		SpriteManager spriteManager,
		GameDataModel.MaterialsDataModel materialData)
	{
		if(storageData == null)
		{
			throw new ArgumentNullException("StockWindowDataParser! storageData is null");
		}

		if(stock == null)
		{
			throw new ArgumentNullException("StockWindowDataParser! stock is null");
		}

		if(spriteManager == null)
		{
			throw new ArgumentNullException("StockWindowDataParser! spriteManager is null");
		}

		if(materialData == null)
		{
			throw new ArgumentNullException("StockWindowDataParser! materialData is null");
		}

		_shopData = GameData.GetModel<GameDataModel.ShopDataModel>();
		_storageData = storageData;
		_stock = stock;
		_spriteManager = spriteManager;
		_materialData = materialData;
	}

	public List<StockWindowItemData> ParseToStockWindowItemData()
	{
		var result = new List<StockWindowItemData>();
		var onStockCounts = _stock.helper.FilterStock(true, false);
		Debug.Log("Actual count on stock= " + onStockCounts.Count);

		foreach(var countPair in onStockCounts)
		{
			var sid = countPair.Key;
			var count = countPair.Value;

			if(count <= 0)
			{
				continue;
			}

			var storageData = _storageData.GetData(sid);
			if(!storageData.Visible)
			{
				continue;
			}

			var result_item = new StockWindowItemData
			{
				Id = storageData.sID,
				Name = storageData.Title,
				Count = _stock.GetMaterialCount(storageData.sID),
				Description = storageData.Description,
				Order = 0
			};

			// Non-materials keep a price of -1, which StockWindowItem treats as no price.
			int price = -1;
			// This starts at -1 so that non-materials match neither rule. A default of 0 would
			// match RecipeMaterialType.
			int mType = -1;
			GameDataModel.MaterialsData materialsData = null;
			if(_materialData.Contains(storageData.sID))
			{
				materialsData = _materialData.GetMaterial(storageData.sID);
				price = materialsData.Cost;
				mType = materialsData.Mtype;
			}

			int XORKey = XOREncryptor.CreateXORKey();
			int encryptedPrice = XOREncryptor.EncryptValue(price, XORKey);
			result_item.XORKey = XORKey;
			result_item.Price = encryptedPrice;

			Sprite sprite = _spriteManager.GetSprite(result_item.Id);
			result_item.Sprite = sprite;

			if(mType == CropMaterialType)
			{
				result_item.TabType = StockWindowTabType.Crop;
				result_item.OnClick = StockWindowItemOnClickAction.Sell;
			}

			if(mType == RecipeMaterialType)
			{
				result_item.TabType = StockWindowTabType.Recipies;
				result_item.OnClick = StockWindowItemOnClickAction.Sell;
			}

			if(_decorTypes.Contains(storageData.Type))
			{
				result_item.TabType = StockWindowTabType.Decor;
				result_item.OnClick = StockWindowItemOnClickAction.Place;
			}

			if(storageData.Type == "building")
			{
				var shopData = _shopData.GetShopItemData(sid);

				if(shopData.Tab == ShopWindowTabType.Decor)
				{
					result_item.TabType = StockWindowTabType.Decor;
					result_item.OnClick = StockWindowItemOnClickAction.Place;
					// An Order of -1 sorts these buildings ahead of everything else in the All
					// tab.
					result_item.Order = -1;
				}
			}

			if(storageData.Type == "energy")
			{
				result_item.TabType = StockWindowTabType.Important;
				result_item.OnClick = StockWindowItemOnClickAction.Use;
			}

			// This rule runs last, so it overrides every earlier tab and action. Such items go to
			// the Important tab as placeable, and PlaceStockItemCommand then spawns the converted
			// unit.
			if(materialsData != null)
			{
				if(materialsData.ConvertOnSetUp != 0)
				{
					result_item.TabType = StockWindowTabType.Important;
					result_item.OnClick = StockWindowItemOnClickAction.Place;
				}
			}

			// Items that no rule claimed are dropped here, and they then appear among the missed
			// sids below.
			if(result_item.OnClick == StockWindowItemOnClickAction.None)
			{
				continue;
			}

			result.Add(result_item);
		}

		// ПРОВЕРКА ПАРСЕРА
		var missedSids = onStockCounts.Keys.Where(k => !result.Select(ri => ri.Id).Contains(k)).ToList();
		foreach(var missed in missedSids)
		{
			Debug.LogError("Missed sid= " + missed);
		}

		return result;
	}
}
