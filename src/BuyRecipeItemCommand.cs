/*
 * Buys a recipe material with another stock currency, then refreshes the production window's
 * recipe panel. It throws when the production window is not a ProductionWindowController. When the
 * currency held is less than the total cost, it closes that window and opens the purchase window
 * for the currency instead of buying.
 */
using CustomLogger;

public class BuyRecipeItemCommand
{
	private Stock _stock;
	private ShopItemsUnlockerService _unlockerService;


	public BuyRecipeItemCommand()
	{
		_stock = Stock.instance;
		_unlockerService = ShopItemsUnlockerService.Instance;
	}


	public void Execute(int materialSid, int buyCount, int currencySid, int price)
	{
        var windowController = WindowManager.instance.GetWindow(WindowUtility.productionWindow) as ProductionWindowController;
        if (windowController == null)
        {
            throw new System.NullReferenceException("No ProductionWindowController!");
        }
		// Total cost is price times count; for example, price 5 and count 3 needs 15 of the
		// currency, so holding 14 leads to the purchase window.
		if (_stock.GetMaterialCount(currencySid) < price * buyCount)
		{
			WindowManager.instance.GetWindow(WindowUtility.productionWindow).CloseWindow(false);
			WindowManager.instance.helper.OpenPurchaseWindow(currencySid, WindowPriority.OverOtherWindows);
			return;
		}

		StatData stat = new StatData { StatType = StatisticType.objects, Controller = "stock", Action = "buy", CountStat = buyCount, Sid = materialSid.ToString() };
		// The currency is taken before the material is added, and the stat record names the bought
		// material sid and count.
		_stock.Take(currencySid, price * buyCount, stat);
		_stock.Add(materialSid, buyCount);
        windowController.UpdateRecipePanel();
    }
}
