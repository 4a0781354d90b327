namespace IAP.IAPSystem.IAPManager
{
    /// <summary>
    /// Takes a finished store purchase through the server check to the reward.
    /// </summary>
    public interface IIapController
    {
        void TrySendRequestFromStartGame();
        void OnBuyComplete(global::IAPSystem.IapOrderItem orderItem, global::IAPSystem.IapItem iapItem);
    }
}
