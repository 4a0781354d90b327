/*
 * Moves a bear's mining slots through the Locked, Free, InQueue, Product and Harvest states and
 * stores them as JSON on the unit. LoadData must run first, because it builds or restores
 * _miningSlots, which every other member reads. AddSlot queues a slot, and
 * CalculateSlotsFinishTime chains finish times behind the producing slot. ChooseCurrentMiningSlot
 * promotes the earliest-appointed slot to Product and hooks Product onto Timer.OnTick. Product
 * counts up to the finish time, marks the slot Harvest and chooses the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using GameDataModel;
using LitJson;


namespace Bears
{
    public abstract class BearLogic
    {
        #region Fields

        /// <summary>
        /// Food cost written into each new slot's UsePrice in LoadData.
        /// </summary>
        private const int MiningSlotPrice = 5;

        private const int MiningSlotCapacity = 5;

        protected readonly BearData _bearData;

        private readonly UserManager _user;

        protected readonly UnixTime _unixTime;
        private readonly WorldManager _worldManager;
        protected readonly Unit _unit;
        /// <summary>
        /// Clock for the producing slot, in the units of UnixTime.GetNowTime. RefreshTime sets it
        /// from server time and Product advances it one step per tick.
        /// </summary>
        private int _currentProductTime;

        protected List<BearMiningSlot> _miningSlots;
        /// <summary>
        /// Slot currently in Product state, or null when nothing is queued.
        /// </summary>
        private BearMiningSlot _currentMiningSlot;
        private int _orderInHut;
        /// <summary>
        /// Remaining time at which CraftWillBeFinishedSoon fires.
        /// </summary>
        public const int ProductFinishSoonTime = 15;
        #endregion

        #region Events and properties

        public event Action NothingToCraft;
        public event Action CraftWillBeFinishedSoon;
        public event Action<int> CraftStarted;
        public event Action<BearStatusData> BearStatusChanged;

        public BearStatusData CurrentStatusData { get; private set; }

        #endregion

        #region Constructors

        protected BearLogic(BearData data, int orderInHut, UserManager user, UnixTime unixTime, WorldManager worldManager, Unit unit)
        {
            _bearData = data;
            _orderInHut = orderInHut;

            if (user == null)
                throw new ArgumentNullException("user is null");
            _user = user;

            if (unixTime == null)
                throw new ArgumentNullException("unixTime is null");
            _unixTime = unixTime;

            if (worldManager == null)
                throw new ArgumentNullException("worldManager is null");
            _worldManager = worldManager;

            if (unit == null)
                throw new ArgumentNullException("unit is null");
            _unit = unit;
        }
        #endregion

        #region Base Methods

        public abstract void UpdateBearData(BearData updateData);

        /// <summary>
        /// Hooks level-ups and status ticks here. Only ChooseCurrentMiningSlot subscribes Product,
        /// but UnsubscribeTimers removes it along with the rest.
        /// </summary>
        public virtual void SubscrubeOnTimers()
        {
            RefreshTime();
            UserManager.UserLvlUp += UnlockSlotByLevel;
            Timer.OnTick += FireBearStatusChange;
        }

        public virtual void UnsubscribeTimers()
        {
            Timer.OnTick -= Product;
            UserManager.UserLvlUp -= UnlockSlotByLevel;
            Timer.OnTick -= FireBearStatusChange;
        }

        /// <summary>
        /// Queues a Free slot with appointment time set to now, which puts it after the slots
        /// already queued. Throws InvalidOperationException from First for an unknown id and
        /// ArgumentException for a slot that is not Free. When no slot is producing, the finish
        /// time is counted from now, so ChooseCurrentMiningSlot sees production starting now and
        /// fires CraftStarted.
        /// </summary>
        public virtual void AddSlot(int slotId, int materialSid, int miningTimePerItem)
        {
            var slot = _miningSlots.First(s => s.Id == slotId);
            if (slot.SlotType != BearMiningSlotType.Free)
                throw new ArgumentException(
                    String.Format(
                        "Bear id: {0}; slot with id {1} isnt`t in free status", _unit.unitData.id, slotId));
            slot.AppointmentTime = _unixTime.GetNowTime();
            slot.MaterialSid = materialSid;
            slot.MiningTimePerItem = miningTimePerItem;
            slot.SlotType = BearMiningSlotType.InQueue;
            slot.FinishTime = 0;
            CalculateSlotsFinishTime();
            // ChooseCurrentMiningSlot ends with SaveData, so the explicit save is needed only when
            // a slot is already producing.
            if (_currentMiningSlot == null)
                ChooseCurrentMiningSlot();
            else
                SaveData();

            FireBearStatusChange();
        }

        public void SaveSlot()
        {
            SaveData();
        }

        /// <summary>
        /// Only InQueue and Harvest slots can be cleared; a Product slot is rejected. MaterialCount
        /// and the price fields keep their values.
        /// </summary>
        public virtual void RemoveSlot(int slotId)
        {
            var slot = _miningSlots.First(s => s.Id == slotId);
            if (slot.SlotType != BearMiningSlotType.InQueue && slot.SlotType != BearMiningSlotType.Harvest)
                throw new ArgumentException(
                    String.Format(
                        "Bear id: {0}; slot with id {1} isnt`t in inQueue or Harvest status", _unit.unitData.id, slotId));
            slot.SlotType = BearMiningSlotType.Free;
            slot.AppointmentTime = 0;
            slot.FinishTime = 0;
            slot.MaterialSid = 0;
            slot.MiningTimePerItem = 0;
            // Later queued slots move up, because their finish times are recomputed without the
            // removed slot's duration.
            CalculateSlotsFinishTime();
            SaveData();
            FireBearStatusChange();
        }

        /// <summary>
        /// Moves one Locked slot to Free; no price or level check happens here.
        /// </summary>
        public void UnlockSlot(int slotId)
        {
            var slot = _miningSlots.First(s => s.Id == slotId);
            if (slot.SlotType != BearMiningSlotType.Locked)
                throw new ArgumentException(String.Format("Bear id: {0}; slot with id {1} isnt`t in locked state",
                    _unit.unitData.id, slotId));

            slot.SlotType = BearMiningSlotType.Free;

            SaveData();
            FireBearStatusChange();
            Debug.Log(new StringBuilder("[Bear] ").Append("Id = ").Append(_unit.replace.id.ToString()).Append(" Unlocked New Slot"));
        }

        public bool CheckSlotUnlocked(int slotId)
        {
            var slot = _miningSlots.First(s => s.Id == slotId);
            return slot.SlotType != BearMiningSlotType.Locked;
        }

        public void ChekSlotsByLevel()
        {
            UnlockSlotByLevel(UserManager.instance.userLevel.ToString());
        }

        /// <summary>
        /// The level arrives as a string and int.Parse converts it. Only slots whose UnlockLevel
        /// equals that level exactly are freed, so a level-up to 5 frees slots that require level 5
        /// but leaves a Locked slot that requires 4 untouched.
        /// </summary>
        private void UnlockSlotByLevel(string level)
        {
            var lvl = int.Parse(level);
            var slots = _miningSlots.Where(s => s.SlotType == BearMiningSlotType.Locked && s.UnlockLevel == lvl).ToList();
            slots.ForEach(s =>
            {
                s.SlotType = BearMiningSlotType.Free;
            });

            Debug.Log(new StringBuilder("[Bear] ").Append("Id = ").Append(_unit.replace.id.ToString()).Append(" Unlocked New Slot By Level"));
        }

        /// <summary>
        /// Picks the InQueue or Product slot with the smallest AppointmentTime. Zero also means
        /// "none", because DefaultIfEmpty yields 0 and freed slots reset AppointmentTime to 0.
        /// </summary>
        public void ChooseCurrentMiningSlot()
        {
            var minAppointmentTime =
                _miningSlots.Where(s => s.SlotType == BearMiningSlotType.InQueue || s.SlotType == BearMiningSlotType.Product)
                    .Select(s => s.AppointmentTime)
                    .DefaultIfEmpty(0)
                    .Min();

            _currentMiningSlot = minAppointmentTime == 0
                ? null
                : _miningSlots.First(slot => slot.AppointmentTime == minAppointmentTime && slot.SlotType != BearMiningSlotType.Harvest);

            if (_currentMiningSlot != null)
            {
                _currentMiningSlot.SlotType = BearMiningSlotType.Product;
                // The start time is derived back from the finish: with FinishTime 1100, 5 items
                // and 20 per item, production began at 1000. CraftStarted fires only if that was
                // less than 2 units ago, so a slot resumed after loading stays silent.
                int productionStartTime = _currentMiningSlot.FinishTime - _currentMiningSlot.MaterialCount*_currentMiningSlot.MiningTimePerItem;
                if ((_unixTime.GetNowTime() - productionStartTime) < 2)
                    FireCraftStarted(_currentMiningSlot.MaterialSid);
                RefreshTime();
                // Product now runs on every tick and RefreshTime resyncs its clock; Product
                // removes both handlers once the slot finishes.
                Timer.OnTick += Product;
                UnixTime.OnServerTimeSync += RefreshTime;
            }
            else
                FireNothingToCraft();
            SaveData();
        }

        /// <summary>
        /// One step of production. The soon-finish event needs exactly 15 remaining, so a resync
        /// that jumps past that value skips it. On reaching FinishTime the slot becomes Harvest,
        /// which the next choice excludes, and the next slot is chosen.
        /// </summary>
        private void Product()
        {
            if (_currentProductTime < _currentMiningSlot.FinishTime)
            {
                _currentProductTime++;
                if (_currentMiningSlot.FinishTime - _currentProductTime == ProductFinishSoonTime)
                    FireCraftWillBeFinishedSoon();
            }
            else
            {
                UnixTime.OnServerTimeSync -= RefreshTime;
                Timer.OnTick -= Product;
                _currentMiningSlot.SlotType = BearMiningSlotType.Harvest;
                ChooseCurrentMiningSlot();
            }
        }

        private void RefreshTime()
        {
            _currentProductTime =_unixTime.GetNowTime();
        }

        /// <summary>
        /// Chains InQueue slots in appointment order behind the Product slot, or behind now if no
        /// slot is producing. Example: Product ends at 1000, queued A holds 5 items at 10 each and
        /// B holds 5 items at 20 each, so A finishes at 1050 and B at 1150.
        /// </summary>
        private void CalculateSlotsFinishTime()
        {
            var queue =
                _miningSlots.Where(s => s.SlotType == BearMiningSlotType.InQueue).OrderBy(s => s.AppointmentTime).ToList();
            var productionSlot = _miningSlots.FirstOrDefault(s => s.SlotType == BearMiningSlotType.Product);
            int nowtime = (productionSlot == null) ? _unixTime.GetNowTime() : productionSlot.FinishTime;
            for (int i = 0; i < queue.Count; i++)
            {
                BearMiningSlot slot = queue[i];
                var time = slot.MaterialCount * slot.MiningTimePerItem;
                nowtime += time;
                slot.FinishTime = nowtime;
            }
        }


        /// <summary>
        /// MiningSlots refers to the live list, so the status object reflects later slot changes
        /// until it is rebuilt.
        /// </summary>
        protected virtual void ConfigureBearStatusData()
        {
            CurrentStatusData = new BearStatusData
            {
                BearId = _unit.unitData.id,
                OrderInHut = _orderInHut,
                MiningSlots = _miningSlots
            };
        }

        /// <summary>
        /// Serializes the status with Newtonsoft.Json and stores it as the only extraInfo entry,
        /// replacing anything already there. Then pushes the unit to the world manager by island
        /// name.
        /// </summary>
        protected void SaveData()
        {
            ConfigureBearStatusData();
            var jsonData = JsonConvert.SerializeObject(CurrentStatusData);
            _unit.unitData.extraInfo = new List<string>();
            _unit.unitData.extraInfo.Add(jsonData);
            _worldManager.UpdateUnit(_unit.replace.unitIsland.name, _unit);
        }

        /// <summary>
        /// Restores from extraInfo[0] with LitJson, so its property names must match what SaveData
        /// wrote. InQueue or Product slots whose finish time has already passed become Harvest.
        /// </summary>
        public virtual void LoadData()
        {
            if (_unit.unitData.extraInfo != null && _unit.unitData.extraInfo.Count > 0)
            {
                CurrentStatusData = JsonMapper.ToObject<BearStatusData>(_unit.unitData.extraInfo[0]);
                _miningSlots = CurrentStatusData.MiningSlots;
                _orderInHut = CurrentStatusData.OrderInHut;

                var prodictionSlots = _miningSlots.Where(slot => slot.SlotType == BearMiningSlotType.InQueue ||
                                                       slot.SlotType == BearMiningSlotType.Product);
                foreach (var slot in prodictionSlots)
                {
                    if (slot.FinishTime < _unixTime.GetNowTime())
                    {
                        slot.SlotType = BearMiningSlotType.Harvest;
                    }
                }
            }
            else
            {
                // With no saved data, builds one slot per ActionSlots entry. Each slot's Id equals
                // its index, which UpdateBearData relies on. A slot is Locked when the user's
                // level is below its requirement, and each slot holds five materials.
                _miningSlots = new List<BearMiningSlot>();
                List<BearActionSlotData> actionSlots = _bearData.ActionSlots;
                for (int i = 0; i < actionSlots.Count; i++)
                {
                    BearMiningSlot slot = new BearMiningSlot
                    {
                        Id = i,
                        UnlockLevel = actionSlots[i].RequiredLevel,
                        UnlockPrice = actionSlots[i].UnlockPrice,
                        UsePrice = MiningSlotPrice,
                        SlotType = _user.userLevel < actionSlots[i].RequiredLevel ? BearMiningSlotType.Locked : BearMiningSlotType.Free,
                        MaterialCount = 5
                    };
                    _miningSlots.Add(slot);
                }
            }
        }

        #endregion

        #region Fire event methods

        /// <summary>
        /// Each Fire method copies the event to a local before the null check, so the delegate
        /// cannot become null between the check and the call.
        /// </summary>
        private void FireNothingToCraft()
        {
            var handler = NothingToCraft;
            if (handler != null) handler();
        }

        private void FireCraftStarted(int materialSid)
        {
            var handler = CraftStarted;
            if (handler != null) handler(materialSid);
        }

        private void FireCraftWillBeFinishedSoon()
        {
            var handler = CraftWillBeFinishedSoon;
            if (handler != null) handler();
        }

        /// <summary>
        /// Rebuilds CurrentStatusData first, so listeners receive the current slots and subclass
        /// fields.
        /// </summary>
        protected void FireBearStatusChange()
        {
            ConfigureBearStatusData();
            var handler = BearStatusChanged;
            if (handler != null) handler(CurrentStatusData);
        }
        #endregion
    }
}
