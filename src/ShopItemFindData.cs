/*
 * Shop entry data in the Find state, carrying its button text.
 */
using UnityEngine;

public class ShopItemFindData : ShopWindowItemData
{
    public ShopItemFindData()
    {
        this.State = ShopWindowItemState.Find;
    }

    public string FindBtnText { get; set; }
}
