using UnityEngine;

/// <summary>
/// Shop entry for an item already bought, showing how many of the allowed total are owned.
/// </summary>
public class ShopItemBoughtData : ShopWindowItemData
{
    public ShopItemBoughtData()
    {
        this.State = ShopWindowItemState.Bought;
    }
    public string BoughtText { get; set; }
    /// <summary>
    /// How many items are bought
    /// </summary>
    public int CurrentCount { get; set; }
    /// <summary>
    /// How many items are possible to buy
    /// </summary>
    public int TotalCount { get; set; }
}
