/*
 * Turns raw shop records into per-item view data and picks one of five display kinds for each
 * item. The checks run in a fixed order: an item above the player's level that was not unlocked
 * early becomes locked data; one not marked available in the current world becomes find data; one
 * with all instances owned becomes bought data; golden storage types become golden data; anything
 * else becomes buy data. ParseInstance picks the next instance to buy from how many the player
 * already owns. Each price is XOR-encrypted with a fresh key, and UpdateItem reruns the same parse
 * for one sid.
 */
using CustomLogger;
using GameDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopWindowDataParser : IShopWindowDataParser
{

    private readonly SpriteManager _spriteManager;
    private readonly StorageDataModel _storageData;
    private readonly Stock _stock;
    private readonly UnitsManager _unitsManager;
    private readonly ShopDataModel _shopData;
    private readonly ShopItemsUnlockerService _unlockerService;
    private const int CRAFT_LEVEL_DELTA = 1;
    private readonly DictInt_DictIntInt _currentWorldShopitems;

    private readonly string findLang = Lang.localeDictionary["flash:1512401255942"];
    private readonly string openLang = Lang.localeDictionary["flash:1382952379890"];
    private readonly string buyLang = Lang.localeDictionary["flash:1382952379751"];
    private readonly string requiredLevel = Lang.localeDictionary["flash:1382952380085"];
    private readonly string boughtLang = Lang.localeDictionary["flash:1403518557570"];
    private readonly string hoursLang = Lang.localeDictionary["flash:1382952379728"];

    public ShopWindowDataParser()
    {
        _spriteManager = SpriteManager.instance;
        _storageData = GameData.GetModel<StorageDataModel>();
        _shopData = GameData.GetModel<ShopDataModel>();
        _stock = Stock.instance;
        _unitsManager = UnitsManager.instance;
        _unlockerService = ShopItemsUnlockerService.Instance;

        // The current world name must parse as an int, since it selects the land whose Shop table
        // IsAvalilableInCurrentWorld searches.
        int worldId = int.Parse(WorldManager.instance.currentWorldName);
        _currentWorldShopitems = GameData.GetModel<LandsDataModel>().GetLand(worldId).Shop;
    }



    public List<ShopWindowItemData> ParseToShopWindowItemData(ShopData[] itemsToParse = null)
    {
        // With no argument, every shop record from the shop model is parsed.
        itemsToParse = itemsToParse ?? _shopData.ShopItems;

        List<ShopWindowItemData> parsedList = new List<ShopWindowItemData>();
        Dictionary<ShopWindowTabType, List<ShopWindowItemData>> lockedByLvlItems = new Dictionary<ShopWindowTabType, List<ShopWindowItemData>>();
        Dictionary<ShopWindowTabType, int> lockedByLeveTypekDiff = new Dictionary<ShopWindowTabType, int>();

        int minLockedByLevelDiff = 10000;

        foreach (ShopData shopItem in itemsToParse)
        {
            ShopWindowItemData itemData;

            StorageData storageData = _storageData.GetData(shopItem.Sid);

            Sprite sprite = _spriteManager.GetSprite(shopItem.Sid);
            string name = Lang.localeDictionary[storageData.Title];
            int itemSid = shopItem.Sid;

            ShopWindowTabType tab = shopItem.Tab;

            int requiredLevel;
            int price;
            int currency;
            int unlockPrice;
            int isBought;
            // isBought receives the owned count, not a flag; the return value says whether all
            // instances are owned.
            bool isMaximumBought = ParseInstance(shopItem, out isBought, out requiredLevel, out price, out currency, out unlockPrice);
            // Each item gets a new key, so each price decrypts only with the key stored in its own
            // data.
            int xorKey = XOREncryptor.CreateXORKey();
            


            // The locked check comes before all other states. An item that
            // ShopItemsUnlockerService has recorded skips this branch even below the required
            // level.
            if (UserManager.instance.userLevel < requiredLevel && !_unlockerService.IsUnlocked(itemSid))
            {
                itemData = new ShopItemLockedData
                {
                    Sid = itemSid,
                    Tab = tab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = sprite,
                    XOR = xorKey,
                    PriceInGems = XOREncryptor.EncryptValue(unlockPrice, xorKey),
                    OpenText = openLang,
                    RequiredLeveltext = this.requiredLevel.Replace("%d", requiredLevel.ToString())

                };
                int levelDiff = requiredLevel - UserManager.instance.userLevel;

                // For each tab only the locked items nearest the player's level are kept: an equal
                // difference joins the list, a smaller one replaces it and a larger one is
                // dropped. For example, differences 3, 1, 2, 1 in one tab leave the two items at
                // difference 1.
                if (lockedByLvlItems.ContainsKey(tab))
                {
                    if (lockedByLeveTypekDiff[tab] == levelDiff)
                        lockedByLvlItems[tab].Add(itemData);

                    if (lockedByLeveTypekDiff[tab] > levelDiff)
                    {
                        lockedByLvlItems[tab] = new List<ShopWindowItemData>();
                        lockedByLvlItems[tab].Add(itemData);
                        lockedByLeveTypekDiff[tab] = levelDiff;
                    }
                }
                else
                {
                    lockedByLvlItems.Add(tab, new List<ShopWindowItemData>());
                    lockedByLvlItems[tab].Add(itemData);
                    lockedByLeveTypekDiff.Add(tab, levelDiff);

                }


            }
            else if (!IsAvalilableInCurrentWorld(itemSid))
            {
                // Only items that are not level-locked reach this branch. Availability is tested
                // before ownership, so an item missing from this world shows as findable even when
                // fully bought.
                itemData = new ShopItemFindData
                {
                    Sid = itemSid,
                    Tab = tab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = sprite,
                    FindBtnText = this.findLang
                };
                parsedList.Add(itemData);
            }
            else if (isMaximumBought)
            {
                itemData = new ShopItemBoughtData
                {
                    Sid = itemSid,
                    Tab = tab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = sprite,
                    BoughtText = boughtLang,
                    CurrentCount = isBought,
                    TotalCount = shopItem.Instance.Length
                };
                parsedList.Add(itemData);
            }
            else if (storageData.Type == "golden" || storageData.Type == "walkgolden")
            {
                // Golden and walkgolden storage types get a time label: BonusTime is divided by 60
                // twice, so 7200 gives "2" followed by the hours caption.
                itemData = new ShopItemGoldenData
                {
                    Sid = itemSid,
                    Tab = tab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = sprite,
                    Price = XOREncryptor.EncryptValue(price, xorKey),
                    XORKey = xorKey,
                    BuyBtnText = buyLang,
                    TimeLeft = (shopItem.BonusTime / 60 / 60).ToString() + hoursLang,
                    Currency = currency,
                    CurrentCount = isBought,
                    TotalCount = shopItem.Instance.Length
                };
                parsedList.Add(itemData);
            }
            else
            {
                itemData = new ShopItemBuyData
                {
                    Sid = itemSid,
                    Tab = tab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = sprite,
                    Price = XOREncryptor.EncryptValue(price, xorKey),
                    XORKey = xorKey,
                    BuyBtnText = buyLang,
                    Currency = currency,
                    CurrentCount = isBought,
                    TotalCount = shopItem.Instance.Length
                };
                // Only this branch replaces an earlier entry with the same sid, so a sid repeated
                // in the input leaves a single buy entry, the one parsed last.
                var item = parsedList.Find(item1 => item1.Sid == itemData.Sid);
                if (item != null)
                {
                    int index = parsedList.IndexOf(item);
                    parsedList[index] = itemData;
                }
                else
                {
                    parsedList.Add(itemData);
                }
            }
        }

        // Locked items are appended after all other items, grouped by tab in dictionary order.
        foreach (ShopWindowTabType tabType in lockedByLvlItems.Keys)
        {
            parsedList.AddRange(lockedByLvlItems[tabType]);
        }


        return parsedList;
    }

    private bool IsAvalilableInCurrentWorld(int sid)
    {
        // Every inner table of the world's shop data is searched; the last one that contains the
        // sid decides, and only the value 1 means available. A sid found in none of them is
        // unavailable.
        bool inCurrentWorld = false;
        foreach (KeyValuePair<int, DictInt_Int> item in _currentWorldShopitems)
        {
            if (item.Value.ContainsKey(sid))
            {
                inCurrentWorld = item.Value[sid] == 1;
            }
        }
        return inCurrentWorld;
    }

    /// <summary>
    /// Chooses the instance that applies to the next purchase and returns whether none are left.
    /// </summary>
    private bool ParseInstance(ShopData shopItem, out int itemCount, out int requiredLvl, out int price, out int currency, out int unlockPrice)
    {
        string itemType = _storageData.GetData(shopItem.Sid).Type;

        string[] countedTypes = { "building", "hut", "mining" };
        // Types other than building, hut and mining are not counted. The first instance always
        // applies, the count is -1 and the item is never fully bought.
        if (!countedTypes.Contains(itemType))
        {//do not counts resources
            ShopItemInstance instance = shopItem.Instance.First();
            requiredLvl = instance.RequiredLevel;
            price = instance.BuyPrice;
            currency = instance.BuyCurrency;
            unlockPrice = instance.UnlockPrice;
            itemCount = -1;
            return false;
        }
        else
        {
            // The owned count is the UnitsManager count plus the Stock material count for the sid.
            itemCount = _unitsManager.GetCount(shopItem.Sid) + _stock.GetMaterialCount(shopItem.Sid);
        }

        if (itemCount > shopItem.Instance.Length)
        {
            // A count above the number of instances is only logged, and the item still counts as
            // bought.
            DebugLogger.Log("Some problems with ShopWindowDataParser, SID= " + shopItem.Sid);
        }

        // With 3 instances and 1 owned, Instance[1] supplies the level and prices; with 3 owned
        // the item is bought and every output is 0.
        bool isBought = itemCount >= shopItem.Instance.Length;


        if (!isBought)
        {
            requiredLvl = shopItem.Instance[itemCount].RequiredLevel;
            price = shopItem.Instance[itemCount].BuyPrice;
            currency = shopItem.Instance[itemCount].BuyCurrency;
            unlockPrice = shopItem.Instance[itemCount].UnlockPrice;
        }
        else
        {
            requiredLvl = 0;
            price = 0;
            currency = 0;
            unlockPrice = 0;
        }

        return isBought;
    }

    public ShopWindowItemData UpdateItem(int sid)
    {
        // Every branch adds a single record to the result, locked ones after the loop, so the
        // one-item list holds this sid's entry.
        ShopData shopData = _shopData.GetShopItemData(sid);
        List<ShopWindowItemData> items = ParseToShopWindowItemData(new ShopData[] { shopData });
        return items.Find(item => item.Sid == sid);
    }
}
