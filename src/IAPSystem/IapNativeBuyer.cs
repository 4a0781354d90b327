/*
 * Wraps the native BillingService in one shared instance that tracks readiness through states.
 * Init subscribes to IapEventListener events and starts the service; a billing-supported event
 * sets BillingReady and queries inventory for the IDs from IapExtensions.GetStaticTypes, and a
 * successful query sets QueryReady, which raises ReadyToBuyConsume. Buy and Consume pass product
 * names straight to BillingService without checking the state.
 */
using System;
using CustomLogger;
using NativeBilling;


namespace IAPSystem
{
    public class IapNativeBuyer   {
        public Action ReadyToBuyConsume;

        private IapNativeBuyerState _state;

        private IapNativeBuyerState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                // Every assignment of QueryReady, even a repeated one, raises ReadyToBuyConsume.
                if (value == IapNativeBuyerState.QueryReady)
                {
                    ReadyToBuyConsumeHandler();
                }
            }
        }

        private const string AppKey = "YOUR_BILLING_PUBLIC_KEY";

        private IapNativeBuyer()
        {
        }

        public static IapNativeBuyer Instance
        {
            get
            {
                return instance;
            }
        }

        private static readonly IapNativeBuyer instance = new IapNativeBuyer();

        public void Init()
        {
            State = IapNativeBuyerState.None;

            IapEventListener.BillingSupportedEvent += BillingSupportedEvent;
            IapEventListener.BillingNotSupportedEvent += BillingNotSupportedEvent;
            IapEventListener.QueryInventoryFailed += QueryInventoryFailed;
            IapEventListener.QueryInventorySucceeded += QueryInventorySucceeded;

            ServiceInit();
        }

        public void Buy(IapTypes.IapType type)
        {
            DebugLogger.Log(null, "BuyProduct:" + type, LogColor.blue);
            BillingService.PurchaseProduct(type.IapName);
        }

        public void Consume(IapTypes.IapType type)
        {
            var iapName = type.IapName;
            Consume(iapName);
        }

        /// <summary>
        /// Static, so a purchase can be consumed by product name alone, without an IapType.
        /// </summary>
        public static void Consume(string iapName)
        {
            BillingService.Consume(iapName);
        }

        #region init

        private void ServiceInit()
        {
            BillingService.Init(AppKey);
        }

        /// <summary>
        /// Resumes from the current state: None restarts the service, BillingReady runs the
        /// inventory query again, QueryReady needs nothing, and any other value throws.
        /// </summary>
        public void TryFullyInit()
        {
            switch (State)
            {
                case IapNativeBuyerState.None:
                    ServiceInit();
                    break;
                case IapNativeBuyerState.BillingReady:
                    BillingSupportedEvent();
                    break;
                case IapNativeBuyerState.QueryReady:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void BillingNotSupportedEvent(string s)
        {
            State = IapNativeBuyerState.None;
        }

        private void BillingSupportedEvent()
        {
            State = IapNativeBuyerState.BillingReady;
            var stringsIds = IapExtensions.GetStaticTypes();
            BillingService.QueryInventory(stringsIds);
        }

        private void QueryInventorySucceeded()
        {
            State = IapNativeBuyerState.QueryReady;
        }

        /// <summary>
        /// Outside BillingReady the failure is only logged; in BillingReady the state stays put, so
        /// TryFullyInit will query again.
        /// </summary>
        private void QueryInventoryFailed(string s)
        {
            if (State != IapNativeBuyerState.BillingReady)
            {
                DebugLogger.Log(this, "State is not BillingReady: " + State , LogColor.blue);
                return;
            }
            State = IapNativeBuyerState.BillingReady;
        }

        private void ReadyToBuyConsumeHandler()
        {
            if (ReadyToBuyConsume != null)
            {
                ReadyToBuyConsume();
            }
        }

        #endregion
    }
}
