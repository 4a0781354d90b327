/*
 * Holds the state of one mining slot, serialized inside BearStatusData. AppointmentTime and
 * FinishTime are absolute values from UnixTime.GetNowTime, and SlotType decides which operations
 * BearLogic allows.
 */
using System;


namespace Bears
{
    [Serializable]
    public class BearMiningSlot
    {
        public BearMiningSlot()
        {
        }

        public int Id { get; set; }

        public int MaterialSid { get; set; }

        public int MaterialCount { get; set; }

        public int MiningTimePerItem { get; set; }

        public int FinishTime { get; set; }

        public int AppointmentTime { get; set; }

        public int UsePrice { get; set; }

        public int UnlockPrice { get; set; }

        public int UnlockLevel { get; set; }

        public BearMiningSlotType SlotType { get; set; }

        /// <summary>
        /// Formats the slot for logs; the finish part is computed as FinishTime minus the current
        /// time.
        /// </summary>
        public override string ToString()
        {
            TimeSpan t = TimeSpan.FromSeconds(FinishTime);
            string answer = string.Format("{0:D2}h:{1:D2}m:{2:D2}s:{3:D3}ms",
                    t.Hours,
                    t.Minutes,
                    t.Seconds,
                    t.Milliseconds);
            string result = String.Format("Slot id: {0}; Material sid: {1}; Material Count: {2}; Finish in: {3}; Slot type: {4:g}",
                Id, MaterialSid, MaterialCount, TimeConverter.timeToString(FinishTime - UnixTime.instance.GetNowTime()), SlotType);
            return result;
        }

        /// <summary>
        /// Resets only the type and material; times and per-item timing keep their values.
        /// </summary>
        public void ClearData()
        {
            SlotType = BearMiningSlotType.Free;
            MaterialSid = 0;
        }
    }
}
