/*
 * ActionData subtype that PromoDataJsonParser creates for type 2 entries, adding descriptions and
 * a shown sid, count and cooldown.
 */
using System.Collections.Generic;

namespace GameDataModel
{
    public class PremiumActionData : ActionData
    {
        public List<string> AdditionalDescriptions;
        public int SidToShow;
        public int CountToShow;
        public int ColdawnTimeSidToShow;
    }
}
