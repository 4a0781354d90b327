/*
 * Serializable sale record built by SaleDataJsonParser: ID, order, image, timing, the platforms it
 * applies to, a payers flag, an unlock range and an array of SaleItem.
 */
namespace GameDataModel
{
    [System.Serializable]
    public class SaleData
    {
        public string ID;
        public int order;
        public string title;
        public ActionType type;
        public int startTime;
        public int duration;
        public string[] socialPlatforms;
        public bool forPayers;
        public int unlockQuest;
        public int unlockLevel;
        public int levelTo;
        public string image;
        public SaleItem[] saleItems;
    }
}
