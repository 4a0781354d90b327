/*
 * A bear that spends food: each queued slot costs 5 food and Feed adds 5. MaxFood is the total
 * UsePrice of unlocked slots, so three unlocked slots at 5 give 15. NeedFeed stays true while
 * current food is below that. Food is saved with the status data and restored in LoadData.
 */
using System;
using System.Linq;
using GameDataModel;


namespace Bears
{
    public class SimpleBearLogic : BearLogic
    {
        private int MaxFood
        {
            get
            {
                var food = _miningSlots.Where(s => s.SlotType != BearMiningSlotType.Locked).Select(s => s.UsePrice).Sum();
                return food;
            }
        }

        private int _currentFood { get; set; }

        public SimpleBearLogic(BearData data, int orderInHut, UserManager user, UnixTime unixTime, WorldManager worldManager, Unit unit) : base(data, orderInHut, user, unixTime, worldManager, unit)
        {
        }

        public bool NeedFeed()
        {
            return (MaxFood - _currentFood) > 0;
        }

        /// <summary>
        /// Refreshes unlock level and price for slots that are still Locked, indexing
        /// updateData.ActionSlots by slot Id.
        /// </summary>
        public override void UpdateBearData(BearData updateData)
        {
            var blockedSlots = _miningSlots.Where(s => s.SlotType == BearMiningSlotType.Locked).ToList();
            if (blockedSlots != null && blockedSlots.Count() > 0)
            {
                blockedSlots.ForEach(s =>
                {
                    s.UnlockLevel = updateData.ActionSlots[s.Id].RequiredLevel;
                    s.UnlockPrice = updateData.ActionSlots[s.Id].UnlockPrice;
                });
            }
        }

        /// <summary>
        /// Adds 5 with no cap at MaxFood, then notifies listeners and saves.
        /// </summary>
        public void Feed()
        {
            _currentFood += 5;
            FireBearStatusChange();
            SaveData();
        }

        public override void AddSlot(int slotId, int materialSid, int miningTimePerItem)
        {
            _currentFood -= 5;
            base.AddSlot(slotId, materialSid, miningTimePerItem);
        }

        protected override void ConfigureBearStatusData()
        {
            base.ConfigureBearStatusData();
            CurrentStatusData.MaxFood = MaxFood;
            CurrentStatusData.CurrentFood = _currentFood;
        }

        public override void LoadData()
        {
            base.LoadData();
            if (_unit.unitData.extraInfo != null && _unit.unitData.extraInfo.Count > 0)
                    _currentFood = CurrentStatusData.CurrentFood;
        }
    }
}
