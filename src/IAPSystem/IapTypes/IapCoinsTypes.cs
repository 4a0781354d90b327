/*
 * Declares the coin product types, each named after its own field, so Coins49 gives IapName
 * "49_coins". GetStaticTypes includes them through reflection.
 */
using IAPSystem;

namespace IAPSystem.IapTypes
{
    public static class IapCoinsTypes
    {
       public static IapType Coins2 = new IapType(IapExtensions.GetPropName(() => Coins2));
       public static IapType Coins6 = new IapType(IapExtensions.GetPropName(() => Coins6));
       public static IapType Coins9 = new IapType(IapExtensions.GetPropName(() => Coins9));
       public static IapType Coins20 = new IapType(IapExtensions.GetPropName(() => Coins20));
       public static IapType Coins49 = new IapType(IapExtensions.GetPropName(() => Coins49));
       public static IapType Coins101 = new IapType(IapExtensions.GetPropName(() => Coins101));
    }   
}
