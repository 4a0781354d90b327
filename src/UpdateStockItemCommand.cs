/*
 * Re-syncs one stock slot with the window's current model. If the item is still there, the slot is
 * re-initialized with its data. Otherwise the whole view is refreshed, which can move back a page.
 */
using System;
using UnityEngine;

public class UpdateStockItemCommand
{
	public void Execute(StockWindowItem stockitem)
	{
		CustomLogger.DebugLogger.Log("Item to update: " + stockitem.ItemSid, CustomLogger.LogColor.Blue);

		if(stockitem == null)
		{
			throw new ArgumentNullException("UpdateStockItemCommand! stockItem is null");
		}

		// Throws if the registered stock window is not a StockWindowController.
		var stockWindowController = WindowManager.instance.GetWindow(WindowUtility.stockWindow) as StockWindowController;
		if(stockWindowController == null)
		{
			throw new NullReferenceException("No StockWindowController!");
		}

		var updatedItemData = stockWindowController.UpdateStockItem(stockitem.ItemSid);
		if (updatedItemData != null)
		{
			stockitem.Initialize(updatedItemData);
		}
		else
		{
			stockWindowController.RefreshView();
		}
	}
}
