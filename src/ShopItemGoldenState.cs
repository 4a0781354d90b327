/*
 * Extends the buy cell with a remaining-time label. base.Initialize runs first, so every buy field
 * is filled before the golden-only time text is set.
 */
using System;
using UnityEngine;

public class ShopItemGoldenState : ShopItemBuyState
{

    [SerializeField] private UILabel time;

    public override void Initialize(ShopWindowItemData data)
    {
        base.Initialize(data);
        ShopItemGoldenData specData = data as ShopItemGoldenData;
        if (specData == null)
        {
            throw new ArgumentNullException("ShopItemGoldenState! state data is null");
        }

        time.text = specData.TimeLeft;
    }
}
