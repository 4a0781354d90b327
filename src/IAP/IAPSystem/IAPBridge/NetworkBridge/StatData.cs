/*
 * Copies the statistics fields of an OrderData into PascalCase fields, which become the
 * StatisticsData object of each consume entry.
 */
namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class StatData
    {
        public string Pos;
        public string SubPos;
        public string Type;
        public double Cost;
        public string Currency;
        public int Bonus;

        public StatData(OrderData orderData)
        {
            Pos = orderData.pos;
            SubPos = orderData.subpos;
            Type = orderData.type;
            Cost = orderData.cost;
            Currency = orderData.currency;
            Bonus = orderData.bonus;
        }
    }
}
