/*
 * Adds a limited lifetime to the bear. Live advances a clock on each tick, resynced to server
 * time, toward _dieTime. Once the clock gets there, Die runs but removes the unit only when every
 * slot is Free. It therefore retries on every tick and after each RemoveSlot until the queue is
 * empty. Locked slots are freed on load, so this bear starts with every slot open.
 */
using System;
using System.Linq;
using UnityEngine;
using GameDataModel;


namespace Bears
{
    public class DonateBearLogic : BearLogic
    {
        private int _dieTime;
        private int _currentTime;

        public DonateBearLogic(BearData data, int orderInHut, UserManager user, UnixTime unixTime, WorldManager worldManager, Unit unit) : base(data, orderInHut, user, unixTime, worldManager, unit)
        {
        }

        public event Action<int> BearDie;

        public override void SubscrubeOnTimers()
        {
            base.SubscrubeOnTimers();
            RefreshTime();
            Timer.OnTick += Live;
            UnixTime.OnServerTimeSync += RefreshTime;
        }

        public override void UpdateBearData(BearData updateData)
        {
        }

        protected override void ConfigureBearStatusData()
        {
            base.ConfigureBearStatusData();
            CurrentStatusData.DieTime = _dieTime;
        }

        /// <summary>
        /// Once the clock reaches _dieTime the counter stops and Die is attempted on every later
        /// tick.
        /// </summary>
        private void Live()
        {
            if (_currentTime < _dieTime)
                _currentTime++;
            else
                Die();
        }

        /// <summary>
        /// Any slot that is not Free postpones death. Removing the tick and sync handlers first
        /// keeps Live from calling Die again.
        /// </summary>
        private void Die()
        {
            var freeSlots = _miningSlots.Where(s => s.SlotType == BearMiningSlotType.Free).ToList();
            if (freeSlots.Count != _miningSlots.Count)
                return;

            UnixTime.OnServerTimeSync -= RefreshTime;
            Timer.OnTick -= Live;
            FireBearDie();
            _unit.replace.FreeAfterDelete();
            _unit.replace.DeleteUnit();
        }

        private void RefreshTime()
        {
            _currentTime = _unixTime.GetNowTime();
        }

        public override void RemoveSlot(int slotId)
        {
            base.RemoveSlot(slotId);
            if (_currentTime >= _dieTime)
                Die();
        }

        /// <summary>
        /// A saved DieTime of 0 counts as unset, so a new lifetime of now plus LifeTime starts.
        /// Without saved data CurrentStatusData is null, so an error is logged before the fallback.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            if (CurrentStatusData == null)
                Debug.LogError(CurrentStatusData + " is null");
            if (_unit.unitData.extraInfo != null && CurrentStatusData != null && CurrentStatusData.DieTime != 0)
                    _dieTime = CurrentStatusData.DieTime;
                else
                    _dieTime = _unixTime.GetNowTime() + _bearData.LifeTime;

            var lockedSlots = _miningSlots.Where(s => s.SlotType == BearMiningSlotType.Locked).ToList();
            lockedSlots.ForEach(s => s.SlotType = BearMiningSlotType.Free);
        }

        private void FireBearDie()
        {
            var handler = BearDie;
            if (handler != null) handler(_unit.unitData.id);
        }
    }
}
