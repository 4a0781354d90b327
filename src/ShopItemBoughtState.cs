/*
 * Fills a shop cell for an item whose instances are all owned. It requires ShopItemBoughtData and
 * writes the name, the icon, the owned-out-of-total count and the bought caption.
 */
using System;
using UnityEngine;

public class ShopItemBoughtState : ShopItemState
{
    [SerializeField] private UILabel countLabel;
    [SerializeField] private UILabel boughtLabel;

    public override void Initialize(ShopWindowItemData data)
    {
        ShopItemBoughtData specData = data as ShopItemBoughtData;
        if (specData == null)
        {
            throw new ArgumentNullException("ShopItemBoughtState! state data is null");
        }

        name.text = specData.Name;
        ico.sprite2D = specData.Ico;
        // CurrentCount is the owned count and TotalCount the number of instances, so 3 owned of 3
        // shows "3/3".
        countLabel.text = specData.CurrentCount + "/" + specData.TotalCount;
        boughtLabel.text = specData.BoughtText;
    }
}
