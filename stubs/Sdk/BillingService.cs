// Stands in for the device's native billing service (the store app that takes payment for in-app
// products), used by the game's IAPNative wrapper and its IapNativeBuyer. Nothing is paid here: a
// purchase answers "not paid" unless a test has itself called MarkPaid for that product. Like the
// device, it answers IapNativeBuyer's requests later, on the main thread at its next Update, with
// events: billing supported, inventory ready, then for a purchase failed (not paid) or succeeded
// (with the order it paid).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NativeBilling
{
    public static class BillingService
    {
        private static readonly HashSet<string> paidProducts = new HashSet<string>();
        // Products paid for and not yet consumed, and every order id this service issued.
        private static readonly HashSet<string> ownedProducts = new HashSet<string>();
        private static readonly Dictionary<string, string> paidOrders = new Dictionary<string, string>();
        private static readonly Queue<Action> answers = new Queue<Action>();
        private static Answerer answerer;
        private static int lastOrderNumber;

        public static event Action BillingSupported;
        public static event Action InventoryReady;
        /// <summary>The purchase record the device gives: orderId, productId, purchaseToken.</summary>
        public static event Action<Dictionary<string, object>> PurchaseSucceeded;
        /// <summary>The error message and the store's response code (1: the user did not pay).</summary>
        public static event Action<string, int> PurchaseFailed;

        /// <summary>
        /// For tests only: the next purchase of this product is paid.
        /// </summary>
        public static void MarkPaid(string productId)
        {
            lock (paidProducts)
            {
                paidProducts.Add(productId);
            }
        }

        /// <summary>
        /// Asks for payment of one product: the purchase record (orderId, productId, purchaseToken) when
        /// paid, null when not paid (or when the product is still owned, not consumed).
        /// </summary>
        public static Dictionary<string, object> Purchase(string productId)
        {
            lock (paidProducts)
            {
                if (ownedProducts.Contains(productId) || !paidProducts.Remove(productId))
                {
                    return null;
                }
                var orderId = "order." + ++lastOrderNumber;
                ownedProducts.Add(productId);
                paidOrders[orderId] = productId;
                return new Dictionary<string, object>
                {
                    { "orderId", orderId }, { "productId", productId }, { "purchaseToken", "token." + orderId }
                };
            }
        }

        /// <summary>Starts the service with the app's public key; it answers that billing is supported.</summary>
        public static void Init(string publicKey)
        {
            Answer(() => BillingSupported?.Invoke());
        }

        /// <summary>Asks for the products' store details; it answers that the inventory is ready.</summary>
        public static void QueryInventory(string[] productIds)
        {
            Answer(() => InventoryReady?.Invoke());
        }

        /// <summary>Shows the payment for one product; it answers with the purchase or its failure.</summary>
        public static void PurchaseProduct(string productId)
        {
            var purchase = Purchase(productId);
            Answer(() =>
            {
                if (purchase == null)
                {
                    PurchaseFailed?.Invoke("Purchase not paid: " + productId, 1);
                    return;
                }
                PurchaseSucceeded?.Invoke(purchase);
            });
        }

        /// <summary>Consumes the owned product, so it can be bought again.</summary>
        public static void Consume(string productId)
        {
            lock (paidProducts)
            {
                ownedProducts.Remove(productId);
            }
        }

        /// <summary>For the game-server stand-in: whether this service issued the order, paid, for this product.</summary>
        internal static bool IsPaidOrder(string orderId, string productId)
        {
            lock (paidProducts)
            {
                string paidProduct;
                return orderId != null && paidOrders.TryGetValue(orderId, out paidProduct) && paidProduct == productId;
            }
        }

        private static void Answer(Action answer)
        {
            answers.Enqueue(answer);
            if (answerer == null)
            {
                answerer = new GameObject("BillingService").AddComponent<Answerer>();
            }
        }

        /// <summary>Hands the service's answers to the game on the main thread, after the request's call returned.</summary>
        private class Answerer : MonoBehaviour
        {
            private void Awake()
            {
                DontDestroyOnLoad(gameObject);
            }

            private void Update()
            {
                for (var count = answers.Count; count > 0; count--)
                {
                    answers.Dequeue()();
                }
            }
        }
    }
}
