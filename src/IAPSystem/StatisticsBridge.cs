/*
 * Static purchase statistics helpers: parsing a price from its text, and mapping item type names
 * to reward type names.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using IAPSystem;

namespace IAPSystem
{
    public static class StatisticsBridge
    {
        public static void BuyLocalServerIap(IapItem item)
        {
            int bonus = item.Bonus ? 1 : 0;
            var currencyName = item.CurType.IapName;
        }

        public static double GetDoublePrice(string doublePriceStr)
        {
            // Takes the first decimal number in the text. For example, US$ 4.99 matches 4.99 and
            // parses to 4.99.
            var matches = Regex.Match(doublePriceStr, @"(?:\d*\.)?\d+");
            var doubleString = matches.Value;
            // The invariant culture keeps the dot as the decimal separator. Text with no digits
            // leaves an empty match, and double.Parse then throws FormatException.
            var doubleResult = double.Parse(doubleString, CultureInfo.InvariantCulture);
            return doubleResult;
        }

        private static string GetTypeOfIap(IapItem item)
        {
            var name = item.CurType.GetIapTypeName();
            var type = string.Empty;
            // Same mapping as OrderData.GetTypeOfIap; an unknown name gives an empty string.
            switch (name)
            {
                case "Coins":
                    type = "Coins";
                    break;
                case "Gems":
                    type = "Reals";
                    break;
                case "Actions":
                    type = "Promo";
                    break;
                case "BigSale":
                    type = "Bigsales";
                    break;
            }

            return type;
        }
    }
}
