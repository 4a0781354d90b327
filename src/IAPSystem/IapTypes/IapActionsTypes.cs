/*
 * Declares the action offer product types. Each field's IapType is built from the field's own
 * name, so renaming a field changes its product name: Actions5 gives IapName "5_actions".
 * GetStaticTypes finds these fields by reflection.
 */
using IAPSystem;

namespace IAPSystem.IapTypes
{
    public static class IapActionsTypes
    {
       public static IapType Actions1 = new IapType(IapExtensions.GetPropName(() => Actions1));
       public static IapType Actions2 = new IapType(IapExtensions.GetPropName(() => Actions2));
       public static IapType Actions3 = new IapType(IapExtensions.GetPropName(() => Actions3));
       public static IapType Actions5 = new IapType(IapExtensions.GetPropName(() => Actions5));
       public static IapType Actions10 = new IapType(IapExtensions.GetPropName(() => Actions10));
       public static IapType Actions15 = new IapType(IapExtensions.GetPropName(() => Actions15));
       public static IapType Actions20 = new IapType(IapExtensions.GetPropName(() => Actions20));
    }
}
