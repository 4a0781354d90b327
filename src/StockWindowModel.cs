/*
 * Splits parsed items into Crop, Recipies, Decor and Important lists and builds an All list from
 * them. It answers paging and lookup queries for the window. Every query works on a fresh copy of
 * the requested list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StockWindowModel
{
	private List<StockWindowItemData> _all;
	private List<StockWindowItemData> _crop;
	private List<StockWindowItemData> _recipies;
	private List<StockWindowItemData> _decor;
	private List<StockWindowItemData> _important;

	public StockWindowModel(List<StockWindowItemData> itemsData)
	{
		if(itemsData == null)
		{
			throw new ArgumentNullException("StockWindowModel! itemsData is null");
		}

		_all = new List<StockWindowItemData>();
		_crop = new List<StockWindowItemData>();
		_recipies = new List<StockWindowItemData>();
		_decor = new List<StockWindowItemData>();
		_important = new List<StockWindowItemData>();

		ClassificateStockItems(itemsData);
	}

	private void ClassificateStockItems(List<StockWindowItemData> itemsData)
	{
		// An item whose TabType is none of the four cases is left out of every list, All included.
		foreach(var item in itemsData)
		{
			switch(item.TabType)
			{
				case StockWindowTabType.Crop:
					_crop.Add(item);
					break;
				case StockWindowTabType.Recipies:
					_recipies.Add(item);
					break;
				case StockWindowTabType.Decor:
					_decor.Add(item);
					break;
				case StockWindowTabType.Important:
					_important.Add(item);
					break;
			}
		}

		_all.AddRange(_crop);
		_all.AddRange(_recipies);
		_all.AddRange(_decor);
		_all.AddRange(_important);

		// OrderBy keeps equal keys in their order, so items with Order -1 move to the front. The
		// rest stay grouped as crop, recipes, decor, then important.
		_all = _all.OrderBy(item => item.Order).ToList();
	}

	private List<StockWindowItemData> GetStockItems(StockWindowTabType tabType)
	{
		var stockItems = new List<StockWindowItemData>();
		switch(tabType)
		{
			case StockWindowTabType.All:
				stockItems.AddRange(_all);
				break;
			case StockWindowTabType.Crop:
				stockItems.AddRange(_crop);
				break;
			case StockWindowTabType.Decor:
				stockItems.AddRange(_decor);
				break;
			case StockWindowTabType.Recipies:
				stockItems.AddRange(_recipies);
				break;
			case StockWindowTabType.Important:
				stockItems.AddRange(_important);
				break;
		}

		return stockItems;
	}

	public StockWindowItemData GetItemData(int itemSid)
	{
		return _all.FirstOrDefault(item => item.Id == itemSid);
	}

	public List<StockWindowItemData> GetStockItems(StockWindowTabType requiredTab, int countPerPage, int pageNum)
	{
		var tabItems = GetStockItems(requiredTab);

		// Out-of-range pages give an empty list. For example, 10 items at 4 per page make pages 0
		// to 2, where page 2 holds 2 items and page 3 is empty.
		if(pageNum < 0 || pageNum >= Mathf.CeilToInt((float)tabItems.Count / countPerPage))
		{
			return new List<StockWindowItemData>();
		}

		var result = tabItems.Skip(pageNum * countPerPage).Take(countPerPage).ToList();
		return result;
	}

	public int GetItemsInCategoryCount(StockWindowTabType requiredTab)
	{
		var tabItems = GetStockItems(requiredTab);

		return tabItems.Count;
	}

	public int GetNumberInCategory(StockWindowTabType requiredTab, int sid)
	{
		var categoryItems = GetStockItems(requiredTab);

		// The index is zero-based, or -1 when the sid is not in the tab.
		var number = categoryItems.FindIndex(item => item.Id == sid);

		return number;
	}

	public StockWindowTabType GetItemTabType(int sid)
	{
		// Throws InvalidOperationException when the sid is not in the model.
		var itemData = _all.First(item => item.Id == sid);
		return itemData.TabType;
	}
}
