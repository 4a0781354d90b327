using System;
using System.Collections.Generic;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    /// <summary>
    /// Exchanges purchase data with the server: sends bought orders, fetches confirmed orders and
    /// consumes them.
    /// </summary>
    public interface INetworkBridge
    {
        event Action<WebRequestPost.WebRequestCallBackResult> BuySendComplete;
        event Action<string> GetAllOrdersComplete;
        event Action ConsumeFinish;
        int SendBuyToLocalServer(Dictionary<string, string> requestDictionary);
        void GetAllOrders(Dictionary<string, string> requestDictionary);
        void SendConsumeToLocalServer(Dictionary<string, string> requestDictionary);
    }
}
