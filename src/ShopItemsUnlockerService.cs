/*
 * Keeps the sids of shop items unlocked before their level, shared through one lazily created
 * instance. The list is loaded from player prefs on first access, and after each addition the
 * whole list is written back as JSON.
 */
using GameDataModel;
using LitJson;
using Newtonsoft.Json;
using SaveManagerNamespace;
using System;
using System.Collections.Generic;

public class ShopItemsUnlockerService
{
    private static ShopItemsUnlockerService _instance;
    private List<int> _unlockedShopItems;


    private ShopItemsUnlockerService()
    {
        ReadUnlockedItems();
    }


    public static ShopItemsUnlockerService Instance
    {
        get { return _instance ?? (_instance = new ShopItemsUnlockerService()); }
    }



    public void AddToUnlockeditems(int sid)
    {
        // Duplicates are not filtered, so adding a sid twice stores it twice; IsUnlocked treats
        // that the same as a single entry.
        _unlockedShopItems.Add(sid);
        SaveUnlockedItems();
    }

    public bool IsUnlocked(int sid)
    {
        return _unlockedShopItems.Contains(sid);
    }


    private void SaveUnlockedItems()
    {
        string itemsToPrefJson = JsonConvert.SerializeObject(_unlockedShopItems);
        PrefsManager.SetObj(PrefsTypes.UnlockedShopitems, itemsToPrefJson);
    }

    private void ReadUnlockedItems()
    {
        _unlockedShopItems = new List<int>();
        // An empty stored string leaves the list empty, so no item counts as unlocked.
        string itemsFromPrefrences = PrefsManager.GetObj(PrefsTypes.UnlockedShopitems).ToString();
        if (!string.IsNullOrEmpty(itemsFromPrefrences))
        {
            _unlockedShopItems = JsonMapper.ToObject<List<int>>(itemsFromPrefrences);
        }
    }
}
