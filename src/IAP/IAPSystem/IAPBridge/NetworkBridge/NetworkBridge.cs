/*
 * Sends purchase, order-list, consume and error-report requests through
 * WebRequestPost.StartSocketWebRequest and turns the replies into C# events. Each public send
 * method passes the request a private callback. That callback casts the untyped reply to
 * WebRequestCallBackResult and hands it to an On method, which logs and raises the matching event.
 * Subscribers must attach before a reply arrives, because a reply that comes in with no subscriber
 * is only logged. SendInitError is static and needs no instance.
 */
using System;
using System.Collections.Generic;
using IAPSystem;
using UnityEngine;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    /// <summary>
    /// Класс предназначен для обмена данными о покупках с сервером
    /// </summary>
    public class NetworkBridge : INetworkBridge
    {

        public NetworkBridge()
        {

        }

		private void OnBuySendComplete(WebRequestPost.WebRequestCallBackResult requestCallBack)
	    {
		    CustomLogger.DebugLogger.Log(this, "OnBuySendComplete: ");
            BuySendComplete?.Invoke(requestCallBack);
	    }

	    public event Action<WebRequestPost.WebRequestCallBackResult> BuySendComplete;
         
        private void OnGetAllOrdersComplete(WebRequestPost.WebRequestCallBackResult requestCallBack)
		{
			CustomLogger.DebugLogger.Log(this, "OnGetAllOrdersComplete: ");
			// Subscribers receive the reply's ToString() text, not the result object.
			GetAllOrdersComplete?.Invoke(requestCallBack.ToString());
		}

		public event Action<string> GetAllOrdersComplete;

        public event Action ConsumeFinish;

        /// <summary>
        /// Virtual, so a subclass can react to the consume reply. The event carries no payload, so
        /// listeners learn only that a reply came back.
        /// </summary>
        protected virtual void OnConsumeFinish(WebRequestPost.WebRequestCallBackResult requestCallBack)
		{
			CustomLogger.DebugLogger.Log(this, "OnConsumeFinish: ");
			ConsumeFinish?.Invoke();
		}

		private void SendBuyToLocalServerRequest(object obj)
		{
			CustomLogger.DebugLogger.Log(this, "SendBuyToLocalServerRequest: ");
			// The cast throws InvalidCastException if the callback is given anything other than a
			// WebRequestCallBackResult.
			var callBackParameters = (WebRequestPost.WebRequestCallBackResult)obj;
	        OnBuySendComplete(callBackParameters);
		}

	    public int SendBuyToLocalServer(Dictionary<string, string> requestDictionary)
		{
		    CustomLogger.DebugLogger.Log(this, "SendBuyToLocalServer: ");
            var result = WebRequestPost.StartSocketWebRequest(requestDictionary, WebRequestPost.RouteType.Null, SendBuyToLocalServerRequest);
            // Returns the request id, which a caller can store as a
            // NetworkBuyRequestDic.WebRequestId and later pass to remove the saved request.
            return result.id;
        }

		private void GetAllOrdersRequest(object obj)
		{
			CustomLogger.DebugLogger.Log(this, "GetAllOrdersRequest: ");
			var callBackParameters = (WebRequestPost.WebRequestCallBackResult)obj;
			OnGetAllOrdersComplete(callBackParameters);
		}

		public void GetAllOrders(Dictionary<string, string> requestDictionary)
		{
			CustomLogger.DebugLogger.Log(this, "GetAllOrders: ");
			WebRequestPost.StartSocketWebRequest(requestDictionary, WebRequestPost.RouteType.Null, GetAllOrdersRequest);
		}

		private void SendConsumeToLocalServerRequest(object obj)
		{
			CustomLogger.DebugLogger.Log(this, "SendConsumeToLocalServerRequest: ");
			var callBackParameters = (WebRequestPost.WebRequestCallBackResult)obj;
			OnConsumeFinish(callBackParameters);
		}

		public void SendConsumeToLocalServer(Dictionary<string, string> requestDictionary)
		{
			CustomLogger.DebugLogger.Log(this, "SendConsumeToLocalServer: ");
			WebRequestPost.StartSocketWebRequest(requestDictionary, WebRequestPost.RouteType.Null, SendConsumeToLocalServerRequest);
		}

		/// <summary>
		/// Метод используется при получении ошибкок от SDK.
		/// </summary>
		public static void SendInitError(string message)
		{
			// uID comes from SocialNetworkingManager.instance.UserId, while the order requests in
			// NetworkBridgeHelper use the device identifier. The email field is sent empty.
			var requestDic = new Dictionary<string, string>
			{
				{ "ctr", "user" },
				{"act", "report"},
				{"uID", SocialNetworkingManager.instance.UserId},
				{"email", string.Empty},
				{"msg", message},
				{"type", "System.Error.Iap"}
			};
			WebRequestPost.StartSocketWebRequest(requestDic, WebRequestPost.RouteType.Null, SendInitErrorComplete);
		}

		private static void SendInitErrorComplete(object parameter)
		{
			// Logs every reply to this report as an error, whatever its content.
			Debug.LogError(parameter.ToString());
		}
    }
}
