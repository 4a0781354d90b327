/*
 * Serializable record of one promo action as filled by PromoDataJsonParser, holding its type,
 * timing, flags, picture, unlock range and item, extra, per-platform price and item-order
 * dictionaries.
 */
namespace GameDataModel
{
    [System.Serializable]
    public class ActionData
    {
        public string ID;
        public int order;
        public ActionType type;
        public int startTime;
        /// <summary>
        /// Unsigned, and filled through GetUIntFromJson rather than the int reader used for
        /// startTime.
        /// </summary>
        public uint duration;
        public bool multipleBuy;//can buy multytimes
        public bool forPayers;
        public bool agressive;
        public string picture;

        public int unlockQuest;
        public int unlockLevel;
        public int levelTo;

        public DictInt_Int items;
        public DictInt_Int extra;
        public DictString_Int socialPlatformPrice;
        public DictInt_Int itemsOrder;
    }
}
