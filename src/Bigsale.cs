/*
 * Keeps the shared sale dictionaries in SalesManager in step with the bigsale list for the current
 * platform. UpdateOffers walks each bigsale entry. For one that has started, it adds an archive
 * entry keyed by ID and an offer keyed by ID plus "_" plus type while the time window and unlock
 * level hold, or removes both when they do not. Buy and GetData pass through to the base class and
 * the data model.
 */
using System;
using System.Collections.Generic;

public class Bigsale : AbstractOffer {
    private GameDataModel.BigsaleDataModel offersInfo;

    /// <summary>
    /// Устанавливает архив с данными о BigSale
    /// </summary>
    /// <param name="data">Архив с данными о хранении акций</param>
    public Bigsale(GameDataModel.BigsaleDataModel data) {
        offersInfo = data;
        InitializeUserInfo();
    }

    /// <summary>
    /// Обновляет список акций
    /// </summary>
    public override void UpdateOffers() {
        base.UpdateOffers();
        
        // An empty model leaves both dictionaries untouched, including entries from earlier runs.
        if (offersInfo.GetCount() <= 0) {
            return;
        }

        int currentTime = UnixTime.instance.GetNowTime();

        // Every bigsale matching the platform and start time is checked in turn.
        foreach (var action in offersInfo._bigsaleData) {
            string sid = action.ID;
            if (action.socialPlatform != CurrentSocialNetwork) {
                continue;
            }

            // Sales that have not started are skipped without removal, so any entries they already
            // have stay as they are.
            if (currentTime < action.startTime) {
                continue;
            }

            int questSid = action.unlockQuest;
            int levelsid = action.unlockLevel;
            ActionType type = action.type;
            SalesItem item = null;
            bool isUnitTest = false;
            // && binds tighter than ||, so this reads (in window and level reached) || isUnitTest.
            // The window is inclusive at its end: startTime 1000 with duration 2 hours stays open
            // through time 8200.
            if ((action.startTime + action.duration * 3600) >= currentTime &&
                action.startTime <= currentTime && 
                UserManager.instance.userLevel >= levelsid || isUnitTest)
            {
                bool isNew = true;
                if (!SalesManager.Instance._actionsArchive.ContainsKey(sid))
                {
                    // A new archive entry takes the sale's configured startTime and starts
                    // unbought.
                    item = new SalesItem(sid, action.startTime, false, type.ToString());
                    SalesManager.Instance._actionsArchive.Add(sid, item);
                }
                else
                {
                    item = SalesManager.Instance._actionsArchive[sid];
                }

                if (isNew && !SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString()))
                {
                    SalesManager.Instance._offers.Add(sid + "_" + type.ToString(), item);
                }
            }
            else
            {
                // Removing the archive entry also drops its bought flag.
                if (SalesManager.Instance._actionsArchive.ContainsKey(sid))
                {
                    SalesManager.Instance._actionsArchive.Remove(sid);
                }
                if (SalesManager.Instance._offers.ContainsKey(sid + "_" + type.ToString()))
                {
                    SalesManager.Instance._offers.Remove(sid + "_" + type.ToString());
                }
            }
            continue;
        }
    }

    private void CheckAgressiveAction(String actionId)
    {
    }

    /// <summary>
    /// Реализация интерфейса покупки
    /// </summary>
    /// <param name="saleId">ID продаваемого предмета (акции)</param>
    public override void Buy(String saleId) {
        base.Buy(saleId);
    }

    /// <summary>
    /// Метод для получения данных Bigsale
    /// </summary>
    /// <param name="bigsaleID">ID Bigsale</param>
    /// <returns>Данные Bigsale по его ID</returns>
    public GameDataModel.BigsaleData GetData(String bigsaleID) {
        return offersInfo.GetBigsaleData(bigsaleID);
    }
}
