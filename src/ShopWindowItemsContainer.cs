/*
 * A page of six shop slots in a highlightable containers pool. Initialize fills slots in order
 * from the data list and resets the remaining slots to empty; sid lookups search the slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopWindowItemsContainer : UIContainerHighlightable
{
    [SerializeField] private List<ShopWindowItem> items;

    public override int ItemsPerContainer
    {
        get { return 6; }
    }

    public override void Initialize(List<UIContainerInitData> itemsData)
    {
        if (ReferenceEquals(itemsData, null))
        {
            throw new ArgumentNullException("ShopWindowItemsContainer! itemsData is null");
        }
        // Every entry must be a ShopWindowItemData, otherwise Cast throws while the array is
        // built.
        var shopWindowItemDatas = itemsData
            .Cast<ShopWindowItemData>().ToArray();
        for (int i = 0; i < itemsData.Count; i++)
        {
            items[i].Initialize(shopWindowItemDatas[i]);
        }
        // Counts down from the last slot to the first unused one; with 4 entries, slots 5 and then
        // 4 are reset.
        for (int i = ItemsPerContainer - 1; i >= itemsData.Count; i--)
        {
            items[i].SetDefaultState();
        }
    }
    
    public override bool ContainsItem(int sid)
    {
        var isContains = items.Exists(item => item.Sid == sid);
        return isContains;
    }

    public override void HightlightItem(int sid)
    {
        var buildingWindowItem = items.FirstOrDefault(item => item.Sid == sid);
        if (buildingWindowItem == null)
        {
            throw new ArgumentException(
                "Current container doesn`t contains item with such SID. Your item sid: " +
                sid);
        }
        buildingWindowItem.Highlight();
    }
}
