/*
 * Turns shop entries into display records for the shop window. For each entry it reads the storage
 * record, icon and localized title, then asks ParseInstance which purchase slot comes next and
 * what it costs. Each entry then becomes one of four kinds: locked, bought, golden or ordinary
 * buy. Prices are stored XOR-encrypted, with a new key made per entry and kept beside the price.
 * Locked entries are not added as they arrive: they are held per tab, and only those with the
 * smallest level gap are appended after all other records. UpdateItem runs a single entry through
 * the same path.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using UnityEngine;

public class MGGalaxyShopWindowDataParser : IShopWindowDataParser
{
    /// <summary>
    /// Localized labels are read once, when the parser is constructed, so these keys must already
    /// exist in the locale dictionary at that point.
    /// </summary>
    private readonly string findLang = Lang.localeDictionary["flash:1512401255942"];
    private readonly string openLang = Lang.localeDictionary["flash:1382952379890"];
    private readonly string buyLang = Lang.localeDictionary["flash:1382952379751"];
    private readonly string requiredLevel = Lang.localeDictionary["flash:1382952380085"];
    private readonly string boughtLang = Lang.localeDictionary["flash:1403518557570"];
    private readonly string hoursLang = Lang.localeDictionary["flash:1382952379728"];

    private readonly SpriteManager _spriteManager;
    private readonly GameDataModel.StorageDataModel _storageData;
    private readonly Stock _stock;
    private readonly UnitsManager _unitsManager;
    private readonly GameDataModel.ShopDataModel _shopData;
    private readonly ShopItemsUnlockerService _unlockerService;
    private readonly DictInt_DictIntInt _currentWorldShopitems;

    private const int CRAFT_LEVEL_DELTA = 1;

    /// <summary>
    /// Singletons and data models are captured once and used for the whole life of the parser.
    /// </summary>
    public MGGalaxyShopWindowDataParser()
    {
        _spriteManager = SpriteManager.instance;
        _storageData = GameData.GetModel<GameDataModel.StorageDataModel>();
        _shopData = GameData.GetModel<GameDataModel.ShopDataModel>();
        _stock = Stock.instance;
        _unitsManager = UnitsManager.instance;
        _unlockerService = ShopItemsUnlockerService.Instance;
    }
    
    /// <summary>
    /// With no argument the whole shop list is parsed. Unlocked records keep input order, and the
    /// held-back locked records come last.
    /// </summary>
    public List<ShopWindowItemData> ParseToShopWindowItemData(GameDataModel.ShopData[] itemsToParse = null)
    {
        itemsToParse = itemsToParse ?? _shopData.ShopItems;
        var itemsList = new List<ShopWindowItemData>();
        var closedTabsDictionary = new Dictionary<ShopWindowTabType, List<ShopWindowItemData>>();
        var closedTabsLvl = new Dictionary<ShopWindowTabType, int>();
        var secondSortingOrder = 10000;

        foreach (var shopItem in itemsToParse)
        {
            ShopWindowItemData itemData;
            var storageData = _storageData.GetData(shopItem.Sid);

            var ico = _spriteManager.GetSprite(shopItem.Sid);
            var name = Lang.localeDictionary[storageData.Title];
            var sid = shopItem.Sid;
            var currentTab = ShopWindowTabType.Important;

            int currentItemsCount, requiredLvl, price, currency, unlockPrice;
            // The out values describe the next purchasable slot of the entry. For a fully bought
            // material entry they are all zero.
            var isBought = ParseInstance(shopItem, out currentItemsCount, out requiredLvl, out price, out currency, out unlockPrice);
            // The key is stored in the record next to the encrypted price so the view can decrypt
            // the price with it.
            var xor = XOREncryptor.CreateXORKey();

            // Example: user level 5, required level 8 and not unlocked by the service gives a
            // locked record with a level gap of 3. A bought entry has required level 0, so it
            // never lands here.
            if (UserManager.instance.userLevel < requiredLvl && !_unlockerService.IsUnlocked(sid))
            {
                itemData = new ShopItemLockedData
                {
                    Sid = sid,
                    Tab = currentTab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = ico,
                    XOR = xor,
                    PriceInGems = XOREncryptor.EncryptValue(unlockPrice, xor),
                    OpenText = openLang,
                    RequiredLeveltext = requiredLevel.Replace("%d", requiredLvl.ToString()),
                };

                var deltaLvl = requiredLvl - UserManager.instance.userLevel;

                // Keeps only the locked records with the smallest gap in each tab. Example: gaps
                // 3, 2, 2, 5 arrive in that order. The 3 starts the list, the first 2 replaces it,
                // the second 2 joins it, and the 5 is dropped. Result: the two gap-2 items.
                if (closedTabsDictionary.ContainsKey(currentTab))
                {
                    if (closedTabsLvl[currentTab] == deltaLvl)
                    {
                        closedTabsDictionary[currentTab].Add(itemData);
                    }

                    if (closedTabsLvl[currentTab] > deltaLvl)
                    {
                        closedTabsDictionary[currentTab] = new List<ShopWindowItemData> {itemData};
                        closedTabsLvl[currentTab] = deltaLvl;
                    }
                }
                else
                {
                    closedTabsDictionary.Add(currentTab, new List<ShopWindowItemData> {itemData});
                    closedTabsLvl.Add(currentTab, deltaLvl);
                }
            }
            else if (isBought)
            {
                itemData = new ShopItemBoughtData
                {
                    Sid = sid,
                    Tab = currentTab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = ico,
                    BoughtText = boughtLang,
                    CurrentCount = currentItemsCount,
                    TotalCount = shopItem.Instance.Length
                };
                itemsList.Add(itemData);
            }
            else if (storageData.Type == "golden" || storageData.Type == "walkgolden")
            {
                // Golden and walkgolden storage types add a remaining-time label. BonusTime is
                // divided by 3600, so 7200 gives "2" followed by the hours label.
                itemData = new ShopItemGoldenData
                {
                    Sid = sid,
                    Tab = currentTab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = ico,
                    Price = XOREncryptor.EncryptValue(price, xor),
                    XORKey = xor,
                    BuyBtnText = buyLang,
                    TimeLeft = (shopItem.BonusTime / 60 / 60) + hoursLang,
                    Currency = currency,
                    CurrentCount = currentItemsCount,
                    TotalCount = shopItem.Instance.Length
                };
                itemsList.Add(itemData);
            }
            else
            {
                itemData = new ShopItemBuyData
                {
                    Sid = sid,
                    Tab = currentTab,
                    Name = name,
                    IsNew = shopItem.IsNew,
                    NewTabSortingOrder = shopItem.NewSortingOrder,
                    Ico = ico,
                    Price = XOREncryptor.EncryptValue(price, xor),
                    XORKey = xor,
                    BuyBtnText = buyLang,
                    Currency = currency,
                    CurrentCount = currentItemsCount,
                    TotalCount = shopItem.Instance.Length
                };
                // Only ordinary buy records replace an earlier record with the same sid. Bought
                // and golden records are always appended, so duplicate sids in the input stay
                // duplicated for them.
                var itemIndex = itemsList.FindIndex(item => item.Sid == itemData.Sid);

                if (itemIndex != -1)
                {
                    itemsList[itemIndex] = itemData;
                }
                else
                {
                    itemsList.Add(itemData);
                }
            }
        }

        // Locked records go after every unlocked one.
        foreach (var tab in closedTabsDictionary.Keys)
        {
            itemsList.AddRange(closedTabsDictionary[tab]);
        }

        return itemsList;
    }

    /// <summary>
    /// Returns true when every slot in Instance is already owned. Entries whose storage type is not
    /// building, hut or mining always use the first slot and report a count of -1. Instance must
    /// therefore be non-empty, or First throws.
    /// </summary>
    private bool ParseInstance(
        GameDataModel.ShopData shopItem, 
        out int itemCount, 
        out int requiredLvl, 
        out int price, 
        out int currency, 
        out int unlockPrice)
    {
        var storageData = _storageData.GetData(shopItem.Sid);
        var materialTypes = new[] {"building", "hut", "mining"};
        var hasMaterialType = materialTypes.Contains(storageData.Type);

        if (!hasMaterialType)
        {
            var instanceData = shopItem.Instance.First();

            requiredLvl = instanceData.RequiredLevel;
            price = instanceData.BuyPrice;
            currency = instanceData.BuyCurrency;
            unlockPrice = instanceData.UnlockPrice;
            
            itemCount = -1;
            return false; 
        }

        // The owned count adds units placed in the world to the copies held in stock.
        itemCount = _unitsManager.GetCount(shopItem.Sid) + _stock.GetMaterialCount(shopItem.Sid);

        // An owned count above the slot count is only logged. The entry is still treated as
        // bought.
        if (itemCount > shopItem.Instance.Length)
        {
            DebugLogger.Log(null, "Some problems with ShopWindowDataParser, SID= " + shopItem.Sid);
        }

        // Example: 3 slots and 1 owned means not bought, so the price comes from the slot at index
        // 1. With 3 owned it is bought and all out values are zero.
        var isBought = itemCount >= shopItem.Instance.Length;

        if (!isBought)
        {
            requiredLvl = shopItem.Instance[itemCount].RequiredLevel;
            price = shopItem.Instance[itemCount].BuyPrice;
            currency = shopItem.Instance[itemCount].BuyCurrency;
            unlockPrice = shopItem.Instance[itemCount].UnlockPrice;
        }
        else
        {
            // Zero required level keeps a bought entry out of the locked branch in the caller.
            requiredLvl = 0;
            price = 0;
            currency = 0;
            unlockPrice = 0;
        }
        return isBought;
    }

    /// <summary>
    /// A single entry always yields its record, even when locked, because it forms its own locked
    /// group. Find returns null only if the sid does not match the resulting record.
    /// </summary>
    public ShopWindowItemData UpdateItem(int sid)
    {
        return ParseToShopWindowItemData(new[] { _shopData.GetShopItemData(sid) }).Find(item => item.Sid == sid);
    }
}
