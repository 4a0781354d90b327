using System;
using System.Collections.Generic;
using LitJson;
using SaveManagerNamespace;
using UnityEngine;

/// <summary>
/// Абстрактный класс, представляющий одно предложение в игре.
/// Инициализирует данные пользователя.
/// Также содержит в себе часть перегружаемых методов для неабстрактных предложений типа Gift, Bigsale и Promo
/// </summary>
public abstract class AbstractOffer {
    protected bool vipStatus;
    protected string CurrentSocialNetwork;

    protected AbstractOffer() {
        InitializeUserInfo();
    }

    /// <summary>
    /// Инициализирует основные данные о пользователе
    /// </summary>
    protected void InitializeUserInfo() {
        // The saved vip value is cast straight to int; any non-zero value counts as VIP.
        vipStatus = (int)PrefsManager.GetObj(PrefsTypes.vip) == 0 ? false : true;
        CurrentSocialNetwork = "Android";
    }

    /// <summary>
    /// Абстрактный метод обновления данных об акции
    /// </summary>
    public virtual void UpdateOffers() { }

    /// <summary>
    /// Метод покупки заданной акции, содержащейся в данном окне
    /// </summary>
    /// <param name="saleId">ID акции</param>
    public virtual void Buy(string saleId) {
        // Throws KeyNotFoundException if saleId was never added to the archive.
        SalesManager.Instance._actionsArchive[saleId].buyed = true;
    }

    /// <summary>
    /// Читает SalesItem's'ы из сохранения
    /// </summary>
    /// <param name="dataSave">Данные сохранения (обычно span с LitJson'ным содержимым)</param>
    /// <param name="archive">Архив, с которым работаем (обычно _offersArchive и _gifts)</param>
    protected void ReadSale(JsonData dataSave, IDictionary<string, SalesItem> archive) {
        // Duplicate sids in the save are kept only once, the first one wins; startTime is optional
        // and defaults to 0.
        for (int i = 0; i < dataSave.Count; i++) {
            var offer = dataSave[i];
            var type = offer["type"].ToString();
            var sid = offer["sid"].ToString();
            int defaultStartTime = 0;

            if (offer.Keys.Contains("startTime")) {
                defaultStartTime = Int32.Parse(offer["startTime"].ToString());
            }

            int calculatedStartTime = CalculateStartTime(type, sid, defaultStartTime);            
            // "buyed" is required; Boolean.Parse accepts only "true" or "false", ignoring case.
            var item = new SalesItem(sid, calculatedStartTime, Boolean.Parse(offer["buyed"].ToString()), type);
            if (!archive.ContainsKey(item.sid)) {
                archive.Add(item.sid, item);
            }
        }
    }

    /// <summary>
    /// Only "actions" of a non-zero type take their start time from the game data; any lookup or
    /// parse failure returns 0, not the saved time.
    /// </summary>
    private static int CalculateStartTime(String type, String sid, Int32 defaultStartTime) {
        var itemData = GameData.instance.jsonData[type];
        var newStartTime = defaultStartTime;

        if (type != "actions") {
            return newStartTime;
        }

        try {
            var sid2 = itemData[sid]["type"].ToString();

            if (sid2 == "0") {
                return newStartTime;
            }
            
            var time = itemData[sid]["time"].ToString();
            newStartTime = Int32.Parse(time);
            
            return newStartTime;
        } catch {
            return 0;
        }
    }
}
