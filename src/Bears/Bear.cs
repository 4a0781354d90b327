/*
 * Base behaviour for a bear unit that works out of a hut. A subclass's Initialize builds the
 * concrete BearLogic and then calls PostConstruct, which wires the view, walking and logic events
 * and loads state. Start registers the bear with the shared BearMechanicsObserver, whose slot
 * events reach every bear and are filtered here by unit id. When crafting starts, the bear walks
 * to a random spot and fades out; when the logic reports it will finish soon, the bear walks back
 * to the hut position supplied through HutPositionRequired. OnDestroy removes the subscriptions
 * made in PostConstruct and Start.
 */
using System;
using System.Linq;
using CustomLogger;
using GameDataModel;
using SettlersEngine;
using UnityEngine;

namespace Bears
{
    public abstract class Bear : Unit
    {
        [SerializeField] private GameObject hungryIco;

        [Header("Add slot")]
        [SerializeField] protected int addSlotId;
        [SerializeField] protected int miningSid;
        [SerializeField] protected int miningPerTime;
        
        [Header("Remove slot")]
        [SerializeField] protected int removeSlotId;
        
        [Header("Unlock slot")]
        [SerializeField] protected int unlockSlotId;
        
        [Header("Collect slot")]
        [SerializeField] protected int collectSlotId;

        [Header("HutInfo")]
        [SerializeField] protected int hutSid;
        
        [Header("BearWalk")]
        [SerializeField] private int minPathLength;
        [SerializeField] private int minRadius;
        [SerializeField] private int maxRadius;

        /// <summary>
        /// Serves both as a seconds threshold in SetInitialViewState and as the node limit for the
        /// walk back to the hut, beyond which BearWalk jumps instead of walking.
        /// </summary>
        private const int PathMaxLength = 15;

        public event Action<int, int> NeedsUpdate;
        public event Action<int, Action<Vector2>> HutPositionRequired;

        protected BearMechanicsObserver _bearMechanicsObserver;
        protected BearLogic _bearLogic;
        private BearWalk _bearWalk;
        protected BearView _view;
        
        protected Bear()
        {

        }

        /// <summary>
        /// These inspector helpers drive the logic directly with the serialized ids above, without
        /// going through the observer. The collect helper calls the same RemoveSlot as the remove
        /// helper.
        /// </summary>
        public void AddSlotFromInspector()
        {
            _bearLogic.AddSlot(addSlotId, miningSid, miningPerTime);
        }

        public void RemoveSlotFromInspector()
        {
            _bearLogic.RemoveSlot(removeSlotId);
        }

        public void CollectSlotFromInspector()
        {
            _bearLogic.RemoveSlot(collectSlotId);
        }

        public void UnlockSlotFromInspector()
        {
            _bearLogic.UnlockSlot(unlockSlotId);
        }

        public abstract void Initialize(int orderInHut, int hutSid, BearData data = null);

        public override void Start()
        {
            _bearMechanicsObserver = BearMechanicsObserver.Instance;
            _bearMechanicsObserver.SubscribeBear(this);
            
            _bearMechanicsObserver.SlotUnlocked += OnSlotUnlock;
            _bearMechanicsObserver.SlotCancelled += RemoveSlot;
            _bearMechanicsObserver.SlotCollected += OnSlotCollected;
            _bearMechanicsObserver.SlotFilled += AddSlot;
        }

        /// <summary>
        /// Requires that Initialize and Start both ran, since _bearLogic and _bearMechanicsObserver
        /// are dereferenced without null checks.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _bearLogic.NothingToCraft -= OnNothingToCraft;
            _bearLogic.CraftStarted -= OnCraftStarted;
            _bearLogic.CraftWillBeFinishedSoon -= OnCraftWillBeFinishedSoon;
            
            _bearMechanicsObserver.UnsubscribeBear(this);
            
            _bearMechanicsObserver.SlotUnlocked -= OnSlotUnlock;
            _bearMechanicsObserver.SlotCancelled -= RemoveSlot;
            _bearMechanicsObserver.SlotCollected -= OnSlotCollected;
            _bearMechanicsObserver.SlotFilled -= AddSlot;

            _bearLogic.UnsubscribeTimers();
        }

        public BearStatusData BearStatusData => _bearLogic.CurrentStatusData;
        
        public void UpdateBearData(BearData bearData)
        {
            _bearLogic.UpdateBearData(bearData);
        }

        /// <summary>
        /// Unlocks only when the logic reports the slot as still locked, so a repeated call is
        /// ignored. OnSlotUnlock below does not make this check.
        /// </summary>
        public void UnlockSlot(int SlotId)
        {
            bool isLocked = !_bearLogic.CheckSlotUnlocked(SlotId);
            if(isLocked)
            {
                _bearLogic.UnlockSlot(SlotId);
            }
        }

