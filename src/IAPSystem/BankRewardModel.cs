/*
 * Builds a reward map for a bank item. It looks the item up by its sid parsed as an integer,
 * copies the item's price dictionary, and when a bonus is requested adds the item's Extra to every
 * amount; subSid is not used.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;

namespace IAPSystem
{
    public class BankRewardModel : IRewardModel
    {
        public Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false, string subSid = "")
        {
            BankItemData bankItemData = BankManager.instance.GetBankItemData(int.Parse(rewardSid));
            DictInt_Int rewardData = bankItemData.Price;
            Dictionary<int, int> tempData = new Dictionary<int, int>(rewardData);
            
            if (needBonus)
            {
                var extra = bankItemData.Extra;
                foreach (var pair in rewardData)
                {
                    var key = pair.Key;
                    // Reads from the source while writing to the copy, so the loop is not
                    // disturbed. Example: Price {1:100, 2:50} with Extra 10 gives {1:110, 2:60}.
                    tempData[key] += extra;
                }
            }
            
            return tempData.Keys.ToDictionary((sid) => sid, (sid) => tempData[sid]);
        }
    }
}
