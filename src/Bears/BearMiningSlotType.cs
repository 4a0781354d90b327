/*
 * States a bear mining slot can be in, marked Serializable for storage.
 */
using System;

namespace Bears
{
    [Serializable]
    public enum BearMiningSlotType
    {
        Harvest,
        Product,
        InQueue,
        Free,
        Locked,
    }
}
