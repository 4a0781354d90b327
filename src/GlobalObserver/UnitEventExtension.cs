/*
 * Returns a new list holding the two product event types, StartProduct then FinishProduct, on each
 * call, so callers may change it freely.
 */
using System.Collections.Generic;

namespace GlobalObserver
{
    public static class UnitEventExtension
    {
        public static IList<UnitEventType> GetProductList()
        {
            var result = new List<UnitEventType>()
            {
                UnitEventType.StartProduct,
                UnitEventType.FinishProduct
            };

            return result;
        }
    }
}
