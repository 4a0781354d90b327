/*
 * Turns store product data into IapProductStoreItem objects and looks up display prices by product
 * name. Lookups search the manager's product list for the first matching ProductId and return its
 * formatted price. When no product matches, a price is derived from the digits in the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
    public static class IapProductStoreExtension
    {
        public static string GetSimpleCostPrice(this IIapItem item)
        {
            var itemType = item.GetIapType().IapName;
            var name = GetCostPrice(itemType);
            return name;
        }

        public static string GetAdditionalCostPrice(this IIapOldPrice itemOldPrice)
        {
            var itemType = itemOldPrice.GetOldPriceType().IapName;
            var name = GetCostPrice(itemType);
            return name;
        }
        
        public static string GetCostPrice(string name)
        {
            string str = string.Empty;
            var list = IapManager.Instance.GetIapProducts();

            foreach (IapProductStoreItem info in list)
            {
                if (info.ProductId != name)
                {
                    continue;
                }
                str = info.PriceWithFormat;
                break;
            }
            // PriceWithFormat is never empty for a product built by the constructor, so this
            // fallback applies only when no product matches.
            if (str == string.Empty)
            {
                str = GetDefaultName(name);
            }
            return str;
        }

        private static string GetDefaultName(string str)
        {
            // Keeps only the digits and subtracts 0.01. Example: "5_actions" gives 5, then 4.99,
            // then "4.99$". A name with no digits leaves an empty string, and int.Parse throws
            // FormatException.
            string originalStr = Regex.Replace(str, @"[^\d]", string.Empty);
            var intValue = int.Parse(originalStr);
            var rezultValue = intValue - 0.01f;
            var rezultStr = rezultValue + "$";
            return rezultStr;
        }

        public static IapProductStoreItem GetProductStoreItem(this IapItem item)
        {
            var name = item.CurType.IapName;
            var list = IapManager.Instance.GetIapProducts();
            // Returns null when no product has this name.
            var defaultItem = list.FirstOrDefault(prodItem => prodItem.ProductId == name);
            return defaultItem;
        }
    }

    public class IapProductStoreItem
    {
        public string Price { get; private set; }

        public string PriceCurrencyCode { get; private set; }

        public string PriceWithFormat { get; private set; }
        
        public double PriceDoubleText { get; private set; }
      
        public long PriceAmountMicros { get; private set; }

        public string ProductId { get; private set; }

        /// <summary>
        /// Missing keys leave the string properties null and the micros at 0; both price texts are
        /// still built from whatever was read.
        /// </summary>
        public IapProductStoreItem(IDictionary<string, object> jsonData)
        {
            if (jsonData.ContainsKey("price"))
            {
                this.Price = jsonData["price"] as string;
            }
            if (jsonData.ContainsKey("price_currency_code"))
            {
                this.PriceCurrencyCode = jsonData["price_currency_code"] as string;
            }
            if (jsonData.ContainsKey("productId"))
            {
                this.ProductId = jsonData["productId"] as string;
            }
            if (jsonData.ContainsKey("price_amount_micros"))
            {
                // Only a boxed long passes this cast; any other numeric type gives null and leaves
                // the micros at 0.
                var value = jsonData["price_amount_micros"] as long?;
                if (value.HasValue)
                {
                    PriceAmountMicros = value.Value;
                }
            }
            FormatPriceText();
            GetPriceDoubleText();
        }

        private void FormatPriceText()
        {
            var str = string.Empty;
            // Micros are millionths of the unit. Example: 4990000 with code "USD" gives "4.99
            // USD"; missing data gives "0 " plus the code.
            var value = PriceAmountMicros / 1000000f;
            str = $"{value} {PriceCurrencyCode}";
            PriceWithFormat = str;
        }

        private void GetPriceDoubleText()
        {
            var value = PriceAmountMicros / 1000000f;
            // The float is widened to double before rounding. Example: 4.99f widens to about
            // 4.98999977 and rounds to 4.99.
            PriceDoubleText = Math.Round(value, 2);
            Debug.Log($"FromIapProductStoreItem50 {value} : {PriceAmountMicros}:{PriceDoubleText}");
        }
        
        
    }
}
