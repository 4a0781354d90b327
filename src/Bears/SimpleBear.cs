/*
 * Feedable bear variant. Feeding arrives either as the observer's BearFeed event or through
 * OnFeed. When the logic says the bear needs food, it spends one unit of material 5, or opens the
 * purchase window when stock is short. While the feed animation plays, a crafting start is held
 * back and replayed by OnBearFeedAnimationFinished. The hungry icon follows each status change.
 */
using System;
using System.Linq;
using GameDataModel;
using UnityEngine;

namespace Bears
{
    public class SimpleBear : Bear, IHandCaller
    {
        private bool _inFeedState;
        private Action _onBearFeed;

        private const int FeedCostInJam = 1;

        public SimpleBear() { }

    public int takeSid => 0;

        public override void Start()
        {
            base.Start();
            _bearMechanicsObserver.BearFeed += OnBearFeed;
        }

        public override bool OnHelp(object param)
        {
            base.OnHelp(param);
            Clicked();

            return true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            _bearMechanicsObserver.BearFeed -= OnBearFeed;
        }

        public override void Initialize(int orderInHut, int hutSid, BearData data = null)
        {
            this.hutSid = hutSid;
            SimpleBearLogic logic = new SimpleBearLogic(data, orderInHut, 
                UserManager.instance, 
                UnixTime.instance, 
                WorldManager.instance, 
                this);

            BearMechanicsObserver.Instance.SubscribeSimpleBearLogic(logic);
            _bearLogic = logic;

            PostConstruct();

            // Hooked after PostConstruct, so status changes raised while loading are not seen
            // here, and the icon keeps its initial state until the next change.
            _bearLogic.BearStatusChanged += OnBearStatusChange;
        }

        private void OnBearStatusChange(BearStatusData statusData)
        {
            bool isWorking = statusData.MiningSlots.Any(s => s.SlotType == BearMiningSlotType.Product);
            // Hungry means no food left and no product slot running, so a working bear with zero
            // food shows no icon.
            _view.IsHungry = statusData.CurrentFood == 0 && !isWorking;
        }

        private void OnBearFeed(int bearReplaceId)
        {
            if (bearReplaceId != unitData.id)
            {
                return;
            }

            var logic = (SimpleBearLogic) _bearLogic;
            // Nothing happens when the logic reports no need to feed.
            if (logic.NeedFeed())
            {
                // Stock is checked before taking: with 0 units of material 5, the cost of 1
                // exceeds it, so the purchase window opens and nothing is spent.
                if (FeedCostInJam > Stock.instance.GetMaterialCount(5))
                {
                    WindowManager.instance.helper.OpenPurchaseWindow(5);
                }
                else
                {
                    Stock.instance.Take(5, FeedCostInJam);
                    logic.Feed();
                    QuestManager.instance.CheckAction("bear", "feed", 5, 1);
                    
                    // Marks the animation period that OnCraftStarted checks.
                    _inFeedState = true;
                    _view.Feed();
                    
                    iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 0.8f));
                }
            }
        }
        
        /// <summary>
        /// Clears the feed state and runs any held-back craft start exactly once.
        /// </summary>
        public void OnBearFeedAnimationFinished()
        {
            _inFeedState = false;
            
            _onBearFeed?.Invoke();
            _onBearFeed = null;
        }
        
        protected override void OnCraftStarted(int craftedMaterial)
        {
            if (_inFeedState)
            {
                // Only the latest craft start is kept; a second start during the same animation
                // replaces the first.
                _onBearFeed = () =>
                {
                    base.OnCraftStarted(craftedMaterial);
                };
                return;
            }
            
            base.OnCraftStarted(craftedMaterial);
        }

        public void TakeHand(int inSid)
        {
            if( ! IsThisGridIsOpen() ){
                return;
            }
        }
        
        public void OnHarvest(int inSid)
        {
            if( ! IsThisGridIsOpen() ){
                return;
            }
        }

        public void OnFeed(int inSid)
        {
            if( ! IsThisGridIsOpen() ){
                return;
            }
            
            // Material 5 goes through the full feed path above. Any other sid only plays the feed
            // animation and punch, with no stock or logic change.
            if (inSid == 5)
            {
            OnBearFeed(unitData.id);
            }
            else
            {
            _view.Feed();
            iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 0.8f));
        }
    }

        public void OnPlant(int inSid)
        {
            if( ! IsThisGridIsOpen() ){
                return;
            }
        }
    }
}
