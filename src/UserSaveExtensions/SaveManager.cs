/*
 * Writes the player's state to PlayerPrefs and local files when the app quits or pauses, then
 * pushes it to the server. SaveGame runs the territory, user info and friend data steps in order
 * before the server sync and PlayerPrefs.Save, and skips everything during the tutorial. User info
 * is built by walking every UserSaveType, asking GetObjectForSave for the live object and storing
 * it under its GetSaveName key in one JSON object. The extension class maps each type to a local
 * key, server key, server path and sync flag; GetServerPath is what the server loading code uses
 * to find each value.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using Newtonsoft.Json;
using SaveManagerNamespace;
using UnityEngine;
using UserSaveExtensions;

public class SaveManager : MonoBehaviour
{
    #region *** SINGLETON ***

    private static SaveManager _instance;
    /// <summary>
    /// Invoked at the start of every save that is not skipped for the tutorial, before any state is
    /// collected.
    /// </summary>
    public System.Action OnPauseSaveGame;

    public static SaveManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<SaveManager>();
            return _instance;
        }
    }
    #endregion

    private void OnApplicationQuit()
    {
        // Quitting saves too, subject to the same tutorial check.
        SaveGame();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only the move into pause saves; resuming passes false and does nothing.
        if (pauseStatus)
            SaveGame();
    }

    public bool SaveGame()
    {
        // Returns false with nothing written, not even PlayerPrefs.Save, while the tutorial is
        // active.
        if (WorldManager.instance.IsTutorial)
        {
            return false;
        }
        if (OnPauseSaveGame != null)
            OnPauseSaveGame();

        SaveTerritory();
        SaveUserInfo();
        SaveFriendData();
        PushSave();
        // Called last, after all the pref writes above.
        PlayerPrefs.Save();
        
        return true;
    }

    private void PushSave()
    {
        // Friend worlds are never pushed, the same rule SaveTerritory and SaveLastSceneName apply.
        if(!WorldManager.instance.IsFriendWorld)
            SocialNetworkingManager.instance.SyncUserDataWebRequest(null);
    }

    private void SaveTerritory()
    {
        // A friend's world is not saved as the player's territory.
        if(WorldManager.instance.IsFriendWorld)
        {
            return;
        }

        SaveTerritoryChanges();
        TryMergeUnitsData();
    }
    private void SaveTerritoryChanges()
    {
        // Nested map of unit changes, serialized whole into the CurrentSceneChanges pref and a
        // WORLD_CHANGES file with identical JSON.
        Dictionary<string, Dictionary<string, UnitData>> unitChanges = WorldManager.instance.helper.CurrentUnitChanges;

        string json = JsonConvert.SerializeObject(unitChanges);

        PrefsManager.SetObj(PrefsTypes.CurrentSceneChanges, json);
        
        AppManager.WriteFile("WORLD_CHANGES", json);
    }
    private static void TryMergeUnitsData()
    {
        // The merge happens only when a world change is pending, after the changes were stored.
        if (AppManager.instance.needChangeWorld)
            WorldManager.instance.MergeUnitData();
    }
    private void SaveUserInfo()
    {
        Dictionary<string, object> saveDic = GenerateSaveDic();

        // Each value is whatever GetObjectForSave returned, e.g. a bool for IsTutorial or
        // "yes"/"no" for the rate flag.
        string json = JsonConvert.SerializeObject(saveDic);

        PrefsManager.SetObj(PrefsTypes.User, json);
        SaveLastSceneName();
        
        AppManager.WriteFile("USER_SAVE", json);
    }

    /// <summary>
    /// One entry per UserSaveType value. An enum value with no case in GetObjectForSave throws, and
    /// Add throws on duplicate save names, so a new enum member needs a case there.
    /// </summary>
    private Dictionary<string, object> GenerateSaveDic()
    {
        Dictionary<string, object> saveDic = new Dictionary<string, object>();

        var types = Enum.GetValues(typeof(UserSaveExtensions.UserSaveType));

        foreach (var type in types)
        {
            UserSaveExtensions.UserSaveType userType = (UserSaveExtensions.UserSaveType) type;
            string key = userType.GetSaveName();
            object save = GetObjectForSave(userType);
            saveDic.Add(key, save);
        }

        return saveDic;
    }

    private void SaveLastSceneName()
    {
        // A null or empty world name, or a friend world, leaves the previous LastSceneName in
        // place.
        if (!String.IsNullOrEmpty(AppManager.instance.ChangeWorldName) && !WorldManager.instance.IsFriendWorld)
        {
            PrefsManager.SetObj(PrefsTypes.LastSceneName, AppManager.instance.ChangeWorldName);
        }
    }
    
    private void SaveFriendData()
    {
        FriendsManager.instance.SaveFriendData();
    }
    
    /// <summary>
    /// Returns the object each manager exposes for one save slot; SaveUserInfo serializes it right
    /// away.
    /// </summary>
    public object GetObjectForSave(UserSaveExtensions.UserSaveType type)
    {
        switch (type)
        {
            case UserSaveExtensions.UserSaveType.Stock:
                return Stock.instance.GetStockByWorldState();
            case UserSaveExtensions.UserSaveType.Shop:
                return SceneGameDataManager.instance.ShopItemsData;
			case UserSaveExtensions.UserSaveType.ShipHold:
                return SceneGameDataManager.instance.shipSidAndCount.GetDictionary(false);
			case UserSaveExtensions.UserSaveType.HoldLevel:
                return UserControllerManager.instance.backPackLevel;
			case UserSaveExtensions.UserSaveType.OpenWorlds:
                return WorldManager.instance.openWorldSids;
			case UserSaveExtensions.UserSaveType.Levels:
                return UserManager.instance.userLevel;
			case UserSaveExtensions.UserSaveType.Quests:
                return QuestManager.instance.questDataDictionary;
			case UserSaveExtensions.UserSaveType.Actions:
                return SalesManager.Instance._actionsArchive;
			case UserSaveExtensions.UserSaveType.Bigsale:
                return SalesManager.Instance._bigsaleArchive;
			case UserSaveExtensions.UserSaveType.Sale:
                return SalesManager.Instance._salesArchive;
			case UserSaveExtensions.UserSaveType.Energy:
                return EnergyManager.instance.lastGetTime;
			case UserSaveExtensions.UserSaveType.IsTutorial:
                return UserControllerManager.instance.isTutorial;
			case UserSaveExtensions.UserSaveType.IsTutorialComplete:
                return UserControllerManager.instance.isTutorialComplete;
			case UserSaveExtensions.UserSaveType.OpenedChapter:
                return QuestManager.instance.GetChapterDataToSave();
			case UserSaveExtensions.UserSaveType.ShowRateWind:
                return NotificationManager.instance.GetRateShow();
			case UserSaveExtensions.UserSaveType.ShowFbWind:
                return NotificationManager.instance.GetFBShow();
			case UserSaveExtensions.UserSaveType.NewUpdateQuests:
                return QuestManager.instance.GetNewQuests();
			case UserSaveExtensions.UserSaveType.HeroView:
                return SceneGameDataManager.instance.HeroView;
			case UserSaveExtensions.UserSaveType.Advertising:
                return UnityAds.AdvertisingManager.Instance.UnitsGivingAdvertising;
			case UserSaveExtensions.UserSaveType.CurrentOrderData:
                return IAPNative.Instance.CurrentOrderData;
			case UserSaveExtensions.UserSaveType.Pinata:
                return PinataGameManager.instance.GetSaveData();
			case UserSaveExtensions.UserSaveType.Retention:
                return RetentionManager.instance.GetSaveData();
			case UserSaveExtensions.UserSaveType.FriendsViral:
                return FriendsViralManager.GetSave();
			case UserSaveExtensions.UserSaveType.Achievements:
                return GameServicesManager.instance.GetAchievementProgress();
			case UserSaveExtensions.UserSaveType.Leaderboards:
                return GameServicesManager.instance.GetLeaderboardScore();
			case UserSaveExtensions.UserSaveType.CalendarGifts:
                return CalendarManager.GetCalendarDataToSave();
			case UserSaveExtensions.UserSaveType.CollectedReward:
                return CalendarManager.GetRewardDataToSave();
            default:
                // Logs before throwing, and the exception ends SaveGame after the territory step
                // has already run.
                DebugLogger.Log(this, "Need Add Returned Obj in SaveManager - GetObjectForSave: " + type, LogColor.CYAN);
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }
}

namespace UserSaveExtensions
{
    public static class UserSaveTypeExtension
    {
        /// <summary>
        /// Local key for each slot in the User pref JSON. Types without a case fall back to the
        /// enum name, e.g. Sale gives "Sale".
        /// </summary>
        public static string GetSaveName(this UserSaveType saveType)
        {
            switch (saveType)
            {
                case UserSaveType.Shop:
                    return "shop";
                case UserSaveType.Stock:
                    return "stock";
                case UserSaveType.Actions:
                    return "actions";
                case UserSaveType.Bigsale:
                    return "bigsale";
                case UserSaveType.Energy:
                    return "energy";
                case UserSaveType.IsTutorial:
                    return "isTutorial";
                case UserSaveType.IsTutorialComplete:
                    return "isTutorialComplete";
                case UserSaveType.OpenedChapter:
                    return "openedChapter";
                case UserSaveType.ShowRateWind:
                    return "showRateWind";
                case UserSaveType.ShowFbWind:
                    return "showFBWind";
                case UserSaveType.NewUpdateQuests:
                    return "newUpdateQuests";
                case UserSaveType.ShipHold: //server syncs as "expeditionHold"
                    return "expeditionHold";
                case UserSaveType.HoldLevel:
                    return "holdLevel";
                case UserSaveType.OpenWorlds: //server syncs as "worlds"
                    return "openWorlds";
                case UserSaveType.Levels:
                    return "levels";
                case UserSaveType.Quests:
                    return "quests";
                case UserSaveType.HeroView:
                    return "heroView";
                case UserSaveType.Advertising:
                    return "advertising";
                case UserSaveType.CurrentOrderData:
                    return "CurrentOrderData";
                case UserSaveType.Pinata:
                    return "Pinata";
                case UserSaveType.Retention:
                    return "Retention";
                case UserSaveType.FriendsViral:
                    return "FriendsViral";
                case UserSaveType.Achievements:
                    return "Achievements";
                case UserSaveType.Leaderboards:
                    return "Leaderboards";
                case UserSaveType.CalendarGifts:
                    return "calendarGifts";
                case UserSaveType.CollectedReward:
                    return "collectedReward";
                default:
                    return saveType.ToString();
            }
        }

        /// <summary>
        /// Key under data/json/user on the server. Only four types differ from the enum name, e.g.
        /// Levels is read from "level" while saved locally as "levels".
        /// </summary>
        public static string GetServerSaveName(this UserSaveType saveType)
        {
            switch (saveType)
            {
                case UserSaveType.Levels:
                    return "level";
                case UserSaveType.OpenWorlds:
                    return "worlds";
                case UserSaveType.ShipHold:
                    return "expeditionHold";
                case UserSaveType.HeroView:
                    return "heroView";
                default:
                    return saveType.ToString();
            }
        }

        /// <summary>
        /// Stock and Quests are the two types excluded; all others report true.
        /// </summary>
        public static bool NeedSyncWithServer(this UserSaveType saveType)
        {
            bool isNeedSync = true;
            switch (saveType)
            {
                case UserSaveType.Stock:
                        isNeedSync = false;
                    break;
                case UserSaveType.Quests:
                    isNeedSync = false;
                    break;
            }
            
            return isNeedSync;
        }
        
        /// <summary>
        /// Builds data/json/user/&lt;server name&gt;, e.g. Levels gives "data/json/user/level".
        /// Stock and Quests instead live at their own paths directly under data/json.
        /// </summary>
        public static string GetServerPath(this UserSaveType saveType)
        {
            string path = "data/json/user/" + GetServerSaveName(saveType);
            
            switch (saveType)
            {
                case UserSaveType.Stock:
                    path = "data/json/stock";
                    break;
                case UserSaveType.Quests:
                    path = "data/json/quests";
                    break;
            }

            return path;
        }
    }
}
