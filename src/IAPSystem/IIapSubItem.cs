namespace IAPSystem
{
    /// <summary>
    /// A purchasable item inside a sale, known by a sub id as well (e.g. a big sale's item).
    /// </summary>
    public interface IIapSubItem
    {
        string GetSubSid();
    }
}
