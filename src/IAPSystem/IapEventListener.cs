/*
 * Forwards the billing plugin's native callbacks to static actions that other code subscribes to.
 * Awake subscribes four handlers to BillingService events, covering billing support, inventory
 * ready, purchase success and purchase failure. Each handler logs the callback, then invokes its
 * matching static action only when that action has subscribers. Purchase success data arrives as a
 * dictionary and is wrapped in an IapOrderItem before it is forwarded.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using NativeBilling;
using UnityEngine;


namespace IAPSystem
{
    /// <summary>
    /// Receives the billing plugin's native callbacks and passes them on to static actions. The
    /// object lives across scene loads so late callbacks still find it.
    /// </summary>
    public class IapEventListener : MonoBehaviour  
    {
        /// <summary>
        /// These actions are static, so subscribers attach without a reference to the listener.
        /// Each one stays null until something subscribes.
        /// </summary>
        public static Action<IapOrderItem> PurchaseComplete;
        public static Action<string> PurchaseFailed;
        public static Action BillingSupportedEvent;
        public static Action<string> BillingNotSupportedEvent;
        public static Action<string> QueryInventoryFailed;
        public static Action QueryInventorySucceeded;

        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // Each Awake adds these handlers again, so a second listener instance would forward
            // every callback twice.
            BillingService.BillingSupported += GoogleIabManagerOnBillingSupportedEvent;
            BillingService.InventoryReady += GoogleIabManagerOnQueryInventorySucceededEvent;
            BillingService.PurchaseSucceeded += GoogleIabManagerOnPurchaseSucceededEvent;
            BillingService.PurchaseFailed += GoogleIabManagerOnPurchaseFailedEvent;
        }

        void GoogleIabManagerOnBillingSupportedEvent()
        {
            DebugLogger.Log(this, "GoogleIabManagerOnBillingSupportedEvent", LogColor.blue);
            // The null check keeps the call from throwing when nobody is subscribed. The callback
            // is then only logged and dropped.
            if (BillingSupportedEvent != null)
            {
                BillingSupportedEvent();
            }
        }

        void GoogleIabManagerOnBillingNotSupportedEvent(string s)
        {
           DebugLogger.Log(this, "GoogleIabManagerOnBillingNotSupportedEvent: " + s, LogColor.blue);
            // The init error is reported to the network bridge before any subscriber runs.
            IAP.IAPSystem.IAPBridge.NetworkBridge.NetworkBridge.SendInitError(s);
            if (BillingNotSupportedEvent != null)
            {
                BillingNotSupportedEvent(s);
            }
        }

        /// <summary>
        /// The integer code is dropped. Subscribers get only the message.
        /// </summary>
        void GoogleIabManagerOnPurchaseFailedEvent(string s, int i)
        {
            DebugLogger.Log(this, "GoogleIabManagerOnPurchaseFailedEvent: " + s, LogColor.blue);
            if (PurchaseFailed != null)
            {
                PurchaseFailed(s);
            }
        }

        void GoogleIabManagerOnQueryInventorySucceededEvent()
        {
            DebugLogger.Log(this, "GoogleIabManagerOnQueryInventorySucceededEvent", LogColor.blue);
            if (QueryInventorySucceeded != null)
            {
                QueryInventorySucceeded();
            }
        }

        void GoogleIabManagerOnPurchaseSucceededEvent(Dictionary<string, object> purchase)
        {
            DebugLogger.Log(this, "GoogleIabManagerOnPurchaseSucceededEvent", LogColor.blue);
            if (PurchaseComplete != null)
            {
                // The order item is built only when a subscriber exists, and each call gets a new
                // instance made from the raw purchase dictionary.
                PurchaseComplete(new IapOrderItem(purchase));
            }
        }

        void GoogleIabManagerOnQueryInventoryFailedEvent(string s)
        {
            DebugLogger.Log(this, "GoogleIabManagerOnQueryInventoryFailedEvent: " + s, LogColor.blue);
            if (QueryInventoryFailed != null)
            {
                // The failure message is passed on unchanged.
                QueryInventoryFailed(s);
            }
        }
    }
}
