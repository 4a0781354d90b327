/*
 * Holds the parsed shop items and, when built, splits them into one list per tab. New items are
 * ordered by their new-tab sort order, buildings have bought items last, decor has golden types
 * first and the rest keep parse order. Page, count and index queries all go through the private
 * GetShopItems, which returns the stored tab list itself, so UpdateItem changes what later pages
 * show for that tab. _all is kept only to look up an item's tab by sid.
 */
using GameDataModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopWindowModel
{
    private List<ShopWindowItemData> _all;
    private List<ShopWindowItemData> _new;
    private List<ShopWindowItemData> _plant;
    private List<ShopWindowItemData> _buildings;
    private List<ShopWindowItemData> _decor;
    private List<ShopWindowItemData> _resources;
    private List<ShopWindowItemData> _important;
    private StorageDataModel _storageData;
    private readonly string[] _goldenTypes = { "golden", "walkgolden" };

    public ShopWindowModel(List<ShopWindowItemData> itemsData)
    {
        _all = itemsData;
        // An item flagged IsNew appears both here and in its own tab's list.
        _new = itemsData.Where(item => item.IsNew).OrderBy(item => item.NewTabSortingOrder).ToList();
        _plant = itemsData.Where(item => item.Tab == ShopWindowTabType.Plant).ToList();
        _buildings = itemsData.Where(item => item.Tab == ShopWindowTabType.Buildings).ToList();
        _decor = itemsData.Where(item => item.Tab == ShopWindowTabType.Decor).ToList();
        _resources = itemsData.Where(item => item.Tab == ShopWindowTabType.Resources).ToList();
        _important = itemsData.Where(item => item.Tab == ShopWindowTabType.Important).ToList();
        _storageData = GameData.GetModel<StorageDataModel>();
        SortBuildings();
        SortDecor();
    }

    private void SortBuildings()
    {
        // OrderBy on a bool puts false before true and keeps the earlier order among equal items,
        // so unbought buildings stay in parse order ahead of bought ones.
        _buildings = _buildings.OrderBy(item => item.State == ShopWindowItemState.Bought).ToList();

    }

    private void SortDecor()
    {


        // Golden status comes from the storage type of each item's sid, not from the data class.
        List<ShopWindowItemData> goldens = _decor.Where(item => _goldenTypes.Contains(_storageData.GetData(item.Sid).Type)).ToList();
        List<ShopWindowItemData> others = _decor.Where(item => !goldens.Contains(item)).ToList();
        _decor.Clear();
        _decor.AddRange(goldens);
        _decor.AddRange(others);

    }

    private List<ShopWindowItemData> GetShopItems(ShopWindowTabType requiredTab)
    {
        List<ShopWindowItemData> required = new List<ShopWindowItemData>();
        // Tabs not listed, such as None, get a new empty list.
        switch (requiredTab)
        {
            case ShopWindowTabType.New:
                required = _new;
                break;
            case ShopWindowTabType.Plant:
                required = _plant;
                break;
            case ShopWindowTabType.Buildings:
                required = _buildings;
                break;
            case ShopWindowTabType.Decor:
                required = _decor;
                break;
            case ShopWindowTabType.Resources:
                required = _resources;
                break;
            case ShopWindowTabType.Important:
                required = _important;
                break;
        }
        return required;
    }

    public ShopWindowItemData UpdateItem(ShopWindowItemData item)
    {
        List<ShopWindowItemData> required = GetShopItems(item.Tab);
        // The sid must already be in its tab's list. Only that list changes, so _all and _new
        // still hold the old object.
        required[required.FindIndex(i => i.Sid == item.Sid)] = item;
        return item;
    }


    public List<ShopWindowItemData> GetShopItems(ShopWindowTabType requiredTab, int countPerPage, int pageNum)
    {
        List<ShopWindowItemData> required = GetShopItems(requiredTab);
        // Pages are zero-based, and any page outside 0 to pages-1 returns an empty list. For
        // example, 13 items at 6 per page make 3 pages, and page 2 returns only the 13th item.
        if (pageNum < 0 || pageNum >= Mathf.CeilToInt((float)required.Count / countPerPage))
        {
            return new List<ShopWindowItemData>();
        }
        List<ShopWindowItemData> items = required.Skip(pageNum * countPerPage).Take(countPerPage).ToList();
        return items;
    }





    public int GetItemsInCategoryCount(ShopWindowTabType requiredTab)
    {
        List<ShopWindowItemData> required = GetShopItems(requiredTab);
        return required.Count;
    }

    public int GetNumberInCategoty(ShopWindowTabType requiredTab, int sid)
    {
        List<ShopWindowItemData> required = GetShopItems(requiredTab);
        // Returns -1 when the sid is not in the tab.
        int number = required.FindIndex(item => item.Sid == sid);
        return number;
    }

    public ShopWindowTabType GetItemTabType(int sid)
    {
        ShopWindowItemData item = _all.FirstOrDefault(itemData => itemData.Sid == sid);
        // Returns None when no item has this sid.
        return item != null ? item.Tab : ShopWindowTabType.None;
    }
}
