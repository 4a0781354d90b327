/*
 * Serializable shop entry: an item SID, its tab and get method, sort orders, a new flag, and an
 * array of ShopItemInstance rows, each holding currency, price, required level and unlock price.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace GameDataModel {
    [Serializable]
    public class ShopData {
        public int Sid;
        public ShopWindowTabType Tab;
        public ShopItemInstance[] Instance;
        public int BonusTime;
        public bool IsNew;
        public int NewSortingOrder;
        public int UsualSortingOrder;
        public ShopItemGetMethod GetMethod;
    }

    [Serializable]
    public class ShopItemInstance {
        public int BuyCurrency;
        public int BuyPrice;
        public int RequiredLevel;
        public int UnlockPrice;
    }
}