        /// <summary>
        /// Must run after _bearLogic is assigned. Logic events are hooked before LoadData, so any
        /// crafting event raised while loading or choosing the mining slot reaches these handlers.
        /// The view state is decided last, once slots and timers reflect the loaded data.
        /// </summary>
        protected void PostConstruct()
        {
            Walk walk = GetComponent<Walk>();
            _bearWalk = new BearWalk(this, walk, replace.unitIsland);

            Animator anim = GetComponent<Animator>();
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            _view = new BearView(anim, sprite, hungryIco);

            _bearLogic.NothingToCraft += OnNothingToCraft;
            _bearLogic.CraftStarted += OnCraftStarted;
            _bearLogic.CraftWillBeFinishedSoon += OnCraftWillBeFinishedSoon;
            
            _bearLogic.LoadData();
            _bearLogic.ChooseCurrentMiningSlot();
            _bearLogic.SubscrubeOnTimers();
            _bearLogic.ChekSlotsByLevel();
            FireNeedsUpdate();
            SetInitialViewState();
        }

        /// <summary>
        /// A product slot finishing more than 15 seconds from now hides the bear at once: finish
        /// 1000 and now 980 give 20 &gt; 15. Otherwise the bear is placed at the hut position and
        /// shown. If no listener answers HutPositionRequired, the callback never runs and the bear
        /// keeps its current position and alpha.
        /// </summary>
        private void SetInitialViewState()
        {
            var workingSlot = BearStatusData.MiningSlots.FirstOrDefault(s => s.SlotType == BearMiningSlotType.Product);
            if (workingSlot != null && workingSlot.FinishTime - UnixTime.instance.GetNowTime() > PathMaxLength)
            {
                _view.Disappear();
            }
            else
            {
                FireHutPositionRequired(hutPosition =>
                {
                    replace.SetToPosition(hutPosition);
                    _view.Appear();
                });
            }
        }

        /// <summary>
        /// After the base handling, forwards the click to the hut found by hutSid.
        /// </summary>
        public override void Clicked()
        {
            base.Clicked();
            Unit hut = UnitsManager.instance.FindBySid(hutSid);
            hut.Clicked();
        }

        /// <summary>
        /// Observer events are broadcast to every bear, so each handler acts only when the replace
        /// id matches this unit's id.
        /// </summary>
        private void OnSlotUnlock(int bearReplaceId, int slotId)
        {
            if (unitData.id == bearReplaceId)
            {
                _bearLogic.UnlockSlot(slotId);
            }
        }

        private void OnSlotCollected(int bearReplaceId, int slotId)
        {
            if (unitData.id == bearReplaceId)
            {
                // The material sid is read before RemoveSlot so the quest check reports what the
                // slot held. First throws if no slot has that id.
                int materialSid = BearStatusData.MiningSlots.First(s => s.Id == slotId).MaterialSid;

                _bearLogic.RemoveSlot(slotId);
                QuestManager.instance.CheckAction("hut", "storage", materialSid);
            }
        }

        private void RemoveSlot(int bearReplaceId, int slotId)
        {
            if (unitData.id == bearReplaceId)
            {
                _bearLogic.RemoveSlot(slotId);
            }
        }

        private void AddSlot(int bearReplaceId, int slotId, int materialSid, int craftingTimePerItem)
        {
            if (unitData.id == bearReplaceId)
            {
                _bearLogic.AddSlot(slotId, materialSid, craftingTimePerItem);
            }
        }
        
        public void SaveSlot() => _bearLogic.SaveSlot();

        private void OnNothingToCraft()
        {
            DebugLogger.Log(null, $"Nothing to mine for bear {unitData.id}", LogColor.yellow);
        }

        /// <summary>
        /// Virtual so SimpleBear can postpone the walk until its feed animation ends. The bear
        /// fades out only after reaching the random point.
        /// </summary>
        protected virtual void OnCraftStarted(int craftedMaterial)
        {
            DebugLogger.Log(null, $" bear {unitData.id} starts crafting", LogColor.yellow);
            QuestManager.instance.CheckAction("hut", "crafting", craftedMaterial);
            
            _bearWalk.MoveToRandomPosition(minPathLength, minRadius, maxRadius, () => { _view.Disappear(); });
        }

        /// <summary>
        /// The bear becomes visible as soon as the hut position arrives and then walks there
        /// carrying a sack. A path longer than PathMaxLength nodes is replaced by a jump.
        /// </summary>
        private void OnCraftWillBeFinishedSoon()
        {
            DebugLogger.Log(null, $" bear {unitData.id} has finished crafting", LogColor.yellow);

            FireHutPositionRequired(hutPosition =>
            {
                _bearWalk.MoveToPoint(hutPosition, PathMaxLength, true);
                _view.Appear();
            });
        }

        /// <summary>
        /// Raised with this bear's id and its order in the hut, and relayed by the observer as
        /// BearNeedsUpdate.
        /// </summary>
        private void FireNeedsUpdate()
        {
            NeedsUpdate?.Invoke(BearStatusData.BearId, BearStatusData.OrderInHut);
        }

        private void FireHutPositionRequired(Action<Vector2> callback)
        {
            HutPositionRequired?.Invoke(replace.id, callback);
        }
    }
}
