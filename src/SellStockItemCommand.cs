/*
 * Opens the stock sell window for one item by queueing it with the sid under "sellItemId", and
 * runs the given callback when the current window closes.
 */
using System.Collections;
using UnityEngine;

public class SellStockItemCommand
{
	public void Execute(int itemSid, System.Action callback)
	{
		CustomLogger.DebugLogger.Log("Sell command, sid= " + itemSid, CustomLogger.LogColor.Magenta);

		var args = new Hashtable()
		{
			{ "sellItemId", itemSid },
		};

		WindowManager.instance.AddWindowToQueue(WindowUtility.stockSellWindow, WindowPriority.OverOtherWindows, args);
		WindowManager.instance.OnCurrentWindowClose += callback;
	}
}
