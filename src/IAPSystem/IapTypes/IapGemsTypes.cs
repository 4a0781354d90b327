/*
 * Declares the gem product types, each named after its own field, so Gems50 gives IapName
 * "50_gems". GetStaticTypes lists them by reflection.
 */
using IAPSystem;

namespace IAPSystem.IapTypes
{
    public static class IapGemsTypes
    {
       public static IapType Gems3 = new IapType(IapExtensions.GetPropName(() => Gems3));
       public static IapType Gems5 = new IapType(IapExtensions.GetPropName(() => Gems5));
       public static IapType Gems10 = new IapType(IapExtensions.GetPropName(() => Gems10));
       public static IapType Gems20 = new IapType(IapExtensions.GetPropName(() => Gems20));
       public static IapType Gems50 = new IapType(IapExtensions.GetPropName(() => Gems50));
       public static IapType Gems100 = new IapType(IapExtensions.GetPropName(() => Gems100));

    }   
}
