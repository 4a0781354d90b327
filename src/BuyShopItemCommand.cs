/*
 * Buys one unit of a shop item, or, when the stock holds too little of the chosen currency, closes
 * the shop and opens a purchase window instead. Energy-type items are charged and added straight
 * to the stock, with a price tip and a fly effect. Any other item is loaded as a unit and placed
 * in the grid for the player to position, with currency and price handed to the duplicate call.
 */
using System.Linq;
using GameDataModel;
using UnityEngine;

public class BuyShopItemCommand
{
    private Stock _stock;
    private StorageDataModel _storageData;
    /// <summary>
    /// Every charge and every stock add is multiplied by this count.
    /// </summary>
    private readonly int _buyCount = 1;

    /// <summary>
    /// Types of item that must be pushed to backwindow stock
    /// </summary>
    private readonly string[] typesToStock = new string[] { "energy" };

    /// <summary>
    /// Constuctor
    /// </summary>
    public BuyShopItemCommand()
    {
        _stock = Stock.instance;
        _storageData = GameData.GetModel<StorageDataModel>();

    }

    /// <summary>
    /// Buy shopitem depends on it`s type
    /// </summary>
    /// <param name="sid">Sid to buy</param>
    /// <param name="price">Sid price</param>
    /// <param name="currency">Currency</param>
    /// <param name="parent">Place where purchase tips should be instantiated</param>
    public void Execute(int sid, int price, int currency, Transform parent)
    {
        string type = _storageData.GetData(sid).Type;
        // The check compares against the total cost; e.g. with price 10 and a balance of 9, the
        // purchase window opens and nothing is charged.
        if (_stock.GetMaterialCount(currency) < price * _buyCount)
        {
            WindowManager.instance.GetWindow(WindowUtility.shopWindow).CloseWindow(false);
            WindowManager.instance.helper.OpenPurchaseWindow(currency,
                WindowPriority.OverOtherWindows);
            return;
        }

        if (typesToStock.Contains(type))
        {
            _stock.Take(currency, price*_buyCount);
            _stock.Add(sid, _buyCount);
            PurchaseTip.InitHint(parent, price*-1, false);
            Window.MakeFly(sid, parent);
        }
        else
        {
            // Placement runs inside the callback passed to TryLoadUnit, so the shop window closes
            // there and not up front.
            PrefabsManager.instance.TryLoadUnit(sid, () =>
            {
                WindowManager.instance.GetWindow(WindowUtility.shopWindow).CloseWindow(false);
                GameObject item = DuplicateManager.instance.DuplicateUnit(RaycastSingle.GetPositionInGrid(), true,
                    sid, currency, price);
                Replace replace = item.GetComponentInChildren<Replace>();
                // Marks the new unit as coming from the shop and already in placement, then
                // centers the camera on it and makes it the active unit for replacing.
                replace.fromShopOrStock = true;
                replace.isStart = true;
                CameraScale.Instance.cameraControl.CenterToGameObject(item, false);
                RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
            });
        }
    }
}
