/*
 * Fills one page of stock-window slots from init data and highlights a slot by item SID.
 * Initialize writes the first N slots from the data and resets the rest, up to six, to their
 * default state. ContainsItem and HightlightItem both search the same serialized slot list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StockWindowItemsContainer : UIContainerHighlightable
{
    [SerializeField]
    private List<StockWindowItem> items;

    public override int ItemsPerContainer
    {
        get { return 6; }
    }

    public override void Initialize(List<UIContainerInitData> itemsData)
    {
        if (itemsData == null) {
            throw new ArgumentNullException("ShopWindowItemsContainer! itemsData is null");
        }
        // Cast throws InvalidCastException on any entry that is not StockWindowItemData, and
        // ToArray forces that check before any slot is touched.
        var itemDatas = itemsData.Cast<StockWindowItemData>().ToArray();
        
        // The data must not hold more entries than the items list. Example: four entries fill
        // slots 0–3, and the next loop then resets slots 5 and 4.
        for (var i = 0; i < itemsData.Count; i++) {
            items[i].Initialize(itemDatas[i]);
        }

        for (var i = ItemsPerContainer - 1; i >= itemsData.Count; i--) {
            items[i].SetDefaultState();
        }
    }

    public override bool ContainsItem(int sid)
    {
        var result = items.Exists(item => item.ItemSid == sid);
        return result;
    }

    public override void HightlightItem(int sid)
    {
        
        // If several slots share the SID, only the first one is highlighted.
        var item = items.FirstOrDefault(item1 => item1.ItemSid == sid);
        if (item == null) {
            throw new ArgumentException("Current container doesn`t contains item with such SID. Your item sid: " + sid);
        }
        item.Highlight();
    }
}
