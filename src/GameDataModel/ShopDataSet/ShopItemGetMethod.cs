/*
 * How a shop item is obtained: bought, or paid for in event currency.
 */
namespace GameDataModel
{
    public enum ShopItemGetMethod{Buy,EventCurrency}
}
