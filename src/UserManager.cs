/*
 * Tracks the user's level and experience thresholds in step with Stock. AddToStock calls LevelUp
 * while EXP reaches needExp, and LevelUp grants the bonus back through Stock.AddAll and refreshes
 * the energy limit. A second later it refills FANTASY energy to that limit and queues the level-up
 * window. The instance is found in the scene on first access and cleared on destroy. LoadLevel
 * reads EXP from the stock, so it needs the stock loaded first.
 */
using GameDataModel;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using LitJson;
using System;

public class UserManager : MonoBehaviour
{
    public static UserManager instance
    {
        get
        {
            if (UserManager._instance == null)
                UserManager._instance = GameObject.FindObjectOfType<UserManager>();
            return UserManager._instance;
        }
    }

    public void LoadLevel()
    {
        this.userID = SystemInfo.deviceUniqueIdentifier;
        this.userLevel = int.Parse(SceneGameDataManager.instance.userJsonFile["levels"].ToString());
        this.currentExp = Stock.instance.GetMaterialCount(Stock.EXP);
        if (this.userLevel > 1)
        {
            this.prevNeedExp = GameData.GetModel<GameDataModel.LevelsDataModels>().GetLevel(this.userLevel).Experience;
        }
        this.needExp = GameData.GetModel<GameDataModel.LevelsDataModels>().GetLevel(this.userLevel + 1).Experience;
        Stock.instance.RefreshEnergyLimit();
    }

    public void LevelUp()
    {
        #region UserLevelUp
        Dictionary<int, int> reward = new Dictionary<int, int>();
        // The bonus comes from the level being left, read before userLevel is incremented.
        DictInt_Int dictInt_Int = GameData.GetModel<GameDataModel.LevelsDataModels>().GetLevel(userLevel).Bonus;
        foreach (int sid in dictInt_Int.Keys)
        {
            int value = dictInt_Int[sid];
            reward.Add(sid, value);
        }


        this.userLevel++;
        this.prevNeedExp = this.needExp;
        // needExp moves ahead before AddAll, so an EXP reward is compared against the new
        // threshold in AddToStock's loop.
        this.needExp = GameData.GetModel<GameDataModel.LevelsDataModels>().GetLevel(this.userLevel + 1).Experience;
        Stock.instance.AddAll(reward);
        Stock.instance.RefreshEnergyLimit();
        StartCoroutine(this.ShowWindowCoroutine(this.userLevel, reward));
        SalesManager.Instance.UpdateOffers();

        this.OnUserLvlUp(userLevel.ToString());
        #endregion
    }

    private IEnumerator ShowWindowCoroutine(int level, Dictionary<int, int> reward)
    {
        yield return new WaitForSeconds(1f);
        // Example: energy 12 with limit 30 adds 18 through Add, which fires the usual stock
        // events; energy above the limit is left alone.
        if (Stock.instance.GetMaterialCount(Stock.FANTASY) < Stock.instance.energyLimit)
        {
            Stock.instance.Add(Stock.FANTASY, Stock.instance.energyLimit - Stock.instance.GetMaterialCount(Stock.FANTASY));
        }
        Hashtable table = new Hashtable();
        table.Add("bonuses", reward);
        table.Add("level", level);

        if (!WorldManager.instance.IsTutorial)
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.levelUpWindow, WindowPriority.High, table);
        }

    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public static event System.Action<string> UserLvlUp;
    protected virtual void OnUserLvlUp(string lvl) {
        // Copying to a local stops an unsubscribe between the null check and the call from nulling
        // the invocation.
        System.Action<string> handler = UserLvlUp;
        if (handler != null)
            handler(lvl);

        if (!WorldManager.instance.IsFriendWorld)
            SocialNetworkingManager.instance.SyncUserDataWebRequest(null);
    }

    private static UserManager _instance;

    public string userID;

    public int needExp;

    public int currentExp;

    public int prevNeedExp;

    public int userLevel;

   
}
