using GameDataModel;
using System;

/// <summary>
/// Unlocks a shop item, paid in material sid 3.
/// </summary>
public class UnlockShopItemCommand
{
    private Stock _stock;
    private ShopItemsUnlockerService _unlockerService;

    /// <summary>
    /// Constuctor
    /// </summary>
    public UnlockShopItemCommand()
    {
        _stock = Stock.instance;
        _unlockerService = ShopItemsUnlockerService.Instance;
    }

    /// <summary>
    /// Unlock Command
    /// </summary>
    /// <param name="sid">Sid to buy</param>
    /// <param name="price">Price to buy</param>
    /// <param name="callback">Что делать после покупки</param>
    public void Execute(int sid, int price, Action callback)
    {
        // When sid 3 is short, the shop closes and its purchase window opens; nothing is taken and
        // the callback is not run.
        if (_stock.GetMaterialCount(3) < price)
        {
            WindowManager.instance.GetWindow(WindowUtility.shopWindow).CloseWindow(false);
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.OverOtherWindows);
            return;
        }

        _stock.Take(3, price);
        _unlockerService.AddToUnlockeditems(sid);
        // Runs only after payment and unlock have both succeeded.
        callback();
    }
}
