using System.Collections.Generic;
using GameDataModel;

namespace IAPSystem
{
    /// <summary>
    /// Reward of a big sale bought for real money. rewardSid is the sale's id (OrderData.pos) and
    /// subSid the bundle's number in the sale (OrderData.subpos); the reward is the contents
    /// ("items") of that bundle.
    /// </summary>
    public class BigsaleRewardModel : IRewardModel
    {
        public Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false, string subSid = "")
        {
            BigsaleData bigsaleData = SalesManager.Instance.GetBigsale(rewardSid);
            return new Dictionary<int, int>(bigsaleData.items[int.Parse(subSid)].items);
        }
    }
}
