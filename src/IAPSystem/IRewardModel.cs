using System.Collections.Generic;

namespace IAPSystem
{
    /// <summary>
    /// Turns a reward sid (and, for a big sale, its bundle's sub sid) into a map of reward ID to amount.
    /// </summary>
    public interface IRewardModel
    {
        Dictionary<int, int> GetRewardDic(string rewardSid, bool needBonus = false, string subSid = "");
    }
}
