/*
 * Shop entry data in the Locked state, with required-level text, a gem price and open text.
 */
using UnityEngine;

public class ShopItemLockedData : ShopWindowItemData
{
    public ShopItemLockedData()
    {
        State = ShopWindowItemState.Locked;
    }
    public string RequiredLeveltext { get; set; }
    public int XOR { get; set; }
    public int PriceInGems { get; set; }
    public string OpenText { get; set; }
}
