/*
 * Refreshes one shop item view: it asks the shop window's controller for fresh data for the sid
 * and reinitializes the given item with that data.
 */
using UnityEngine;
using System;
using CustomLogger;

public class UpdateShopItemCommand
{
    /// <summary>
    /// Constructor
    /// </summary>
    public UpdateShopItemCommand()
    {
    }

    /// <summary>
    /// Update stock window item via stock window controller
    /// </summary>
    public void Execute(ShopWindowItem shopItem, int sid)
    {
        DebugLogger.Log(null, "Item to update: " + sid, LogColor.Yellow, LogPriority.Low);
        // Throws an exception when the item is null or the shop window is not a
        // ShopWindowController, before any update is made.
        if (shopItem == null)
        {
            throw new ArgumentNullException("UpdateStockItemCommand! stockItem is null");
        }
        ShopWindowController shopController =
            WindowManager.instance.GetWindow(WindowUtility.shopWindow) as ShopWindowController;
        if (shopController == null)
        {
            throw new NullReferenceException("No StockWindowController!");
        }
        ShopWindowItemData updatedItem = shopController.UpdateItem(sid);

        shopItem.Initialize(updatedItem);
    }
}
