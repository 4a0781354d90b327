/*
 * Keeps gameplay counters in a nested dictionary tree per statistic type, saves it with a list of
 * day stamps through PrefsManager after each change, and uploads it as gzip-compressed Base64
 * requests, one per type. A singleton that is found or created on first use survives scene loads.
 * Awake reads the stamp log, then a coroutine waits for UnixTime before restoring or creating the
 * tree, so counters added before that are not recorded. Uploads are tried at startup when a log
 * exists and on each resume. Storage is cleared when the last request's callback returns. It also
 * forwards orders, purchases, app lifecycle and game events to the server, Facebook and AppsFlyer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EasyMovie;
using IAP;
using IAP.IAPSystem;
using Facebook.Unity;
using Newtonsoft.Json;
using SaveManagerNamespace;
using Unity.IO.Compression;
using UnityEngine;

public class StatisticsCollector : MonoBehaviour
{
    private static StatisticsCollector _instance;
    private const string Platform = "Android";
    private List<IStatisticCollector> _collectors;
    /// <summary>
    /// Maps a statistic type name to a nested Dictionary&lt;string, object&gt; tree whose leaves
    /// are counters. It stays null until AwakeCoro restores or creates it.
    /// </summary>
    private Dictionary<string, object> _currStat;
    /// <summary>
    /// Day stamps from UnixTime.GetTodayTime, stored as a comma-separated string. The upload is
    /// tagged with the first stamp.
    /// </summary>
    private List<int> _statLog;
    /// <summary>
    /// Depth index shared by the recursive MergeData, so every merge must start with it reset to
    /// zero.
    /// </summary>
    private int _iterator;
    private bool _sendStatistics;
    /// <summary>
    /// True while AddToStat edits the tree. An upload attempt returns without sending while it is
    /// set.
    /// </summary>
    private bool _isBusy;
    private bool _dryRun;
    /// <summary>
    /// Raised on pause, before the tree is saved, so subscribers can add their counters in time.
    /// Starting from an empty delegate lets it be invoked without a null check.
    /// </summary>
    public static event Action OnTakeStatistic = () => { };

    #region AddToStats
    
    /// <summary>
    /// Returns the cached component, else one found in the scene, else a new GameObject with the
    /// component added. AddComponent runs Awake at once, before _instance is assigned, so Awake's
    /// own instance lookup resolves through FindObjectOfType.
    /// </summary>
    public static StatisticsCollector instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            _instance = FindObjectOfType<StatisticsCollector>();

            if (_instance != null)
                return _instance;

            GameObject obj = new GameObject {name = "StatisticsCollector"};
            obj.AddComponent<StatisticsCollector>();

            _instance = obj.GetComponent<StatisticsCollector>();
            return _instance;
        }
    }

    /// <summary>
    /// ReadLog must run before AwakeCoro, which checks _statLog. The tree itself is only loaded
    /// after UnixTime is ready. An OnlineStatistics on the same object is started here.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(instance);
        SubscribeOnGameEvents();
        
        InitializeCollectors();
        ReadLog();
        StartCoroutine(AwakeCoro());

        ActivateFacebook();
        
        OnlineStatistics OS = GetComponent<OnlineStatistics>();
        if (OS)
        {
            OS.StartSaveStatistics();
        }
    }

    /// <summary>
    /// Waits for the time source, then restores stored counters; an older log keeps them under its
    /// own day and triggers an upload attempt.
    /// </summary>
    private IEnumerator AwakeCoro()
    {
        yield return StartCoroutine(UnixTime.WaitTimeGet());
        if (_statLog.Count > 0)
        {
            // The stored counters are restored; when the newest stamp is older than today they stay
            // under that day until upload.
            ReadFromPlayerPrefs();
            TrySentDataInvoke();
        }
        else
        {
            // No stored stamps, so a stamp for today is added along with an empty tree for each
            // type.
            CreateNewStatLog();
        }
    }
    /// <summary>
    /// Runs on resume: it waits for UnixTime again, then tries to upload the stored counters.
    /// </summary>
    private IEnumerator WaitTime()
    {
        yield return (StartCoroutine(UnixTime.WaitTimeGet()));
        TrySentDataInvoke();
    }
    private void InitializeCollectors()
    {
        _collectors = new List<IStatisticCollector>()
        {
            new QuestStatisticCollector(),
            new SessionStatisticCollector()
        };
        _collectors.ForEach(collector => collector.Initialize());
    }
    /// <summary>
    /// Example: level 3, type Show, sid 7, count 1 adds 1 at unityads["3"]["Show"]["7"] and 1 at
    /// unityads["3"]["Show"]["count"].
    /// </summary>
    public static void AddToAdsStatistic(int sid, int count, AdsActionType type)
    {
        List<string> pathToStat = new List<string>()
        {
            UserManager.instance.userLevel.ToString(),
            type.ToString(),
            sid.ToString()
        };
        StatisticsCollector.instance.AddToStat(StatisticType.unityads, count, pathToStat, 1);
    }
    
    /// <summary>
    /// Example: sid 5, fid 9 adds 1 at crafts["5"]["9"] and 1 at crafts["5"]["count"].
    /// </summary>
    public static void AddToCraftsStatistic(int sid, int fid)
    {
        List<string> pathToStat = new List<string>()
        {
            sid.ToString(),
            fid.ToString()
        };
        StatisticsCollector.instance.AddToStat(StatisticType.crafts, 1, pathToStat, 1);
    }

    /// <summary>
    /// Put data into statistics.
    /// </summary>
    /// <param name="data">Data </param>
    /// <param name="count">How many times this item has been called.</param>
    /// <param name="sid">Item sid</param>
    /// <param name="total">true - stat item + controller + action will not save</param>
    public void AddToStat(StatData data, int count, string sid, bool total = false)
    {
        List<string> pathToStat = new List<string>();
        
        if (!total)
        {
            // The objects type groups by the entry's Sid; every other type groups by its
            // Controller.
            pathToStat.Add(data.StatType == StatisticType.objects ? data.Sid : data.Controller);
            pathToStat.Add(data.Action);
            pathToStat.Add(sid);
        }
        else
        {
            pathToStat.Add(sid);
        }

        // A CountStat of zero is treated as one, and the passed StatData keeps the new value.
        if (data.CountStat == 0)
        {
            data.CountStat = 1;
        }

        // Total entries are stored flat under the sid only, for example total[sid] += count, with
        // no count leaf added beside them.
        var statType = !total ? data.StatType : StatisticType.total;
        
        AddToStat(statType, count, pathToStat, data.CountStat);
    }

    /// <summary>
    /// Adds value at the leaf named by path within the type's tree, creating missing nodes. Every
    /// type except total also adds count at a sibling "count" leaf. The caller's path list is
    /// changed in place, so callers pass a fresh list. path must hold at least one element.
    /// </summary>
    public void AddToStat(StatisticType type, int value, IList<string> path, int count = 1)
    {
        _isBusy = true;
        string stat = type.ToString();
        _iterator = 0;
        // Before AwakeCoro has loaded or created the tree, the call records nothing.
        if (_currStat == null)
        {
            return;
        }

        // CreateNewStatLog replaces the whole tree with empty per-type trees and appends today's
        // stamp, so counters already in _currStat are replaced too.
        if (!_currStat.ContainsKey(stat))
        {
            CreateNewStatLog();
        }

        _currStat[stat] = MergeData(_currStat[stat] as Dictionary<string, object>, value, path);
        if (type != StatisticType.total)
        {
            _iterator = 0;

            // Path [a, b, item] with value v and count c gives [a][b][item] += v, and here
            // [a][b]["count"] += c.
            string pathElement = path[path.Count - 1];
            path[path.Count - 1] = "count";
            _currStat[stat] = MergeData(_currStat[stat] as Dictionary<string, object>, count, path);
            // For objects, the middle key is then dropped so the same item is also counted one
            // level up. [a, item] += v and [a, "count"] += c.
            if (type == StatisticType.objects)
            {
                path.RemoveAt(path.Count - 2);

                _iterator = 0;

                path[path.Count - 1] = pathElement;
                _currStat[stat] = MergeData(_currStat[stat] as Dictionary<string, object>, value, path);
                path[path.Count - 1] = "count";

                _iterator = 0;
                _currStat[stat] = MergeData(_currStat[stat] as Dictionary<string, object>, count, path);
            }
        }

        // The tree and stamps are saved after every change, so counters survive a restart.
        PushToPlayerPrefs();
        _isBusy = false;
    }

    /// <summary>
    /// Walks path by _iterator. Each key before the last becomes a child dictionary, created if
    /// absent, and the last key is a counter that is added to or created. Every level reassigns the
    /// returned node into its parent.
    /// </summary>
    private Dictionary<string, object> MergeData(Dictionary<string, object> node, int value, IList<string> path)
    {
        if (path.Count - 1 > _iterator)
        {
            string str = path[_iterator];
            if (!node.ContainsKey(str))
            {
                node.Add(path[_iterator], new Dictionary<string, object>());
            }
            _iterator++;
            node[str] = MergeData(node[str] as Dictionary<string, object>, value, path);
        }
        else if(node.ContainsKey(path[_iterator]))
        {
            // A stored leaf may be an int or a number produced by JSON deserialization. Reading it
            // through ToString and int.Parse handles either, and the sum is stored back as an int.
            var x = int.Parse(node[path[_iterator]].ToString());
            node[path[_iterator]] = x + value;
        }
        else
        {
            node.Add(path[_iterator], value);
        }
        return node;
    }

    #endregion

    /// <summary>
    /// Posts one order record to the server with ctr "orders" and act "set". test is "1" only in
    /// the editor and status is "1" or "0". The purchase is only forwarded to Facebook and
    /// AppsFlyer when successfully is true.
    /// </summary>
    public void SendOrderStatistics(UnityEngine.Purchasing.PurchaseEventArgs e, IAP.IAPSystem.IAPBridge.OrderData item, bool successfully)
    {
        Dictionary<string, object> values = new Dictionary<string, object>
        {
            {"test", Convert.ToInt32(Application.isEditor).ToString()},
            {"type", item.type},
            {"pos", item.pos},
            {"sid", item.pos},
            {"cost", e.purchasedProduct.metadata.localizedPrice.ToString()},
            {"currency", e.purchasedProduct.metadata.isoCurrencyCode},
            {"status", Convert.ToInt32(successfully).ToString()},
            {"bonus", item.bonus},
            {"marketId", e.purchasedProduct.definition.storeSpecificId},
            {"platform", Platform},
        };
        
        // The whole order is sent as one JSON string in the "order" field.
        string convertOrders = JsonConvert.SerializeObject(values);
        
        Dictionary<string, string> arguments = new Dictionary<string, string>
        {
            {"ctr", "orders"},
            {"act", "set"},
            {"uID", UserManager.instance.userID},
            {"level", UserManager.instance.userLevel.ToString()},
            {"order", convertOrders}
        };

        WebRequestPost.StartSocketWebRequest(arguments, WebRequestPost.RouteType.Null, SendOrderCallBack);

        if (successfully)
        {
            SendStat_LogPurchase(e, item);
        }
    }

    private void SendOrderCallBack(object sender)
    {
        try
        {
            // A result of another type makes the cast throw. The exception is caught and logged.
            WebRequestPost.WebRequestCallBackResult result = (WebRequestPost.WebRequestCallBackResult)sender;
            Debug.Log("SendOrderCallBack " + result.ResultString);
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }
    
    #region Запись лога статистики
    /// <summary>
    /// Parses the stored comma-separated stamps, for example "a,b" into [a, b]. An empty string
    /// leaves the list empty, and a non-numeric entry makes int.Parse throw.
    /// </summary>
    private void ReadLog()
    {
        var logData = PrefsManager.GetObj(PrefsTypes.StatisticsLog).ToString();
        _statLog = new List<int>();

        if (logData == string.Empty)
            return;

        var splitStatLog = logData.Split(',');
        foreach (var entry in splitStatLog)
        {
            _statLog.Add(int.Parse(entry));
        }

    }
    /// <summary>
    /// _sendStatistics lets only one upload run until the server callback clears it; a dry run sets
    /// the flag but sends nothing, and an attempt that sends nothing clears it.
    /// </summary>
    private void TrySentDataInvoke()
    {
        if (_sendStatistics)
            return;

        _sendStatistics = true;
        if (_dryRun)
            return;

        TrySentDataWebRequest();
    }

    private void TrySentDataWebRequest()
    {
        // The flag is cleared first so that an attempt returning early leaves uploads free to
        // start again.
        _sendStatistics = false;
        bool net = NetworkManager.checkInternetQuick();
        if (!net)
            return;

        // With no network, a counter edit in progress or no stamps, nothing is sent.
        if (_isBusy || _statLog.Count <= 0)
            return; 

        // The single saved counter set is sent once, tagged with the first entry's day stamp.
        foreach (var logentry in _statLog)
        {
            if (string.IsNullOrEmpty(PrefsManager.GetObj(PrefsTypes.CurStatLog).ToString()))
                continue;

            string data = PrefsManager.GetObj(PrefsTypes.CurStatLog).ToString();
            // A copy of the serialized counters is written through AppManager.WriteFile before
            // sending.
            AppManager.WriteFile("StatisticsData", data);


            // Stored text that is not a JSON object yields null here, and then nothing is sent.
            var statisticsDictionary = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
            if (statisticsDictionary == null)
            {
                continue;
            }

            // Each top-level key must name a StatisticType, because Enum.Parse throws otherwise.
            // One request is built per type, with GetStatName supplying its act.
            var queueDataToSend = (from concreteStatData in statisticsDictionary
                let statType = (StatisticType) Enum.Parse(typeof(StatisticType), concreteStatData.Key)
                let statName = GetStatName(statType)
                select PackStatisticsToRequest(logentry, concreteStatData, statName)).ToList();

            SendQueueToServer(queueDataToSend);
            break;
        }
    }

    /// <summary>
    /// Every request except the last is sent without a callback. Only the last one sets
    /// _sendStatistics and carries SendStatisticsCallback, so storage is cleared once, when it
    /// answers. An empty queue sends nothing.
    /// </summary>
    private void SendQueueToServer(List<Dictionary<string, string>> queueDataToSend)
    {
        foreach (var dictionary in queueDataToSend)
        {
            // Last() is compared by reference. Each request dictionary is a separate object, so
            // only the final one matches.
            if (queueDataToSend.Last() == dictionary)
            {
                _sendStatistics = true;
                WebRequestPost.StartSocketWebRequest(dictionary, WebRequestPost.RouteType.Statistics, SendStatisticsCallback);
                break;
            }
            WebRequestPost.StartSocketWebRequest(dictionary, WebRequestPost.RouteType.Statistics, null);
        }
    }

    /// <summary>
    /// An empty answer is only logged. Either way the flag is cleared, both stored entries are
    /// wiped and a fresh stamp and tree are created.
    /// </summary>
    private void SendStatisticsCallback(object result)
    {
        WebRequestPost.WebRequestCallBackResult webResult = (WebRequestPost.WebRequestCallBackResult) result;
        if (string.IsNullOrEmpty(webResult.ResultString))
        {
            Debug.LogWarning("Answer is empty!");
        }

        _sendStatistics = false;
        PrefsManager.SetObj(PrefsTypes.StatisticsLog, string.Empty);
        PrefsManager.SetObj(PrefsTypes.CurStatLog, string.Empty);
        _statLog.Clear();
        CreateNewStatLog();
    }
    /// <summary>
    /// total, actions and objects all go to act "costs". Types without a case get "none".
    /// </summary>
    private static string GetStatName(StatisticType statType)
    {
        switch (statType)
        {
            case StatisticType.total:
            case StatisticType.actions:
            case StatisticType.objects:
                return "costs";
            case StatisticType.session:
                return "sessions";
            case StatisticType.crafts:
                return "crafts";
            case StatisticType.unityads:
                return "advertising";
            default:
                return "none";
        }
    }
    /// <summary>
    /// Wraps one type's tree as {stamp: {type: tree}}, serializes it to JSON, gzips it and encodes
    /// it in Base64. The result is sent with the platform, the device id, the vip flag and the
    /// given act.
    /// </summary>
    private static Dictionary<string,string> PackStatisticsToRequest(int logentry, KeyValuePair<string, object> statData, string actionName)
    {

        Dictionary<string, object> serverReadyData = new Dictionary<string, object>
        {
            {
                logentry.ToString(),
                new Dictionary<string, object>
                {
                    {statData.Key, statData.Value}
                }
            }
        };

        string jsonString = MiniJSON.Json.Serialize(serverReadyData);
        var jsonToBytes = Encoding.UTF8.GetBytes(jsonString);
        MemoryStream target = new MemoryStream();
        GZipStream compressionStream = new GZipStream(target, CompressionMode.Compress);
        compressionStream.Write(jsonToBytes, 0, jsonToBytes.Length);
        // Closing the gzip stream writes its remaining compressed bytes into target, so ToArray
        // must come after it.
        compressionStream.Close();
        var jsonCompressString = Convert.ToBase64String(target.ToArray());
        target.Close();
        // + becomes - and / becomes _, while = padding is kept.
        jsonCompressString = jsonCompressString.Replace("+", "-").Replace("/", "_");

        // The vip pref is cast to int and sent as text, for example "1".
        var user_is_vip = ((int) PrefsManager.GetObj(PrefsTypes.vip)).ToString();
        Dictionary<string, string> arguments = new Dictionary<string, string>
        {
            {"ctr", "statistics"},
            {"act", actionName},
            {"platform", Platform},
            {"uID", SystemInfo.deviceUniqueIdentifier},
            {"pay", user_is_vip},
            {"data", jsonCompressString}
        };

        return arguments;
    }
    private void PushToPlayerPrefs()
    {
        // Stamps [a, b] become "a,b,", and the trailing comma is then trimmed.
        string result = _statLog.Aggregate(string.Empty, (current, s) => current + (s + ","));
        result = result.TrimEnd(',');

        PrefsManager.SetObj(PrefsTypes.StatisticsLog, result);

        var statisticsData = MiniJSON.Json.Serialize(_currStat);
        PrefsManager.SetObj(PrefsTypes.CurStatLog, statisticsData);
    }
    private void ReadFromPlayerPrefs()
    {
        string data = PrefsManager.GetObj(PrefsTypes.CurStatLog).ToString();
        _currStat = new Dictionary<string, object>();
        // Text that is not a JSON object gives null through the as cast, so _currStat ends up
        // null.
        _currStat = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
    }

    /// <summary>
    /// Appends today's stamp and gives each StatisticType except none an empty tree. UnixTime must
    /// be ready before this runs.
    /// </summary>
    private void CreateNewStatLog()
    {
        _statLog.Add(UnixTime.instance.GetTodayTime());
        _currStat = new Dictionary<string, object>();


        foreach (var statisticType in Enum.GetValues(typeof(StatisticType)))
        {
            if ((StatisticType)statisticType == StatisticType.none)
                continue;
            _currStat.Add(statisticType.ToString(), new Dictionary<string, object>());
        }
    }
    #endregion


    private static void WebRequestPost_RequestComplete2(object sender)
    {
    }

    
    /// <summary>
    /// Only sids 2, 3 and 4 return true.
    /// </summary>
    public static bool NeedInStatistics(int sid)
    {
        switch (sid)
        {
            case 2:
            case 3:
            case 4:
                return true;
            default:
                return false;
        }
    }

    public static string GetPlatform()
    {
        return Platform;
    }

    /// <summary>
    /// If the SDK is already initialized, the app is activated now. Otherwise activation is passed
    /// as the init callback.
    /// </summary>
    private static void ActivateFacebook()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(FB.ActivateApp, null);
        }
    }
    
    /// <summary>
    /// Acts only on resume, repeating the same activation as startup.
    /// </summary>
    private static void OnPauseForFB(bool pauseStatus) 
    {
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(FB.ActivateApp, null);
            }
        }
    }

        
    /// <summary>
    /// The member names are sent as text through Enum.GetName in SendStat_AppEvent.
    /// </summary>
    enum AppEventType
    {
        Run = 0,
        Quit = 1,
        Pause = 2,
        Unpause = 3,
        GetFocus = 4,
        LostFocus = 5
    }

    #region [ GameEventsToSubscribe]


    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            SendStat_AppEvent(AppEventType.GetFocus);
        }
        else
        {
            SendStat_AppEvent(AppEventType.LostFocus);
        }
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        OnPauseForFB(pauseStatus);
        
        if (pauseStatus)
        {
            // Subscribers add their counters first, then everything is saved, so nothing raised on
            // pause is lost if the app is then killed.
            OnTakeStatistic();
            PushToPlayerPrefs();
            SendStat_AppEvent(AppEventType.Pause);
        }
        else
        {
            // On resume an upload is tried again once UnixTime is ready.
            StartCoroutine(WaitTime());
            SendStat_AppEvent(AppEventType.Unpause);
        }
    }

    private void OnApplicationQuit()
    {
        SendStat_AppEvent(AppEventType.Quit);
    }
    
    /// <summary>
    /// Hooks static game events to the Facebook and AppsFlyer senders. The app Run event waits for
    /// AppsFlyer to report that it has initialized.
    /// </summary>
    private void SubscribeOnGameEvents()
    {
        //user actions
        UserManager.UserLvlUp += SendStat_LevelAchived;
        UserControllerManager.onTutorialComplete += SendStat_CompletedTutorial;

        FacebookManager.FirstLoginFBAction += SendStat_CompletedRegistration;
        Stock.OnHardSpendWithCount += SendStat_SpentCredits;
        AssetBundleLoader.OnBundlesLoaded += SendStat_DownloadBundlesComplete;

        TutorialMoviePlayer.OnUserAction += SendStat_TutorialVideoEvent;

        AppsFlyerManager.OnInitializated += SendStatAppRun;


    }

    private void SendStatAppRun() {
        StartCoroutine(SendStatAppRun_Coro());
    }

    private IEnumerator SendStatAppRun_Coro() {
        // Run is sent one second after AppsFlyer reports initialization.
        yield return new WaitForSeconds(1f);
        SendStat_AppEvent(AppEventType.Run);
    }

    private void SendStat_LogPurchase(UnityEngine.Purchasing.PurchaseEventArgs e, IAP.IAPSystem.IAPBridge.OrderData purchaseData)
    {
        if (purchaseData == null || e == null) {
            return;
        }

        var pp = new Dictionary<string, object>
        {
            { "package_type", purchaseData.type },
            { "package_marketId", e.purchasedProduct.definition.storeSpecificId }
        };
        // The decimal localized price is cast to float for Facebook. AppsFlyer gets the same price
        // as text.
        FB.LogPurchase((float)e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode, pp);
        Debug.Log("FB statistics send " + e.purchasedProduct.definition.storeSpecificId + " : " + e.purchasedProduct.metadata.localizedPrice + " : " + e.purchasedProduct.metadata.isoCurrencyCode);

        var endokenProperties = new Dictionary<string, string>
        {
            {"af_content_id", e.purchasedProduct.definition.storeSpecificId},
            {"af_content_type", purchaseData.type},
            {"af_revenue", e.purchasedProduct.metadata.localizedPrice.ToString()},
            {"af_currency", e.purchasedProduct.metadata.isoCurrencyCode}
        };
        AppsFlyer.trackRichEvent("af_purchase", endokenProperties);
    }

    private void SendStat_LevelAchived(string level)
    {
        var levelParams = new Dictionary<string, object> { { "current_level", level } };
        FB.LogAppEvent(
                AppEventName.AchievedLevel,
                (float?)1,
                levelParams
        );

        var levelProperties = new Dictionary<string, string>{
            {"af_level", level},
        };
        AppsFlyer.trackRichEvent("af_level_achieved", levelProperties);

        // Levels 5, 10 and 15 also send a milestone event, for example "af_level_achieved_10",
        // with no properties.
        if (level == "5" || level == "10" || level == "15") {
            var emptyProperties = new Dictionary<string, string> { };
            AppsFlyer.trackRichEvent("af_level_achieved" + '_' + level, emptyProperties);
        }
    }

    private void SendStat_CompletedTutorial()
    {
        var tutParams = new Dictionary<string, object> { { "current_level", UserManager.instance.userLevel } };
        FB.LogAppEvent(
                AppEventName.CompletedTutorial,
                (float?)1,
                tutParams
        );

        var tutorialProperties = new Dictionary<string, string>{
            {"af_level", UserManager.instance.userLevel.ToString()}
        };
        AppsFlyer.trackRichEvent("af_tutorial_completion", tutorialProperties);
    }

    private void SendStat_CompletedRegistration()
    {
        var regPars = new Dictionary<string, object> { { "current_level", UserManager.instance.userLevel } };
        FB.LogAppEvent(
                AppEventName.CompletedRegistration,
                (float?)1,
                regPars
        );

        var regProperties = new Dictionary<string, string>{
            {"af_level", UserManager.instance.userLevel.ToString()}
        };
        AppsFlyer.trackRichEvent("af_complete_registration", regProperties);
    }

    private void SendStat_SpentCredits(int gemsAmount)
    {
        var spentParams = new Dictionary<string, object> {
            { "current_level", UserManager.instance.userLevel },
            { "count", gemsAmount }
        };
        // The gem amount is also the event's value to sum.
        FB.LogAppEvent(
                AppEventName.SpentCredits,
                (float?)gemsAmount,
                spentParams
        );

        var spendProperties = new Dictionary<string, string>{
            {"af_level", UserManager.instance.userLevel.ToString()},
            {"af_count", gemsAmount.ToString()}
        };
        AppsFlyer.trackRichEvent("af_spent_credits", spendProperties);
    }

    private void SendStat_DownloadBundlesComplete()
    {

        var tutorialProperties = new Dictionary<string, string>{};
        AppsFlyer.trackRichEvent("af_bundles_downloaded", tutorialProperties);
    }

    private void SendStat_TutorialVideoEvent(TutorialMoviePlayer.TutorialVideoEventType eventType) {

        var tutorialProperties = new Dictionary<string, string>{
            {"af_event_type", Enum.GetName(typeof(TutorialMoviePlayer.TutorialVideoEventType), eventType)}
        };
        // One generic event carries the video event type as a property. A second event has the
        // type in its name, for example "af_tutorial_video_" plus that name.
        AppsFlyer.trackRichEvent("af_tutorial_video", tutorialProperties);

        var eventTypeProperties = new Dictionary<string, string> { };
        AppsFlyer.trackRichEvent("af_tutorial_video" + '_' + Enum.GetName(typeof(TutorialMoviePlayer.TutorialVideoEventType), eventType), eventTypeProperties);
    }

    /// <summary>
    /// Sends the general "af_app_event" with the event type and platform. It then sends a typed
    /// event such as "af_app_event_Pause" with the platform only.
    /// </summary>
    private static void SendStat_AppEvent(AppEventType eventType)
    {
        var appEventProperties = new Dictionary<string, string>
        {
            {"af_event_type", Enum.GetName(typeof(AppEventType), eventType)},
            {"af_platform", Application.platform.ToString()},

        };
        AppsFlyer.trackRichEvent("af_app_event", appEventProperties);

        var appEventTypeProperties = new Dictionary<string, string> { { "af_platform", Application.platform.ToString() } };
        AppsFlyer.trackRichEvent("af_app_event" + '_' + Enum.GetName(typeof(AppEventType), eventType), appEventTypeProperties);
    }

    #endregion
}
