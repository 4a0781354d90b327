/*
 * Saves each completed store purchase as a pending buy request and sends every saved request to a
 * local server through the network bridge. Each BuySendComplete callback removes its request from
 * the save store and counts toward the batch size taken when the requests were sent. When the
 * count reaches that size, the controller asks the server for all orders, lets the reward
 * controller grant rewards from the reply, and sends consume requests for those rewards. A busy
 * flag set on a new purchase is cleared only by ConsumeFinish, which holds back further purchases
 * until that chain ends.
 */
using System.Collections.Generic;
using IAP.IAPSystem.IAPBridge.NetworkBridge;

namespace IAP.IAPSystem.IAPManager
{
    public class IapController : IIapController
    {
        private readonly IIapSaveController _saveController;
        private readonly INetworkBridge _networkBridge;
        private readonly global::IAPSystem.IRewardController _rewardController;
        /// <summary>
        /// Size of the latest batch sent by SendAllRequestToServer; compared with
        /// _curCountElements, which counts BuySendComplete callbacks since the last reset in
        /// OnBuyComplete.
        /// </summary>
        private int _buyCountElements;
        private int _curCountElements;
        /// <summary>
        /// Set in OnBuyComplete and cleared only when the consume step finishes; while it is true,
        /// new purchases are ignored.
        /// </summary>
        private bool _isBusyNow;

        public IapController()
        {
            _saveController = new IapSaveController();  
            _networkBridge = new NetworkBridge();
            _rewardController = new global::IAPSystem.RewardController();
            // All three bridge events drive the save, fetch and consume chain, so these handlers
            // must be attached before any request is sent.
            _networkBridge.BuySendComplete += NetworkBridgeOnBuySendComplete;
            _networkBridge.GetAllOrdersComplete += NetworkBridgeOnGetAllOrdersComplete;
            _networkBridge.ConsumeFinish += NetworkBridgeOnConsumeFinish;
        }

        /// <summary>
        /// Resends requests left in the save store; unlike OnBuyComplete it neither resets the
        /// counter nor sets the busy flag.
        /// </summary>
        public void TrySendRequestFromStartGame()
        {
                SendAllRequestToServer();
        }

        private void NetworkBridgeOnConsumeFinish()
        {
            _isBusyNow = false;
        }

        private void NetworkBridgeOnGetAllOrdersComplete(string s)
        {
            CustomLogger.DebugLogger.Log(this, "NetworkBridgeOnGetAllOrdersComplete: " + s);
            _rewardController.GetReward(s);
            var rewardResultList = _rewardController.GetRewardList();
            // Rewards just granted are turned into a consume request, so the server is told which
            // orders have been handled.
            var consumeResultDic = NetworkBridgeHelper.ConsumeOrders(rewardResultList);
            _networkBridge.SendConsumeToLocalServer(consumeResultDic);
        }

        private void NetworkBridgeOnBuySendComplete(WebRequestPost.WebRequestCallBackResult webRequestCallBackResult)
        {
            CustomLogger.DebugLogger.Log(this, "NetworkBridgeOnBuySendComplete");
            _curCountElements++;
            var removeId = webRequestCallBackResult.Id;
            _saveController.Remove(removeId);

            // Exact equality: with 3 saved requests, only the third callback triggers the fetch.
            // An empty batch sets the target to 0 and sends nothing, so no fetch follows.
            if (_curCountElements == _buyCountElements)
            {
                CustomLogger.DebugLogger.Log(this, "_curCountElements == _buyCountElements");
                GetAllOrdersFromServer();
            }
        }

        private void GetAllOrdersFromServer()
        {
            CustomLogger.DebugLogger.Log(this, "GetAllOrdersFromServer");
            var getAllOrdersDic = NetworkBridgeHelper.GetAllOrders();
            _networkBridge.GetAllOrders(getAllOrdersDic);
        }
        private void SendAllRequestToServer()
        {
            List<global::IAPSystem.NetworkBuyRequestDic> sendWebRequestDicList = _saveController.GetDataList();
            // The batch size is recorded before any send, so callbacks that arrive during the loop
            // are counted against the full total.
            _buyCountElements = sendWebRequestDicList.Count;
            foreach (var webRequestData in sendWebRequestDicList)
            {
                var resultWebId =  _networkBridge.SendBuyToLocalServer(webRequestData.RequestData);
                // Keeps the id returned for each send on its saved entry.
                webRequestData.WebRequestId = resultWebId;
            }
        }

        public void OnBuyComplete(global::IAPSystem.IapOrderItem orderItem, global::IAPSystem.IapItem iapItem)
        {
            // A purchase that completes while the previous chain is still running returns here
            // without being saved or sent.
            if(_isBusyNow)
            {
               return;
            }
            CustomLogger.DebugLogger.Log(this, "OnBuyComplete");
            _isBusyNow = true;
            // Resets the callback count so it matches the new batch about to be sent.
            _curCountElements = 0;
            var saveDic = NetworkBridgeHelper.GetLocalServeyBuyRequestDic(orderItem, iapItem);
            _saveController.AddSaveData(saveDic);
            CustomLogger.DebugLogger.Log(this, "AddToSaveDicComplete");
            SendAllRequestToServer();
        }

        public void BuyEditor(global::IAPSystem.IapItem item)
        {
            _rewardController.GetRewardFromEditor(item);
        }
    }
}
