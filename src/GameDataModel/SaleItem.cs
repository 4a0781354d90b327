/*
 * Plain holder for the numbers of one sale entry; it has no behavior.
 */
namespace GameDataModel {
    public class SaleItem {
        public int sid;
        public int count;
        public int price;
        public int priceSid;
        public int maxCount;
    }
}
