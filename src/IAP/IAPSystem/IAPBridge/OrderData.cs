/*
 * Describes one purchase for statistics and rewards: type, position, bonus flag, market id and
 * price. The IapItem constructor fills it when buying. It is then serialized as the developer
 * payload, and RewardController rebuilds it from that JSON through the parameterless constructor.
 */
using IAPSystem;

namespace IAP.IAPSystem.IAPBridge
{
    public class OrderData
    {
        public string type;
        public string pos;
        public string subpos;
        public string id;
        public int bonus;
        public string marketId;
        public double cost;
        public string currency;

        public OrderData()
        {
        }

        public OrderData(IapItem iapItem)
        {
            type = GetTypeOfIap(iapItem);
            pos = iapItem.ActionId;
            subpos = iapItem.ActionSubId;
            // When the item has no store entry, cost stays 0 and currency stays null.
            GetProductStoreInfo(iapItem);
            id = string.Empty;
            // Bonus is stored as 1 or 0; the reward code tests it with == 1.
            bonus = iapItem.Bonus ? 1 : 0;
            marketId = iapItem.CurType.IapName;
        }

        private void GetProductStoreInfo(IapItem iapItem)
        {
            var productStore = iapItem.GetProductStoreItem();
            if (productStore == null) return;
            cost = productStore.PriceDoubleText;
            currency = productStore.PriceCurrencyCode;
        }

        public static string GetTypeOfIap(IapItem item)
        {
            var name = item.CurType.GetIapTypeName();
            var type = string.Empty;
            // Maps the item's type name to the type names that RewardFactory.GetModel switches on:
            // Gems becomes Reals, Actions becomes Promo and BigSale becomes Bigsales. Any other
            // name gives an empty string, which the factory sends to its default model.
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

        public override string ToString()
        {
            var result = "{id:" + id +
                         " marketId:" + marketId +
                         " type:" + type +
                         " pos:" + pos +
                         " subpos:" + subpos +
                         " bonus:" + bonus +
                         " cost:" + cost +
                         " currency:" + currency +
                         "}";
            return result;
        }
    }
}
