/*
 * Represents one page of the production pool, holding up to eight item slots. Initialize fills the
 * slots in order from the given data and puts the remaining slots into their default state. The
 * other members find and highlight a slot by sid.
 */
using CustomLogger;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProductionWindowPoolItemsContainer : UIContainerHighlightable
{
    [UnityEngine.SerializeField]
    public List<ProductionWindowPoolItem> Items;
    public override int ItemsPerContainer
    {
        get
        {
            return 8;
        }
    }

    public override void Initialize(System.Collections.Generic.List<UIContainerInitData> itemsData)
    {
        if (itemsData == null)
        {
            throw new ArgumentNullException("ProductionWindowItemsContainer! itemsData is null");
        }
        // Every entry must be a ProductionWindowItemData, or Cast throws when the array is built.
        ProductionWindowItemData[] dataArr = itemsData.Cast<ProductionWindowItemData>().ToArray();
        for (int i = 0; i < itemsData.Count; i++)
        {
            this.Items[i].Initialize(dataArr[i]);
        }
        // Runs from slot 7 down to the data count. For example, with 5 items, slots 0 to 4 are
        // filled first and then slots 7, 6 and 5 are reset.
        for (int j = ItemsPerContainer - 1; j >= itemsData.Count; j--)
        {
            Items[j].SetDefaultState();
        }
    }

    public override bool ContainsItem(int sid)
    {
        // Matches on the slot's Sid, so empty slots count only if their Sid happens to equal the
        // one searched for.
        bool exists = this.Items.Exists((ProductionWindowPoolItem item) => item.Sid == sid);

        return exists;
    }

    public override void HightlightItem(int sid)
    {
        ProductionWindowPoolItem targetItem = this.Items.First((ProductionWindowPoolItem item) => item.Sid == sid);
        if (targetItem == null)
        {
            throw new ArgumentException("Current container doesn`t contains item with such SID. Your item sid: " + sid);
        }
        targetItem.Highlight();
    }
}
