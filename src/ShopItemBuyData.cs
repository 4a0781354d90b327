/*
 * Holds the display data for a buyable shop entry: button text, price, currency, and current and
 * total counts.
 */
using UnityEngine;

public class ShopItemBuyData : ShopWindowItemData
{
    public ShopItemBuyData()
    {
        this.State = ShopWindowItemState.Buy;
    }
    public string BuyBtnText { get; set; }
    public int Price { get; set; }
    public int Currency { get; set; }
    public int XORKey { get; set; }
    public int CurrentCount { get; set; }
    public int TotalCount { get; set; }
}
