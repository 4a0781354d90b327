/*
 * Snapshot of a bear's state that BearLogic serializes into the unit's extraInfo and passes to
 * BearStatusChanged listeners. SimpleBearLogic fills the food fields and DonateBearLogic fills
 * DieTime.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Bears
{
    [Serializable]
    public class BearStatusData
    {
        public BearStatusData()
        {
        }

        public int BearId { get; set; }

        public int OrderInHut { get; set; }

        public int CurrentFood { get; set; }

        public int MaxFood { get; set; }

        public int DieTime { get; set; }

        public List<BearMiningSlot> MiningSlots { get; set; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append(String.Format("RepaceId: {0}; Order in hut: {1}", BearId, OrderInHut));
            // MiningSlots must be set, or this loop throws.
            foreach (BearMiningSlot o in MiningSlots)
            {
                result.Append(String.Format("\n{0}", o));
            }

            return result.ToString();
        }
    }
}
