/*
 * Passes UnitPool's all-units-loaded signal on as StockLoadFinish. Handlers are kept in a private
 * event, and the custom add accessor ties UnitPool to the relay.
 */
namespace IAPSystem
{
public static class IapWorldLoader {  

    public static event System.Action StockLoadFinish
    {
        add
        {
            _stockLoadFinish += value;
            // Subscribing also hooks UnitPool.OnAllUnitsLoad, once only; removing a handler leaves that
            // hook in place.
            UnitPool.OnAllUnitsLoad -= UnitPoolOnOnAllUnitsLoad;
            UnitPool.OnAllUnitsLoad += UnitPoolOnOnAllUnitsLoad;
        }
        remove { _stockLoadFinish -= value; }
    }

    private static event System.Action _stockLoadFinish;

    static void UnitPoolOnOnAllUnitsLoad()
    {
        StockLoadFinishHandler();
    }

    static void StockLoadFinishHandler()
    {
        // The delegate is copied to a local first, so the null check and the call use the same
        // handler list.
        System.Action handler = IapWorldLoader._stockLoadFinish;
        if (handler != null)
        {
            handler();
        }
    }
}
}
