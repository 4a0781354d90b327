/*
 * Declares the big sale product types, each named after its own field through GetPropName.
 * BigSale100 gives IapName "100_bigsale", which GetTypeForStatistics reduces to "bigsale";
 * SalesManagerBridge uses that word to send a purchase to BuyBigsale. Renaming a field changes the
 * product name.
 */
using IAPSystem;

namespace IAPSystem.IapTypes
{
    public static class IapBigSalesTypes
    {
       public static IapType BigSale2 = new IapType(IapExtensions.GetPropName(() => BigSale2));
       public static IapType BigSale5 = new IapType(IapExtensions.GetPropName(() => BigSale5));
       public static IapType BigSale8 = new IapType(IapExtensions.GetPropName(() => BigSale8));
       public static IapType BigSale10 = new IapType(IapExtensions.GetPropName(() => BigSale10));
       public static IapType BigSale15 = new IapType(IapExtensions.GetPropName(() => BigSale15));
       public static IapType BigSale20 = new IapType(IapExtensions.GetPropName(() => BigSale20));
       public static IapType BigSale35 = new IapType(IapExtensions.GetPropName(() => BigSale35));
       public static IapType BigSale50 = new IapType(IapExtensions.GetPropName(() => BigSale50));
       public static IapType BigSale70 = new IapType(IapExtensions.GetPropName(() => BigSale70));
       public static IapType BigSale100 = new IapType(IapExtensions.GetPropName(() => BigSale100));
    }
}
