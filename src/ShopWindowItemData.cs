/*
 * Common base for the per-state shop item data. Deriving from UIContainerInitData lets the
 * controller cast page lists of it for the view's containers.
 */
using UnityEngine;

public abstract class ShopWindowItemData : UIContainerInitData
{

    protected ShopWindowItemData() { }
    public int Sid { get; set; }
    public string Name { get; set; }

    public Sprite Ico { get; set; }

    public ShopWindowTabType Tab { get; set; }
    public ShopWindowItemState State { get; protected set; }


    public bool IsNew { get; set; }

    public int NewTabSortingOrder { get; set; }
}
