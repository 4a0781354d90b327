using System.Collections.Generic;
using IAPSystem;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    /// <summary>
    /// Keeps the purchase requests that are not yet sent to the server.
    /// </summary>
    public interface IIapSaveController
    {
        void AddSaveData(Dictionary<string, string> requestData);
        List<NetworkBuyRequestDic> GetDataList();
        void Remove(int id);
    }
}
