using System.Collections.Generic;
using GameDataModel;

namespace IAPSystem
{
    /// <summary>
    /// Reward of a big sale bought for real money. rewardSid is the sale's id (OrderData.pos); the
    /// reward is the contents ("items") of the sale's bundle. Only the sale id reaches this model, so
    /// a sale must hold exactly one bundle to be paid out: with several the bundle bought cannot be
    /// told apart, and nothing is granted (logged as an error).
    /// </summary>
    public class BigsaleRewardModel : IRewardModel
    {
        public Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false)
        {
            BigsaleData bigsaleData = SalesManager.Instance.GetBigsale(rewardSid);
            var reward = new Dictionary<int, int>();

            if (bigsaleData.items == null || bigsaleData.items.Count != 1)
            {
                CustomLogger.DebugLogger.Error(this, "Bigsale " + rewardSid + " has no single bundle to reward");
                return reward;
            }

            foreach (var pair in bigsaleData.items[0].items)
            {
                reward.Add(pair.Key, pair.Value);
            }

            return reward;
        }
    }
}
