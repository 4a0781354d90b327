/*
 * Holds a fixed registry of saved values, where each public static PrefsData instance ties one
 * PrefsTypes value to a sync flag and a storage kind (int or string). Entries are found by
 * reflection over the class's public static fields. GetPrefData caches them in PrefsList on first
 * use. PrefsManager relies on GetPrefsReturnType to choose how to store a value and to refuse
 * types that have no entry. GetSyncList collects the types whose sync flag is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace SaveManagerNamespace
{
    public class PrefsData
    {
        /// <summary>
        /// When true, this entry's Type is included in the list returned by GetSyncList.
        /// </summary>
        public bool NeedSync;

        /// <summary>
        /// GetPrefData matches entries by this value. PrefsManager turns it into the PlayerPrefs
        /// key through ToString, except for SceneName.
        /// </summary>
        public PrefsTypes Type;

        /// <summary>
        /// Decides whether PrefsManager uses SetInt/GetInt or SetString/GetString for this entry.
        /// </summary>
        public PrefsReturnType ReturnType;

        /// <summary>
        /// Debug text with one line per field. For the Vip entry it gives
        /// "NeedSync:True\nType:vip\nReturnType:Int\n".
        /// </summary>
        public override string ToString()
        {
            var txt = "NeedSync:" + NeedSync + "\n";
            txt += "Type:" + Type + "\n";
            txt += "ReturnType:" + ReturnType + "\n";
            return txt;
        }

        /// <summary>
        /// Entries from here down form the registry. The field names are never used as keys; only
        /// the Type value matters for lookup and storage.
        /// </summary>
        public static readonly PrefsData NewMarkedQuests = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NewMarkedQuests,
            ReturnType = PrefsReturnType.String
        };

        /// <summary>
        /// For String entries, PrefsManager stores data.ToString(), so any object is accepted on
        /// write and a string comes back on read.
        /// </summary>
        public static readonly PrefsData CurrentSceneChanges = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CurrentSceneChanges,
            ReturnType = PrefsReturnType.String
        };

        /// <summary>
        /// For Int entries, PrefsManager unboxes the value with (int), so SetObj must receive a
        /// boxed int. SetObjWithCheckDataType can instead take a numeric string and parse it first.
        /// </summary>
        public static readonly PrefsData TimeWhenBonusLevelTake = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.TimeWhenBonusLevelTake,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// This entry's NeedSync is true, so its Type appears in GetSyncList.
        /// </summary>
        public static readonly PrefsData TimeCheckpoint = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.TimeCheckpoint,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// The field name and the enum member differ in casing, and the stored key follows the enum
        /// member: "AdsTimeCheckPoint".
        /// </summary>
        public static readonly PrefsData AdsTimeCheckpoint = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.AdsTimeCheckPoint,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData DayNumber = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.DayNumber,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData WatchAddCounter = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.WatchAddCounter,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData NeedShineCount = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NeedShineCount,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// Synced and string-typed, so it is written with SetString and is listed by GetSyncList.
        /// </summary>
        public static readonly PrefsData CurrentLanguage = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.CurrentLanguage,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData DailyQuestStage = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.DailyQuestStage,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData DailyQuests = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.DailyQuests,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData MadeGuestActions = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.MadeGuestActions,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData GuestTimeCheckpoint = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.GuestTimeCheckpoint,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData BigSaleRubbyStarted = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.BigSaleRubbyStarted,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData WorkersHireData = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.WorkersHireData,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData TimeForCalendarShine = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.TimeForCalendarShine,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData OpenCount = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.OpenCount,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData OnceAtDay = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.OnceAtDay,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData LastUpdateTime = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.LastUpdateTime,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData NewUpdateQ = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.NewUpdateQ,
            ReturnType = PrefsReturnType.String
        };

        /// <summary>
        /// PrefsManager logs a warning containing the value on every read and every write of this
        /// type.
        /// </summary>
        public static readonly PrefsData NeedConnectGameServices = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NeedConnectGameServices,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData LastSceneName = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.LastSceneName,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData NeedConnectFb = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NeedConnectFb,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData TreasureFirstTime = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.TreasureFirstTime,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// Stored under the key "vip", the enum member's own name, not the field name.
        /// </summary>
        public static readonly PrefsData Vip = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.vip,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData ClickRateButton = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.ClickRateButton,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// This entry's own NeedSync flag is false, so it is left out of GetSyncList.
        /// </summary>
        public static readonly PrefsData NeedSyncSave = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NeedSyncSave,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData Port = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.Port,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// Stored under the key "friends", taken from the enum member.
        /// </summary>
        public static readonly PrefsData Friends = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.friends,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData OpenNumber = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.OpenNumber,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData ViralGiftMidnight = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.ViralGiftMidnight,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// Stored under the key "createtime", taken from the enum member.
        /// </summary>
        public static readonly PrefsData Createtime = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.createtime,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData PlaySoundEfx = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.PlaySoundEfx,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData PlaySoundMusic = new PrefsData
        {
            NeedSync = true,
            Type = PrefsTypes.PlaySoundMusic,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData BundleVersionData = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.BundleVersionData,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData SidToBundleNameDependency = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.SidToBundleNameDependency,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData StatisticsLog = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.StatisticsLog,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData CurStatLog = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CurStatLog,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData TimeTraveler = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.TimeTraveler,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData ServerTimeDifference = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.ServerTimeDifference,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData User = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.User,
            ReturnType = PrefsReturnType.String
        };

        /// <summary>
        /// This is the only entry whose key is not its enum name. PrefsManager.CheckForUniques
        /// replaces the key with a scene name, so this single entry holds a separate stored string
        /// per scene.
        /// </summary>
        public static readonly PrefsData SceneName = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.SceneName,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData PushData = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.PushData,
            ReturnType = PrefsReturnType.String
        };

        /// <summary>
        /// Kept as a single int, so the caller must pack the position into one integer before
        /// calling SetObj.
        /// </summary>
        public static readonly PrefsData CameraPosition = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CameraPosition,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData PushIDS = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.PushIDS,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData SessionStart = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.SessionStart,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData SessionEnd = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.SessionEnd,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData UnlockedShopitems = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.UnlockedShopitems,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData NewStockItems = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.NewStockItems,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData CreateAnimalFriend = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CreateAnimalFriend,
            ReturnType = PrefsReturnType.String
        };

        public static readonly PrefsData DataVisitGameForAchievement = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.DataVisitGameForAchievement,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData CountOfRateWindowWasShowed = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CountOfRateWindowWasShowed,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData CountOfFBWindowWasShowed = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.CountOfFBWindowWasShowed,
            ReturnType = PrefsReturnType.Int
        };

        public static readonly PrefsData TimeForNextGetEnergyBySpeedUp = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.TimeForNextGetEnergyBySpeedUp,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// A new entry must be declared public static PrefsData to be found. A PrefsTypes value
        /// without an entry reads back as null and is never written.
        /// </summary>
        public static readonly PrefsData RetentionTime = new PrefsData
        {
            NeedSync = false,
            Type = PrefsTypes.RetentionTime,
            ReturnType = PrefsReturnType.Int
        };

        /// <summary>
        /// Reflects over every public static field and casts each value to PrefsData, so a public
        /// static field of any other type here would make the cast throw. PrefsList is a property
        /// whose backing field is private, so it is not picked up. Each call builds a fresh list.
        /// </summary>
        public static List<PrefsData> GetAllFields()
        {
            var prefType = typeof(PrefsData);
            var fields = prefType.GetFields((System.Reflection.BindingFlags.Static
                | System.Reflection.BindingFlags.Public));

            return fields.Select(field => (PrefsData)field.GetValue(null)).ToList();
        }

        /// <summary>
        /// Lazily filled cache for GetPrefData. In this class it is assigned only there, once, and
        /// never refreshed.
        /// </summary>
        public static List<PrefsData> PrefsList { get; private set; }

        /// <summary>
        /// Linear search over the cached list. It returns null when no entry has the type, and the
        /// first match when several share it.
        /// </summary>
        public static PrefsData GetPrefData(PrefsTypes type)
        {
            if (PrefsList == null)
                PrefsList = GetAllFields();

            return PrefsList.FirstOrDefault(prefs => prefs.Type == type);
        }

        /// <summary>
        /// A missing entry maps to PrefsReturnType.Null, which PrefsManager treats as unregistered:
        /// it logs and skips the read or write.
        /// </summary>
        public static PrefsReturnType GetPrefsReturnType(PrefsTypes type)
        {
            var data = GetPrefData(type);

            if (data == null)
                return PrefsReturnType.Null;

            return data.ReturnType;
        }

        /// <summary>
        /// Rebuilds the list by reflection on every call rather than using PrefsList. The result
        /// includes TimeCheckpoint, DayNumber and CurrentLanguage, but not DailyQuests.
        /// </summary>
        public static List<PrefsTypes> GetSyncList()
        {
            List<PrefsData> listOfFields = GetAllFields();

            return 
                (from pref in listOfFields where pref.NeedSync 
                    select pref.Type).ToList();
        }

    }
}
