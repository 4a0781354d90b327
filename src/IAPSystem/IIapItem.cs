using IAPSystem.IapTypes;

namespace IAPSystem
{
    /// <summary>
    /// Something the player can buy with real money: its store product and its sale id.
    /// </summary>
    public interface IIapItem
    {
        IapType GetIapType();
        string GetSid();
    }
}
