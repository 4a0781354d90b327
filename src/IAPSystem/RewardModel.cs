/*
 * Two reward models turn a reward sid into a new map of item id to amount. RewardModel reads a
 * bank item's Price map from game data, while ActionRewardModel looks up a promo through
 * SalesManager and merges its extra amounts into its items. Each returns a dictionary built by
 * ToDictionary, not the source map.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;

namespace IAPSystem
{
    public class RewardModel : IRewardModel
    {
        public Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false, string subSid = "")
        {
            // The sid must parse as an int, and needBonus is ignored here.
            DictInt_Int rewardData = GameData.GetModel<BankItemDataModel>().GetBankItem(int.Parse(rewardSid)).Price;
            return rewardData.Keys.ToDictionary((sid) => sid, (sid) => rewardData[sid]);
        }
    }

    public class ActionRewardModel : IRewardModel
    {
        public Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false, string subSid = "")
        {
            GameDataModel.ActionData actionData = SalesManager.Instance.GetPromo(rewardSid);
            DictInt_Int rewardData = actionData.items;
            // Extras are added to this copy, so the promo's own items map is left unchanged.
            Dictionary<int, int> tempData = new Dictionary<int, int>(rewardData);
            // Extra amounts are added onto items, e.g. items {1:100} with extra {1:10, 2:5} gives
            // {1:110, 2:5}.
            foreach (var pair in actionData.extra)
            {
               var key = pair.Key;
               var val = pair.Value;
               if(tempData.ContainsKey(key))
               {
                   tempData[key] += val;
               }
               else
               {
                   tempData.Add(key, val);
               }
            }
            
            // The result holds the same keys and merged amounts as tempData.
            var returnDic = tempData.Keys.ToDictionary((sid) => sid, (sid) => tempData[sid]);
            return returnDic;
        }
    }
}
