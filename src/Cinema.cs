/*
 * Opens the advertising reward window for this building, caching the daily rewarded material
 * counts and the first attempt time from the advertising manager so that
 * RefreshRewardedMaterialsCounts can later hand them back. When the daily limit is reached, a
 * high-priority notice with a title and message is queued first. The watch window is queued in
 * every case, with the same parameter table, so after the limit it also carries that title and
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityAds;
using UnityEngine;

public class Cinema : Unit
{
    public int firstAttemptTime;
    public Dictionary<int, int> rewardedMaterialsCounts;

    public override void Start()
    {
        base.Start();
    }

    public override void OpenWindow()
    {
        var buildingRewardedMaterialsDailyCount = AdvertisingManager.Instance.GetBuildingsRewardedMaterials(sid);

        rewardedMaterialsCounts = 
            AdvertisingManager.Instance.GetBuildingsRewardedMaterials(sid).rewardedMaterialsCounts;
        firstAttemptTime = buildingRewardedMaterialsDailyCount.firstAttemptTime;

        Hashtable windowParameters = new Hashtable();
        
        if (AdvertisingManager.Instance.IsLimitRiched)
        {
            windowParameters.Add("title", Lang.localeDictionary["flash:1494509097677"]);
            windowParameters.Add("message", Lang.localeDictionary["flash:1502369283430"]); 
            WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, WindowPriority.High, windowParameters);
        }
        
        windowParameters.Add("unitSid", sid.ToString());
        windowParameters.Add("1stAttemptTime", firstAttemptTime.ToString());
        WindowManager.instance.AddWindowToQueue(WindowUtility.watchAddWindow, WindowPriority.Normal, windowParameters);
    }
    
    public void RefreshRewardedMaterialsCounts()
    {
        AdvertisingManager.Instance.RefreshUnitsGivingAdvertising(sid, firstAttemptTime, rewardedMaterialsCounts);
    }
}
