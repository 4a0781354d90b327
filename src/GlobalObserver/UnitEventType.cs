/*
 * Unit events sent to observers: a product starting or finishing.
 */
namespace GlobalObserver
{
    public enum UnitEventType
    {
        StartProduct,
        FinishProduct
    }
}
