/*
 * A process-wide hub that connects bears, bear logic and the bear window without them referencing
 * each other. Sources register through the Subscribe methods, and each incoming event is re-raised
 * unchanged on a matching public event. Bear requests go out as BearNeedsUpdate and
 * HutPositionRequired, logic status changes as BearStatusDataChanged, and donate-bear deaths as
 * BearDie. Window actions go out as the Slot and BearFeed events that Bear instances listen to.
 * Each Subscribe has an Unsubscribe counterpart that removes the same named handler.
 */
using System;
using UnityEngine;

namespace Bears
{
    public class BearMechanicsObserver
    {
        /// <summary>
        /// Created lazily on first access to Instance and never reset, so subscriptions made on it
        /// last for the whole process unless they are removed.
        /// </summary>
        private static BearMechanicsObserver _instance;

        public event Action<int> BearDie;
        public event Action<int, int> BearNeedsUpdate;
        public event Action<int, Action<Vector2>> HutPositionRequired;
        public event Action<BearStatusData> BearStatusDataChanged;

        public event Action<int, int> SlotUnlocked; 
        public event Action<int, int> SlotCollected; 
        public event Action<int, int> SlotCancelled; 
        public event Action<int, int, int, int> SlotFilled;
        public event Action<int> BearFeed;

        private BearMechanicsObserver()
        {
        }

        public static BearMechanicsObserver Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BearMechanicsObserver();
                }

                return _instance;
            }
        }
        
        public void SubscribeHut(Hut hut)
        {
        }

        public void SubscribeBear(Bear bear)
        {
            bear.NeedsUpdate += OnBearUpdate;
            bear.HutPositionRequired += OnHutPositionRequired;
        }

        public void UnsubscribeBear(Bear bear)
        {
            bear.NeedsUpdate -= OnBearUpdate;
            bear.HutPositionRequired -= OnHutPositionRequired;
        }

        /// <summary>
        /// Both logic kinds share the status relay; only the donate kind also relays BearDie.
        /// </summary>
        public void SubscribeSimpleBearLogic(SimpleBearLogic simpleBear)
        {
            SubscribeBearLogic(simpleBear);
        }

        public void UnsubscribeSimpleBearLogic(SimpleBearLogic simpleBear)
        {
            UnsubscribeBearLogic(simpleBear);
        }

        public void SubscribeDonateBearLogic(DonateBearLogic donateBear)
        {
            donateBear.BearDie += OnBearDie;
            SubscribeBearLogic(donateBear);
        }

        public void UnsubscribeDonateBearLogic(DonateBearLogic donateBear)
        {
            donateBear.BearDie -= OnBearDie;
            UnsubscribeBearLogic(donateBear);
        }

        /// <summary>
        /// Window events carry the bear's replace id. Every Bear receives the re-raised event and
        /// keeps only its own.
        /// </summary>
        public void SubscribeBearWindow(BearWindowController bearWindow)
        {
            bearWindow.SlotUnlocked += OnSlotUnlocked;
            bearWindow.SlotCancelled += OnSlotCancelled;
            bearWindow.SlotCollected += OnSlotCollected;
            bearWindow.BearFeed += OnBearFeed;
            bearWindow.SlotFilled += OnSlotFiiled;
        }

        public void UnsubscribeBearWindow(BearWindowController bearWindow)
        {
            bearWindow.SlotUnlocked -= OnSlotUnlocked;
            bearWindow.SlotCancelled -= OnSlotCancelled;
            bearWindow.SlotCollected -= OnSlotCollected;
            bearWindow.BearFeed -= OnBearFeed;
            bearWindow.SlotFilled -= OnSlotFiiled;
        }

        private void SubscribeBearLogic(BearLogic bear)
        {
            bear.BearStatusChanged += OnBearStatusDataChange;
        }

        private void UnsubscribeBearLogic(BearLogic bear)
        {
            bear.BearStatusChanged -= OnBearStatusDataChange;
        }

        /// <summary>
        /// Each relay uses ?.Invoke, so an event with no listeners is dropped without error.
        /// </summary>
        private void OnBearUpdate(int bearReplaceId, int orderInWindow)
        {
            BearNeedsUpdate?.Invoke(bearReplaceId, orderInWindow);
        }

        private void OnBearStatusDataChange(BearStatusData statusData)
        {
            BearStatusDataChanged?.Invoke(statusData);
        }

        private void OnBearDie(int bearId)
        {
            BearDie?.Invoke(bearId);
        }

        private void OnSlotFiiled(int bearReplaceId, int slotId, int materialSid, int craftingTimePerItem)
        {
            SlotFilled?.Invoke(bearReplaceId, slotId, materialSid, craftingTimePerItem);
        }
        
        private void OnSlotUnlocked(int bearId, int slotId)
        {
            SlotUnlocked?.Invoke(bearId, slotId);
        }

        private void OnSlotCollected(int bearId, int slotId)
        {
            SlotCollected?.Invoke(bearId, slotId);
        }

        private void OnSlotCancelled(int bearId, int slotId)
        {
            SlotCancelled?.Invoke(bearId, slotId);
        }

        private void OnBearFeed(int bearReplaceId)
        {
            BearFeed?.Invoke(bearReplaceId);
        }

        /// <summary>
        /// The callback is passed through untouched, and whichever listener handles
        /// HutPositionRequired decides when, or whether, it runs.
        /// </summary>
        private void OnHutPositionRequired(int bearReplaceId, Action<Vector2> callback)
        {
            HutPositionRequired?.Invoke(bearReplaceId, callback);
        }
    }
}
