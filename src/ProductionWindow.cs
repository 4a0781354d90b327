/*
 * Commands used by production items. SelectProductionItemCommand finds the production window
 * controller through WindowManager and asks it to show the recipe panel for the chosen item.
 * UnlockProductionItemCommand spends material id 3 to unlock a shop item, or opens the purchase
 * window for that material when the stock is short.
 */
using GameDataModel; 
using UnityEngine; 
using UnityEngine.UI;


public class SelectProductionItemCommand
{
	public void Execute(ProductionWindowItemData productionWindowItemData)
	{
		if (productionWindowItemData == null)
		{
			throw new System.ArgumentNullException("SelectProductionItemCommand! productionWindowItemData is null");
		}

		// as yields null when the window is missing or of another type, which then throws.
		var controller = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
		if (controller == null)
		{
			throw new System.NullReferenceException("No ProductionWindowController!");
		}

		controller.UpdateRecipePanel(productionWindowItemData);
	}
}


public class UnlockProductionItemCommand : MonoBehaviour
{
	private Stock _stock;
	private ShopItemsUnlockerService _unlockerService;

	public UnlockProductionItemCommand()
	{
		_stock = Stock.instance;
		_unlockerService = ShopItemsUnlockerService.Instance;
	}


	public void Execute(int sid, int price, System.Action callback)
	{
		// With a price of 50 and 30 in stock, the shop closes, the purchase window opens and the
		// callback never runs.
		if (_stock.GetMaterialCount(3) < price)
		{
			WindowManager.instance.GetWindow(WindowUtility.shopWindow).CloseWindow();
			WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.OverOtherWindows);
			return;
		}

		_stock.Take(3, price);
		_unlockerService.AddToUnlockeditems(sid);

		callback();
	}
}
