using IAPSystem.IapTypes;

namespace IAPSystem
{
    /// <summary>
    /// A purchasable item that also shows a crossed-out old price, taken from this product.
    /// </summary>
    public interface IIapOldPrice
    {
        IapType GetOldPriceType();
    }
}
