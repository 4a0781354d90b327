namespace IAPSystem
{
    /// <summary>
    /// A purchasable item whose reward may carry the bonus level extra.
    /// </summary>
    public interface IIapBonus
    {
        bool IsBonusLvlNow();
    }
}
