/*
 * Builds one shared game-data object on first use. It parses a JSON resource, keeps a
 * ScriptableDataManager for typed model lookup, and registers a big-sale advertising event at
 * startup. The first read of instance constructs the object, which subscribes to
 * UserManager.UserLvlUp. It then parses dataJSON/game into jsonData, reads the sale settings from
 * the MoneyDataModels entry for SOCIAL, and hands an event window to AdvertisingEventsModel.
 * GetModel goes through instance, so any model lookup also triggers this setup, and
 * BigSaleRubbyModel keeps its numbers as strings that the sale methods parse back with int.Parse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Advertising;
using GameDataModel;
using SaveManagerNamespace;

public class GameData
{
    private static GameData _instance;
    public JsonData jsonData;
    private ScriptableDataManager modelsManager;

    private GameData()
    {
        modelsManager = new ScriptableDataManager();
        UserManager.UserLvlUp += InstanceOnUserLvlUp;
    }

    public static GameData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameData();
                _instance.jsonData = JsonMapper.ToObject(_instance.ReadFromResources("dataJSON/game"));
                // _instance is already assigned at this point, so the GetModel call inside
                // ReadData reaches this same object through instance instead of constructing a
                // second one.
                _instance.ReadBigSaleRubbyData();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Any call forces the lazy setup in instance before the lookup is passed on to
    /// ScriptableDataManager.GetData.
    /// </summary>
    public static T GetModel<T>() where T : ScriptableObject
    {
        return instance.modelsManager.GetData<T>();
    }


    private BigSaleRubbyModel _bigSaleAdminData;

    private void ReadBigSaleRubbyData()
    {
        _bigSaleAdminData = BigSaleRubbyModel.ReadData(jsonData);
        AddBigSaleRubbyFromStartGame();
    }

    private void AddBigSaleRubbyFromStartGame()
    {
        // int.Parse throws a FormatException on a non-integer string, and because this runs inside
        // the instance getter, that exception would stop the first access to GameData.
        var isSaleStart = int.Parse(_bigSaleAdminData.DateStart);
        var isSaleEnd = int.Parse(_bigSaleAdminData.DateEnd);
        var duration = int.Parse(_bigSaleAdminData.Duration);

        // The stored object is unboxed with a direct int cast, so it must hold a boxed int for
        // this line to succeed.
        var timeStarted = (int)PrefsManager.GetObj(PrefsTypes.BigSaleRubbyStarted);

        // Duration is in hours: a stored start of 1000 with duration 2 gives 1000 + 3600 * 2 =
        // 8200.
        var timeEnded = timeStarted + 3600 * duration;

        // The event ends at the later of the configured end and the stored start plus duration, so
        // an end of 5000 with timeEnded 8200 becomes 8200.
        isSaleEnd = timeEnded > isSaleEnd ? timeEnded : isSaleEnd;

        // The event is registered with the configured start time and IsStarted false.
        AdvertisingEventsModel.Instance.AddEvent(new EventModel
        {
            DataBegin = isSaleStart,
            DataEnded = isSaleEnd,
            IsStarted = false
        }, AdvertisingType.BIGSALE);
    }

    private void InstanceOnUserLvlUp(string lvl)
    {
    }

    void CheckBigsale(string lvl)
    {
        // When the level is in the sale level list, this opens a started sale from now for
        // Duration hours and saves the start time, which AddBigSaleRubbyFromStartGame reads on the
        // next launch to push the end time out.
        var lvls = _bigSaleAdminData.BigSaleLvls;
        var duration = int.Parse(_bigSaleAdminData.Duration);
        if (lvls != null && lvls.Contains(lvl))
        {
            var nowInt = UnixTime.instance.GetNowTime();
            AdvertisingEventsModel.Instance.AddEvent(new EventModel
            {
                DataBegin = nowInt,
                DataEnded = nowInt + duration * 3600,
                IsStarted = true
            }, AdvertisingType.BIGSALE);
            PrefsManager.SetObj(PrefsTypes.BigSaleRubbyStarted, nowInt);
        }
    }

    public string ReadFromResources(string path)
    {
        // Resources.Load returns null when no TextAsset exists at the path (given without
        // extension), and reading asset.text then throws.
        TextAsset asset = (TextAsset) Resources.Load(path, typeof(TextAsset));
        return asset.text;
    }

    public class BigSaleRubbyModel
    {
        public BigSaleRubbyModel(){}

        public string DateStart { get; set; }
        public string DateEnd { get; set; }
        public string Duration { get; set; }
        public List<string> BigSaleLvls { get; set; }

        public static BigSaleRubbyModel ReadData(JsonData sourceData)
        {
            // The money model entry keyed by SOCIAL supplies every value, and the Contains check
            // drops repeated level ids while keeping first-seen order.
            var bigSale = new BigSaleRubbyModel {BigSaleLvls = new List<string>()};
            var money = GetModel<MoneyDataModels>().GetMoney(SOCIAL);
            bigSale.Duration = money.Duration.ToString();
            bigSale.DateStart = money.DateFrom.ToString();
            bigSale.DateEnd = money.DateTo.ToString();
            //BigSaleLvls
            var bigSaleLvls = money.Level;
            for (var i = 0; i < bigSaleLvls.Count; i++)
            {
                var id = bigSaleLvls[i].ToString();
                if (!bigSale.BigSaleLvls.Contains(id))
                {
                    bigSale.BigSaleLvls.Add(id);
                }
            }
            return bigSale;
        }

        
    }

    public const string SOCIAL = "VK";
    public const string PLATFORM = "Android";

}
