/*
 * Links the purchase flow to the game's screens. Before a purchase it saves the game and closes
 * action windows. After a reward it sets the vip pref to 1 and spawns the reward as treasures two
 * units above the main camera, with z set to 0.
 */
using SaveManagerNamespace;
using UnityEngine;

namespace IAPSystem
{
    public static class IapRewardViewBridge 
    {
        public static void OnAfterClickBuyBtn()
        {
            SaveManager.instance.SaveGame();
            WindowManager.instance.CloseActionWindows();
        }

        public static void AfterRewardComplete(System.Collections.Generic.Dictionary<int, int> reward)
        {
            PrefsManager.SetObj(PrefsTypes.vip,  1);
            
            var rewardPosition = Camera.main.gameObject.transform.position + new Vector3(0, 2, 0);
            rewardPosition.z = 0;
            TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(
                TreasuresManager.instance.ConvertToTreasureFormat(reward),
                rewardPosition, true, 2));
        }
    }
}
