/*
 * Builds the shop item list from a JSON object with a "storage" section of items keyed by numeric
 * ID and an "updates" section whose last entry marks new items. Parse walks the IDs in numeric
 * order and drops hidden items, Material items and items with no tab. For each kept item it fills
 * a ShopData with its tab, new-item flags, sorting order, purchase instances and bonus time, then
 * stores the list sorted by UsualSortingOrder. GetTabType maps a market code to a shop tab, and
 * GetInstance with ParseInstance turns price or per-level cost data into ShopItemInstance arrays.
 * GetShopItemData looks up entries in the stored array.
 */
using System.Linq;

namespace GameDataModel
{
    using System;
    using System.Collections.Generic;
    using LitJson;
    using UnityEngine;

    public class ShopDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        public ShopData[] ShopItems;

        /// <summary>
        /// Source JSON for Parse, which reads it as is, so it must hold the storage and updates
        /// sections before Parse runs.
        /// </summary>
        private JsonData jsonData;

        public ShopData GetShopItemData(int sid)
        {
            // SingleOrDefault gives the default value when no item has this Sid and throws
            // InvalidOperationException if several items do.
            return ShopItems.SingleOrDefault(shi => shi.Sid == sid);
        }

        public void UpdateObject()
        {
        }

        public void Parse()
        {
            JsonData jsonData = this.jsonData;

            var storage = jsonData["storage"];
            // Keys.Last is the last key in the object's order, not the largest number, so the
            // final listed update decides which items count as new.
            string updatesMax = jsonData["updates"].Keys.Last();
            var updatesJson = jsonData["updates"][updatesMax]["items"];
            var shopItems = new List<ShopData>();
            // IDs are walked from 1 up to the largest numeric key, skipping gaps: for keys "1",
            // "3" and "7" the loop visits 1, 3 and 7 in that order. A non-numeric key makes
            // int.Parse throw.
            for (int maxSid = storage.Keys.Max(k => int.Parse(k.ToString())), i = 1; i <= maxSid; i++)
            {
                if (!storage.Keys.Contains(i.ToString()))
                {
                    continue;
                }

                var currentItem = storage[i.ToString()];

                // if element is not VISIBLE - skip to next element 
                if (currentItem["visible"].ToString() == "0" || currentItem["type"].ToString() == "Material")
                {
                    continue;
                }

                var si = new ShopData();

                if (currentItem.Keys.Contains("getMethod"))
                {
                    si.GetMethod = (ShopItemGetMethod)int.Parse(currentItem["getMethod"].ToString());
                }

                // An empty market string falls back to the enum's default value, which GetTabType
                // then maps like any other code.
                var marketType = currentItem["market"].ToString() == string.Empty ? default(MarketType) : (MarketType)int.Parse(currentItem["market"].ToString());

                // Items whose market gives no tab are dropped just below unless their GetMethod is
                // EventCurrency, so event-currency items are kept with Tab None.
                si.Tab = this.GetTabType(marketType);

                // if element is from Event market and not EventCurrency
                if (si.GetMethod != ShopItemGetMethod.EventCurrency && si.Tab == ShopWindowTabType.None)
                {
                    continue;
                }

                // An item is new when its ID is a key of the latest update's items, and the value
                // stored there becomes NewSortingOrder.
                si.IsNew = updatesJson.Keys.Contains(i.ToString());

                if (si.IsNew)
                {
                    si.NewSortingOrder = int.Parse(updatesJson[i.ToString()].ToString());
                }

                si.Sid = i;
                // An empty order string gives 1.
                si.UsualSortingOrder = string.IsNullOrEmpty(currentItem["order"].ToString()) ? 1 : int.Parse(currentItem["order"].ToString());

                // get instance param for each item in Parse() method
                si.Instance = this.GetInstance(currentItem);

                // The time field is optional; when it is absent or empty, BonusTime keeps its
                // default.
                if (currentItem.Keys.Contains("time") && !string.IsNullOrEmpty(currentItem["time"].ToString()))
                {
                    si.BonusTime = int.Parse(currentItem["time"].ToString());
                }

                shopItems.Add(si);
            }

            // OrderBy is stable, so items with equal UsualSortingOrder keep their ascending ID
            // order.
            this.ShopItems = shopItems.OrderBy(item => item.UsualSortingOrder).ToArray();

            Debug.Log("Shop data SO was updated");
        }

        /// <summary>
        /// Maps five market codes to shop tabs; any other code gives None.
        /// </summary>
        private ShopWindowTabType GetTabType(MarketType marketType)
        {
            var result = ShopWindowTabType.None;

            switch (marketType)
            {
                case MarketType.FruitPlants:
                    result = ShopWindowTabType.Plant;
                    break;
                case MarketType.Production:
                    result = ShopWindowTabType.Buildings;
                    break;
                case MarketType.Decor:
                    result = ShopWindowTabType.Decor;
                    break;
                case MarketType.Resources:
                    result = ShopWindowTabType.Resources;
                    break;
                case MarketType.Important:
                    result = ShopWindowTabType.Important;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds one instance per entry of instance.level, reading level and cost under 1-based
        /// string keys, so a count of 3 expects keys "1", "2" and "3" in both. UnlockPrice copies
        /// RequiredLevel. The first key of each cost object is the currency ID and its value is the
        /// price, so {"2":"150"} gives BuyCurrency 2 and BuyPrice 150.
        /// </summary>
        private ShopItemInstance[] ParseInstance(JsonData data)
        {
            var instance = data["instance"];

            ShopItemInstance[] shopItemNstance = new ShopItemInstance[instance["level"].Count];

            for (int i = 0; i < shopItemNstance.Length; i++)
            {
                shopItemNstance[i] = new ShopItemInstance();

                shopItemNstance[i].RequiredLevel = int.Parse(instance["level"][(i + 1).ToString()].ToString());
                shopItemNstance[i].UnlockPrice = shopItemNstance[i].RequiredLevel;

                var cost = instance["cost"][(i + 1).ToString()];

                shopItemNstance[i].BuyCurrency = int.Parse(cost.Keys.First());
                shopItemNstance[i].BuyPrice = int.Parse(cost[shopItemNstance[i].BuyCurrency.ToString()].ToString());
            }

            return shopItemNstance;
        }

        /// <summary>
        /// Uses per-level instance data when present. Otherwise it builds one instance from
        /// "price", or else from "require", both in the same first-key currency format. With
        /// neither, BuyCurrency and BuyPrice keep their defaults, and level is read only when it is
        /// present and non-empty.
        /// </summary>
        private ShopItemInstance[] GetInstance(JsonData data)
        {
            if (data.Keys.Contains("instance"))
            {
                return this.ParseInstance(data);
            }
            else
            {
                var price = new ShopItemInstance();

                if (data.Keys.Contains("price"))
                {
                    var cost = data["price"];

                    price.BuyCurrency = int.Parse(cost.Keys.First());
                    price.BuyPrice = int.Parse(cost[price.BuyCurrency.ToString()].ToString());
                }
                else if (data.Keys.Contains("require"))
                {
                    var cost = data["require"];

                    price.BuyCurrency = int.Parse(cost.Keys.First());
                    price.BuyPrice = int.Parse(cost[price.BuyCurrency.ToString()].ToString());
                }

                if (data.Keys.Contains("level") && !string.IsNullOrEmpty(data["level"].ToString()))
                {
                    price.RequiredLevel = int.Parse(data["level"].ToString());
                    price.UnlockPrice = price.RequiredLevel;
                }

                return new ShopItemInstance[] { price };
            }
        }
    }
}
