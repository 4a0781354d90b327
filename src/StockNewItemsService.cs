/*
 * Keeps a persisted count of newly stocked items and broadcasts every change through
 * StockNewItemsCountUpdate. The lazily created singleton subscribes to Stock.OnAddToStock when it
 * is constructed, so additions before the first Instance access are not counted. Each change saves
 * the count first and then notifies listeners. ReadNewStockItems restores the saved value, and
 * ClearNewStockItems resets it to zero.
 */
using System;
using System.Linq;

public class StockNewItemsService
{
	public event Action<int> StockNewItemsCountUpdate;

	/// <summary>
	/// Only stock items whose storage Type is one of these strings add to the count.
	/// </summary>
	private readonly string[] _appropreateTypes = new string[]
	{
		"decor", "building", "golden", "singledecor", "walkgolden", "animal", "box"
	};

	private int _itemsCount;
	private readonly GameDataModel.StorageDataModel _storageData;

	private static StockNewItemsService _instance;
	public static StockNewItemsService Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new StockNewItemsService();
			}

			return _instance;
		}
	}

	private StockNewItemsService()
	{
		_storageData = GameData.GetModel<GameDataModel.StorageDataModel>();
		_itemsCount = 0;
		Stock.OnAddToStock += AddStockItem;
	}

	public void ClearNewStockItems()
	{
		_itemsCount = 0;
		FireStockNewItemsCountUpdate();
	}

	private void SaveNewStockItems()
	{
		SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NewStockItems, _itemsCount);
	}

	public void ReadNewStockItems()
	{
		var countObj = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NewStockItems);
		var countStr = countObj.ToString();

		// An empty stored string keeps the current count; any other text must parse as an int.
		if(!string.IsNullOrEmpty(countStr))
		{
			_itemsCount = int.Parse(countStr);
		}

		FireStockNewItemsCountUpdate();
	}

	private void AddStockItem(int itemSid, int itemCount)
	{
		var data = _storageData.GetData(itemSid);
		// For example, adding 3 of a "decor" item raises the count by 3, while an "energy" item
		// leaves it unchanged.
		if(_appropreateTypes.Contains(data.Type))
		{
			_itemsCount += itemCount;
			FireStockNewItemsCountUpdate();
		}
	}

	private void FireStockNewItemsCountUpdate()
	{
		SaveNewStockItems();

		if(StockNewItemsCountUpdate != null)
		{
			StockNewItemsCountUpdate(_itemsCount);
		}
	}
}
