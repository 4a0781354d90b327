/*
 * Keeps the local player's profile and syncs the game save with a server through request
 * dictionaries keyed by "ctr" and "act". Start builds the profile from the device id. After a
 * short delay StartSyncUserData either starts Facebook initialization or goes straight to
 * SyncUserDataWebRequest. That method gathers user, friends, stock, world and quest sections and
 * sends a "push", then, until a reply has been read, a "pop" whose JSON goes to
 * SceneGameDataManager and is checked for admin gifts. Each request is polled by a coroutine until
 * WebRequestResult.finish, then its completion handler runs. The same pattern serves the Facebook
 * account link, tutorial quest upload, friend island loading, the ban window and Google Play
 * sign-in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LitJson;
using SaveManagerNamespace;
using UserSaveExtensions;
using Core;
using Core.GameServices;
using StateMachine;
using GooglePlayGames;

public class SocialNetworkingManager : MonoBehaviour
{
    //------------------------------------------------------------------
    public static SocialNetworkingManager instance
    {
        // Returns the object stored in Awake; it stays null until this component has woken.
        get { return SocialNetworkingManager._instance; }
    }

    /// <summary>
    /// Signature for continuations handed to other managers; SyncUserData passes
    /// SyncUserDataWebRequest this way so the push runs after the server time check.
    /// </summary>
    public delegate void NextRequest(Hashtable hash);

    /// <summary>
    /// Profile of the local player: uId comes from the device in Start; platformId, aka, email,
    /// name, sex and year come from ParseUserData; photoLink comes from the server save.
    /// </summary>
    public class UserData
    {
        public JObject jObject;
        public string name;
        public string uId;
        public string platformId;
        public int year;
        public string sex;
        public string social;
        public string city;
        public string country;
        public string email;
        public string photoLink;
        public string aka;
    }

    private static SocialNetworkingManager _instance;
    public const string PLAY_MARKET = "https://play.google.com/store/apps/details?id=com.drasarex.FantasyGarden";
	public const string APP_STORE = "http://www.msftncsi.com/ncsi.txt";
	public const string AMAZON_STORE = "http://www.msftncsi.com/ncsi.txt";

	/// <summary>
	/// Seconds Start waits before calling StartSyncUserData.
	/// </summary>
	public const float START_SYNC_USER_DATA_TIME = 2f;
    
    public Dictionary<string, FacebookFriendData> neighbors;
    public string platformId;
    public Dictionary<string, string> request;
    private UserData userData;

    /// <summary>
    /// Holds the quest JSON built by SendTutorialQuestsWebRequest so that
    /// SendTutorialQuestsWebRequest2, which runs only after the first reply, can push it.
    /// </summary>
    private string SendTutorialQuestsPushStr = string.Empty;
    //------------------------------------------------------------------
    public string GetFK()
    {
        // Gives an empty string rather than null while no Facebook id has been parsed.
        if(userData != null && userData.platformId != null) {
            return userData.platformId;
        }
        return string.Empty;
    }
    //------------------------------------------------------------------
    private void Awake()
    {
        // Unity runs Awake before Start for the objects loaded with the scene, so other components
        // can use instance in their own Start.
        SocialNetworkingManager._instance = this;
    }

    //------------------------------------------------------------------
    private void Start()
    {
        // userData exists only from here on; any method reading it, such as ParseUserData or
        // GetAka, would fail before Start.
        userData = new UserData
        {
            uId = SystemInfo.deviceUniqueIdentifier
        };

        FacebookManager.instance.needFB = false;

        // Invoke calls the method by its string name, so renaming StartSyncUserData silently stops
        // the first sync.
        Invoke("StartSyncUserData", START_SYNC_USER_DATA_TIME);
    }

    public void StartSyncUserData() {
        // Without internet the method returns, and nothing here schedules another try.
        bool connected = NetworkManager.checkInternetQuick();
        if (connected == false) {
            return;
        }

        // The pref is read through its string form; only the value 1 takes the Facebook path, and
        // any other value pushes the local save at once without the backup flag.
        object temp = PrefsManager.GetObj(PrefsTypes.NeedConnectFb);
        int needConnect = int.Parse(temp.ToString());
        bool idNeedConnectFb = needConnect == 1;
        if (idNeedConnectFb) {
            FacebookManager.instance.FacebookInitialization();
        }
        else {
            SyncUserDataWebRequest(null);
        }
    }

    //------------------------------------------------------------------
    public void SyncUserData()
    {
		// When a TimeTraveler exists and has not checked server time yet, the push is handed over
		// as its continuation; otherwise the push starts immediately.
		if (TimeTraveler.instance != null && !TimeTraveler.instance.IsChecked) {
			NextRequest requestMethod = SyncUserDataWebRequest;
			TimeTraveler.instance.CheckServerTimeWebRequest (requestMethod);
		} else {
			SyncUserDataWebRequest (null);
		}
    }

    //------------------------------------------------------------------
    public void StartPushUserDataToServer()
    {
        if(!CheckForSync())
            return;
        SyncUserData();
    }

    //------------------------------------------------------------------
    private bool CheckForSync(){
		// A push is allowed only outside a friend's world and only while the NeedSyncSave pref is
		// non-zero.
		if (WorldManager.instance.IsFriendWorld) {
			return false;
		}
		object temp = PrefsManager.GetObj (PrefsTypes.NeedSyncSave);
        // A direct unboxing cast, so the pref must hold a boxed int or this throws
        // InvalidCastException.
        int needSync = (int)temp;
        bool needSyncBool = needSync != 0;
        return needSyncBool;
    }

    public void GetSyncInfoFromServerWebRequest(Hashtable h){
        // Stopping first keeps only one waiting coroutine alive when this is called several times.
        StopCoroutine("GetFKCoroutine");
        StartCoroutine("GetFKCoroutine");
    }

    IEnumerator GetFKCoroutine()
    {
        // Polls once per frame until platformId is set, for example by ParseUserData; there is no
        // timeout.
        while(string.IsNullOrEmpty(userData.platformId))
        {
            yield return null;
        }
        GetSyncInfoFromServerWebRequestAfterGettingFK(null);
    }

    //------------------------------------------------------------------
    public void GetSyncInfoFromServerWebRequestAfterGettingFK(Hashtable h)
    {
        // The wait window is closed at the end of the completion handler if it is still active.
        WindowManager.instance.AddWindowToQueue(WindowUtility.waitToLoadWindow,WindowPriority.OverOtherWindows);

        // The "link" request pairs the game user id with the Facebook id; a non-empty reply is
        // passed to the sync window.
        Dictionary<string, string> linkRequest = new Dictionary<string, string>
        {
            { "ctr", "user" },
            { "act", "link" },
            { "uID", UserManager.instance.userID },
            { "fk",  userData.platformId }
        };

        WebRequestResult r = WebRequestPost.StartSocketWebRequest(linkRequest);
        StartCoroutine(GetSyncInfoFromServerRequestCoro(r, h));
    }

    IEnumerator GetSyncInfoFromServerRequestCoro(WebRequestResult res, Hashtable h)
    {
        // Checks finish every WebRequestPost.WAIT seconds with no timeout; the other request
        // coroutines below poll the same way, and if finish never becomes true the handler never
        // runs.
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        GetSyncInfoFromServerPost_RequestComplete(null, res, h);
    }

    private void GetSyncInfoFromServerPost_RequestComplete(object sender, WebRequestResult e, Hashtable h)
    {
        var response = e.resultString;
        // An empty reply, or being in a friend's world, falls back to the normal push, which
        // CheckForSync may still skip.
        if (response != string.Empty && !WorldManager.instance.IsFriendWorld) {
            SyncManager.instance.OpenSyncWindow(response);
        }
        else {
            StartPushUserDataToServer();
        }
        
        // The Facebook state becomes FBMeComplete on both branches.
        FacebookStateMachine.Instance.SetState(FacebookState.FBMeComplete);
        if(WindowManager.instance.windowsInstances[WindowUtility.waitToLoadWindow].gameObject.activeSelf)
        {
            WaitToLoadWindow.instance.CloseWindow(false);
        }
    }

    //------------------------------------------------------------------
    public void ParseUserData(string userFBInfo)
    {
        // "name" and "id" are read unconditionally; email, gender and birthday are optional and
        // default to an empty string or 0.
        JsonData jsonData = JsonMapper.ToObject(userFBInfo);
        CustomLogger.DebugLogger.Log(this, "FacebookData:" + jsonData.ToJson(), CustomLogger.LogColor.OLIVE, CustomLogger.LogPriority.CRITICAL);
        userData.aka = jsonData["name"].ToString();
        userData.platformId = jsonData["id"].ToString();
        userData.email = jsonData.Keys.Contains("email") ? jsonData["email"].ToString() : string.Empty;
        if(jsonData.Keys.Contains("first_name") && jsonData.Keys.Contains("last_name")) {
            // First and last name are joined with one space, so "A" and "B" give "A B"; if either
            // key is missing the name is empty.
            userData.name = jsonData["first_name"] + " " + jsonData["last_name"];
        }
        else {
            userData.name = string.Empty;
        }
        userData.sex = jsonData.Keys.Contains("gender") ? jsonData["gender"].ToString() : string.Empty;
        // year holds the age computed by ParseUserAge, not a birth year.
        userData.year = jsonData.Keys.Contains("birthday") ? ParseUserAge(jsonData["birthday"].ToString()) : 0;
    }

    private static int ParseUserAge(string birtday)
    {
        int age = 0;
        // "/"[0] is the char '/'. Every part goes through int.Parse, so a non-numeric part throws
        // FormatException. Only a part above 1000 counts as the year: for parts 12, 31 and a
        // four-digit year Y, the age is DateTime.Now.Year minus Y. With no such part the result is
        // 0.
        string[] strings = birtday.Split(new[] { "/" [0] });
        foreach(string s in strings) {
            int temp = int.Parse(s);
            if(temp > 1000) {
                age = DateTime.Now.Year - temp;
            }

        }

        return age;
    }
    //------------------------------------------------------------------
    public void SendTutorialQuestsWebRequest()
    {
        

        // Only the quest section is serialized here, not the full save.
        Dictionary<string, object> letterDictWithFields = new Dictionary<string, object> 
        {
            { "quests", PushUserQuests() },
        };
            
        
        SendTutorialQuestsPushStr = JsonConvert.SerializeObject (letterDictWithFields);
        // The first request is a "pop" with field "fk" that fetches the stored record; the quest
        // data itself is sent only by the second request.
        request = new Dictionary<string, string>{
            { "ctr", "sync" },
            { "act", "pop" },
            { "uID", UserManager.instance.userID },
            { "field", "fk" }
            
            
        };

        WebRequestResult r = WebRequestPost.StartSocketWebRequest(request);
        StartCoroutine(SendTutorialQuestsWebRequestCoro(r));
    }

    IEnumerator SendTutorialQuestsWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        SendTutorialQuestsPost_RequestComplete(null, res);
    }

    private void SendTutorialQuestsPost_RequestComplete(object sender, WebRequestResult e)
    {
        var response = e.resultString;

        // An empty or "ERROR" reply logs and stops. A reply whose data.json.fk is non-empty also
        // stops; any other reply leads to SendTutorialQuestsWebRequest2.
        if(response != string.Empty && response != "ERROR") {
            
            JsonData serverJson = JsonMapper.ToObject(response)["data"]["json"];
            if(serverJson.Keys.Contains("fk") && serverJson["fk"] != null && serverJson["fk"].ToString() != string.Empty)
            {
                return;
            }
        }
        else {
            UnityEngine.Debug.LogError("No internet connection ");
            return;
        }

        SendTutorialQuestsWebRequest2();
    }

    public void SendTutorialQuestsWebRequest2()
    {
        
        // Pushes the stored quest string under the current userID; the completion handler for this
        // request has no body, so its reply is not read.
        request = new Dictionary<string, string>{
            { "ctr", "sync" },
            { "act", "push" },
            { "uID", UserManager.instance.userID },
            { "data", SendTutorialQuestsPushStr }
        };

        WebRequestResult r2 = WebRequestPost.StartSocketWebRequest(request);
        StartCoroutine(SendTutorialQuestsWebRequestCoro2(r2));
    }

    IEnumerator SendTutorialQuestsWebRequestCoro2(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        SendTutorialQuestsPost_RequestComplete2(null, res);
    }

    private void SendTutorialQuestsPost_RequestComplete2(object sender, WebRequestResult e)
    {
    }
    //------------------------------------------------------------------
    public void SyncUserDataWebRequest(Hashtable hashtable)
    {
        // Any active ban stops the push here after CheckBan has queued the ban window.
        if (CheckBan())
        {
            return;
        }


        // needBackUp is true only when the hashtable holds a boolean true under "needBackUp"; a
        // non-boolean value there throws on the cast.
        bool needBackUp = false;

        if (hashtable != null && hashtable.ContainsKey("needBackUp"))
        {
            needBackUp  = (bool)hashtable["needBackUp"];
        }
        else
        {
            needBackUp = false;
        }

		// MergeUnitData runs before the sections are collected, and is skipped in a friend's
		// world.
		if (!WorldManager.instance.IsFriendWorld) {
			WorldManager.instance.MergeUnitData ();
		}
        // Each Push helper reads the live managers at this moment, so the payload is a snapshot
        // taken at call time.
        Dictionary<string, object> letterDictWithFields = new Dictionary<string, object>
        {
            { "user", PushUserData() },
            { "friendsIDs", PushFriendsList() },
            { "friends", PushFriendsData() },
            { "stock", PushUserStock() },
            { "worlds", PushUserWorld() },
            { "quests", PushUserQuests() }

        };
		string json = JsonConvert.SerializeObject (letterDictWithFields);
		AppManager.WriteFile ("PUSH FILE", json);
        // The device id is the uID; with needBackUp a device id "abc" is sent as "abcbackup", so
        // the backup goes under a different uID.
        Dictionary<string, string> pushRequest = new Dictionary<string, string>
        {
            { "ctr", "sync" },
            { "act", "push" },
            { "data", json },
            {"uID", !needBackUp ? userData.uId : userData.uId + "backup"}
        };

        WebRequestResult r = WebRequestPost.StartSocketWebRequest(pushRequest);

        // The reply is followed up only when the caller did not pass "saveOnly" and no pop reply
        // has been read yet; adminGiftChecked is static and set after a successful load, so later
        // pushes are fire-and-forget.
        if (hashtable == null || !hashtable.ContainsKey("saveOnly"))
        {
            if (!adminGiftChecked)
            {
                StartCoroutine(SyncUserDataWebRequestCoro(r));
            }
        }
    }

    IEnumerator SyncUserDataWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        WebRequestPost_RequestComplete1(null, res);
    }

    private void WebRequestPost_RequestComplete1(object sender, WebRequestResult e)
    {
        var response = e.resultString;
		// The reply is written out, then the pop load runs whatever the reply contained.
		AppManager.WriteFile ("SERVER_SAVE", response);
        LoadUserSaveFromServerWebRequest();
    }

    private bool CheckBan()
    {
        // Any ban first empties the window queue; NO_BAN and any type not listed below leave res
        // false, so no window is shown.
        BanType banType = UnixTime.instance.GetBanType();
        if(banType != BanType.NO_BAN)
        {
            WindowManager.instance.ClearQueue();
        }
        bool res = false;
        Hashtable table = null;
        switch(banType)
        {
            case BanType.TIME_REWIND_BAN:
                Hashtable h = new Hashtable();
                h.Add("message", Lang.localeDictionary["flash:1482934467543"]);
                h.Add("needButton", false);
                h.Add("banKey", "1");
                table = h;
                res = true;
                break;
            case BanType.PAYMENTS_CRACK_BAN:
                h = new Hashtable();
                h.Add("message", Lang.localeDictionary["flash:1482934467543"] + " " + Lang.localeDictionary["flash:1482937759687"] + " " + Lang.localeDictionary["flash:1482938268327"]);
                h.Add("needButton", false);
                h.Add("banKey", "2");
                table = h;
                res = true;
                break;
            case BanType.REPAIR_BAN:
                h = new Hashtable();
                h.Add("message", Lang.localeDictionary["flash:1482939073793"]);
                h.Add("needButton", false);
                h.Add("banKey", "3");
                table = h;
                res = true;
                break;
            // SAVE_REPAIR is the only case with needButton true; banKey "1" to "4" tells the cases
            // apart.
            case BanType.SAVE_REPAIR:
                h = new Hashtable();
                h.Add("message", Lang.localeDictionary["flash:1482939772151"]);
                h.Add("needButton", true);
                h.Add("banKey", "4");
                table = h;
                res = true;
                break;
        }

        if (res)
        {
            // The window object is looked up before queueing so UpdateBanWindow can watch its
            // needBreak flag.
            var cheaterWindow = WindowManager.instance.GetWindow(WindowUtility.cheaterWindow) as CheaterWindow;

            WindowManager.instance.AddWindowToQueue(WindowUtility.cheaterWindow, WindowPriority.OverOtherWindows, table);
            StartCoroutine(UpdateBanWindow(table, cheaterWindow));
        }

        return res;
    }

    /// <summary>
    /// Every frame, while the cheater window is not open, this clears the queue and queues it again
    /// with the same table. The window keeps returning until its needBreak becomes true, which ends
    /// the coroutine.
    /// </summary>
    public IEnumerator UpdateBanWindow(Hashtable table, CheaterWindow window)
    {
        while (true)
        {
            if (window.needBreak)
            {
                yield break;
            }
            if (!WindowManager.instance.IsWindowOpen(WindowUtility.cheaterWindow))
            {
                WindowManager.instance.ClearQueue();
                WindowManager.instance.AddWindowToQueue(WindowUtility.cheaterWindow, WindowPriority.OverOtherWindows, table);
            }
            yield return null;
        }
    }

    private Dictionary<string, object> PushUserData()
    {
        // A zero createtime is replaced by the current time in the payload only; the pref itself
        // is not updated here.
        int createTime = (int)PrefsManager.GetObj(PrefsTypes.createtime);

        if (createTime == 0)
            createTime = UnixTime.instance.GetNowTime();

        var dictWithFields = new Dictionary<string, object>
        {
            {"uID",userData.uId},
            {"platform", "Android"},
            {"createtime",createTime},
            {"pay", (int)PrefsManager.GetObj(PrefsTypes.vip)}
        };

        DeviceInfo deviceInfo = new DeviceInfo();
        dictWithFields.Add("deviceInfo", deviceInfo.GetDeviceInfo());
        dictWithFields.Add("friendsCount",FacebookManager.instance.facebookFriends.Count);

        // With a Facebook login the identity fields come from userData, and photo is the Base64
        // form of the Graph picture URL for platformId. Without one, the game-service info is
        // merged key by key.
        if(FacebookManager.IsLoggedToFB) {
            dictWithFields.Add("fk",userData.platformId);
            dictWithFields.Add("year",userData.year.ToString());
            dictWithFields.Add("aka",userData.aka);
            dictWithFields.Add("sex",userData.sex);
            string photoURL = "https://graph.facebook.com/" + userData.platformId + "/picture?width=75&height=75";
            string photoLink = EncodingPhotoLink(photoURL);
            dictWithFields.Add("photo", photoLink);
        }
        else {
            Dictionary<string, object> userInfoFormGameService = GameServicesConnection.GetUserInfoFormGameService();
            foreach(KeyValuePair<string, object> kvp in userInfoFormGameService) {
                // Dictionary.Add throws ArgumentException on a duplicate key, so game-service keys
                // must not repeat uID, platform, createtime, pay, deviceInfo or friendsCount.
                dictWithFields.Add(kvp.Key, kvp.Value);
            }
        }
        // Save sections and then prefs are added to the same dictionary, so their server names and
        // pref names fall under the same duplicate-key rule.
        dictWithFields = AddAdditionalUserSaveData(dictWithFields);
        dictWithFields = AddAllPrefsData(dictWithFields);

        return dictWithFields;
    }

    private Dictionary<string, object> AddAdditionalUserSaveData(Dictionary<string, object> sourceData)
    {
        Dictionary<string, object> res = sourceData;
        // Every UserSaveType value is checked; only those whose NeedSyncWithServer is true are
        // added, under GetServerSaveName.
        Array types = Enum.GetValues(typeof(UserSaveExtensions.UserSaveType));
        foreach (UserSaveExtensions.UserSaveType type in types)
        {
            bool needSync = type.NeedSyncWithServer();
            if (!needSync)
            {
                continue;
            }
            res = AddOneUserSaveData(res, type);
        }
        return res;
    }
    
    private Dictionary<string, object> AddOneUserSaveData(Dictionary<string, object> sourceData, UserSaveExtensions.UserSaveType type)
    {
        // res is the same instance as sourceData, so the caller's dictionary is changed in place
        // and also returned.
        Dictionary<string, object> res = sourceData;
        string serverName = type.GetServerSaveName();
        var value = SaveManager.instance.GetObjectForSave(type);
        res.Add(serverName,value);

        return res;
    }


    private Dictionary<string, object> AddAllPrefsData(Dictionary<string, object> sourceData)
    {
        Dictionary<string, object> res = sourceData;
        List<PrefsTypes> syncTypes = PrefsData.GetSyncList();

        // Aggregate passes the same dictionary through AddOnePrefsData for each pref in
        // GetSyncList order; each key is the enum member's name.
        return syncTypes.
            Aggregate(res,
                (current, syncData) => AddOnePrefsData(syncData, current));
    }

    private Dictionary<string, object> AddOnePrefsData(PrefsTypes type, Dictionary<string, object> sourceData)
    {
        Dictionary<string, object> res = sourceData;
        var value = PrefsManager.GetObj(type);

        res.Add(type.ToString(), value);
        return res;
    }

    public static string EncodingPhotoLink(string link)
    {
        string res = string.Empty;
        // An empty link stays empty; otherwise the UTF-8 bytes become Base64, so "ab" turns into
        // "YWI=".
        if(link != string.Empty) {
            var plainBytes = System.Text.Encoding.UTF8.GetBytes(link);
            res = System.Convert.ToBase64String(plainBytes);
        }
        return res;
    }

    public static string DecodingPhotoLink(string link)
    {
        string res = string.Empty;
        // Reverses EncodingPhotoLink; text that is not valid Base64 makes Convert.FromBase64String
        // throw FormatException.
        if(link != string.Empty) {
            var base64EncodedBytes = System.Convert.FromBase64String(link);
            res = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
        return res;
    }

    public static bool IsBase64Encoded(string str)
    {
        try
        {
            // The decoded bytes are discarded; the test is that decoding succeeds and the length
            // without spaces is a multiple of 4. "YWI=" passes, while "YWI" fails to decode and,
            // like null or any other exception, returns false through the catch.
            byte[] data = Convert.FromBase64String(str);
            return (str.Replace(" ", "").Length % 4 == 0);
        }
        catch
        {
            return false;
        }
    }



    private static Dictionary<string,FacebookFriendData> PushFriendsData()
    {
		// Returns FacebookManager's own dictionary rather than a copy, so serialization reads its
		// current contents.
		return FacebookManager.instance.facebookFriends;
    }

    private static List<string> PushFriendsList()
    {
        return new List<string>(FacebookManager.instance.facebookFriends.Keys);
    }

    private static Dictionary<int,int> PushUserStock()
    {
        return Stock.instance.GetStock();
    }

    private static Dictionary<int, object> PushUserQuests()
    {
        // Each quest becomes a map with "finished" plus keys "1" to "n" read from missionAndCount
        // at indexes 1 to Count. A quest with two missions gives {"finished": f, "1": m1, "2": m2}
        // under its quest id.
        var questDictionary = QuestManager.instance.questDataDictionary;
        Dictionary<int, object> resDict = new Dictionary<int, object>();
        foreach (var kvp in questDictionary)
        {
            Dictionary<string, int> serverQuestDict = new Dictionary<string, int>()
            {
                {"finished", kvp.Value.finish}
            };

            int length = kvp.Value.missionAndCount.Count;
            for (int i = 0; i < length; i++)
            {
                serverQuestDict.Add((i + 1).ToString(), kvp.Value.missionAndCount[i + 1]);
            }
            resDict.Add(kvp.Key, serverQuestDict);
        }
        return resDict;
    }

    private static Dictionary<string, object> PushUserWorld()
    {
        // Only the current world is sent, keyed by its name.
        return new Dictionary<string, object>
        {
            {WorldManager.instance.currentWorldName, WorldManager.instance.GetCurrentWorldServer()}
        };
    }

    private static Dictionary<string, object> PushUnitData(string unitId)
    {
		// Nests a single unit as active scene name, then "units", then unitId, then its UnitData.
		Dictionary<string, UnitData> serverUnit = new Dictionary<string, UnitData>() {
			{ unitId,  UserControllerManager.instance.unitData[unitId] }
		};
		Dictionary<string, object> worldRoot = new Dictionary<string, object>()
        {
            {"units", serverUnit}
        };
        Dictionary<string, object> letterDictWithFields = new Dictionary<string, object>
        {
            {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,worldRoot}
        };
        return letterDictWithFields;
    }

    public void LoadUserSaveFromServerWebRequest()
    {
        // Pops under the device uId, the same id the push uses when needBackUp is false.
        Dictionary<string, string> popRequest = new System.Collections.Generic.Dictionary<string, string> {
            { "ctr", "sync" },
            { "act", "pop" },
            { "uID", userData.uId }
        };

        WebRequestResult r = WebRequestPost.StartSocketWebRequest(popRequest);
        StartCoroutine(LoadUserSaveFromServerWebRequestCoro(r));
    }

    IEnumerator LoadUserSaveFromServerWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        WebRequestPost_RequestComplete2(null, res);
    }

    private void WebRequestPost_RequestComplete2(object sender, WebRequestResult e)
    {
        // An empty or "ERROR" reply is ignored and adminGiftChecked stays false, so the next push
        // that passes the check again loads the save.
        if (string.IsNullOrEmpty(e.resultString) || e.resultString == "ERROR") {
            return;
        }
        SceneGameDataManager.instance.userJsonFile = JsonMapper.ToObject(e.resultString);
        // The save is unwrapped from data and then json when those keys exist; otherwise the
        // top-level object is kept as it is.
        if(SceneGameDataManager.instance.userJsonFile.Keys.Contains("data")) {
            SceneGameDataManager.instance.userJsonFile = SceneGameDataManager.instance.userJsonFile["data"];
            if(SceneGameDataManager.instance.userJsonFile.Keys.Contains("json")) {
                SceneGameDataManager.instance.userJsonFile = SceneGameDataManager.instance.userJsonFile["json"];
            }
        }

        if(SceneGameDataManager.instance.userJsonFile.Keys.Contains("user") && SceneGameDataManager.instance.userJsonFile["user"].Keys.Contains("photo")) {
            userData.photoLink = SceneGameDataManager.instance.userJsonFile["user"]["photo"].ToString();
        }

        CheckForAdminGift();
        // Set after the gift check so later pushes no longer pop the save.
        adminGiftChecked = true;
        UnityEngine.Debug.LogError("ReadAppFriends is commented");
        AppManager.WriteFile("SERVER_USER_SAVE", e.resultString);
    }

    ///=============================

    public void LoadFriendDataWebRequest(Hashtable h)
    {
        string friendId = string.Empty;
        // A missing friendId leaves an empty string, which is still sent as both uID and fk.
        if(h.ContainsKey("friendId")) {
            friendId = h["friendId"].ToString();
        }
        else {
            UnityEngine.Debug.LogWarning("WARNING: MISSING HASHTABLE KEY(FRIENDID) BEFORE START REQUEST");
        }
        Dictionary<string, string> friendRequest = new Dictionary<string, string> {
            { "ctr", "sync" },
            { "act", "pop" }
        };
        // Friend id "1" skips the network: the completion handler runs with nulls and loads a
        // world file bundled in Resources.
        if(friendId != "1") {
            friendRequest.Add("uID",friendId);
            friendRequest.Add("fk",friendId);
            WebRequestResult r = WebRequestPost.StartSocketWebRequest(friendRequest);
            StartCoroutine(LoadFriendDataWebRequestCoro(r, h));
        }
        else {
            LoadFriendDataPost_RequestComplete(null, null, null);
        }
    }

    private IEnumerator LoadFriendDataWebRequestCoro(WebRequestResult res, Hashtable h)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        LoadFriendDataPost_RequestComplete(null, res, h);
    }

    private void LoadFriendDataPost_RequestComplete(object sender, WebRequestResult e, Hashtable h)
    {
        string friendId;
        string worldId;
        string response;
        string photoLink = string.Empty;
        if (e != null)
        {
            friendId = string.Empty;
            worldId = string.Empty;
            // A reply under 1000 characters counts as no friend data: FriendsManager is notified,
            // an error is logged and no travel starts.
            if (e.resultString.Length < 1000)
            {
                FriendsManager.OnReadFrienData();
                UnityEngine.Debug.LogError("FrienDataIsEmpty resultString = " + e.resultString);
                return;
            }
            // Both keys are needed; if either is missing the ids stay empty, yet travel still
            // starts with an empty worldId.
            if (h.ContainsKey("friendId") && h.ContainsKey("worldId"))
            {
                friendId = h["friendId"].ToString();
                worldId = h["worldId"].ToString();
            }
            else
            {
                UnityEngine.Debug.LogWarning("WARNING: MISSING HASHTABLE KEY(FRIENDID OR WORLDID) AFTER COMPLETE REQUEST");
            }
            response = e.resultString;
            if (h.ContainsKey("photo"))
            {
                photoLink = h["photo"].ToString();
            }
        }
        else
        {
            // A null result means the friend "1" path: the bundled "193" world is read, with
            // worldId "193" and friendId "1".
            response = ReadFile("193");
            worldId = "193";
            friendId = "1";
        }
        FriendsManager.OnReadFrienData();
        // Friend data is replaced only when the id differs from the cached one; the in-game
        // friends are copied into a new dictionary.
        if (friendId != FriendData.instance.friendId)
        {
            FriendData.instance.SetFriendData(friendId, userData.uId, photoLink, response, new Dictionary<string, InGameFriendData>(FriendsManager.instance.inGameFacebookFriends));
        }
        TravelManager.instance.LoadTerritoryWithTravelWindow(worldId, TravelType.ToFriendIsland);
    }

    //------------------------------------------------------------------
    //		Google Play Connection
    //------------------------------------------------------------------
    public bool ConnectToGooglePlay() {
        // When the NeedConnectGameServices pref is 3, nothing changes and false is returned.
        // Otherwise the pref becomes 1; if already authenticated, true is returned at once, else
        // res is set to true only inside the Authenticate callback.
        bool res = false;
        object obj = PrefsManager.GetObj(PrefsTypes.NeedConnectGameServices);
        int needConnectGoogleServices = (int) obj;
        bool needConnectGoogleServicesBool = needConnectGoogleServices != 3;
        if(needConnectGoogleServicesBool) {
            PrefsManager.SetObj(PrefsTypes.NeedConnectGameServices, 1);
            if(!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()) {
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(success => {
                    if(success) {
                        res = true;
                    } else {
                        UnityEngine.Debug.Log("Google play not connected");
                    }
                }, false);
            } else {
                res = true;
            }
        }
        return res;
    }

    public void DisconnectFromGooglePlay()
    {
        // As in ConnectToGooglePlay, pref value 3 leaves everything untouched; otherwise the pref
        // becomes 0 and an authenticated session is signed out.
        int needConnectGoogleServices = (int)PrefsManager.GetObj(PrefsTypes.NeedConnectGameServices);
        bool needConnectGoogleServicesBool = needConnectGoogleServices != 3;
        if(needConnectGoogleServicesBool) {
            PrefsManager.SetObj(PrefsTypes.NeedConnectGameServices, 0);
            if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()) {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }
        }
    }

    public bool CheckConectionToGooglePlay()
    {
        bool res = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
		return res;
	}

	//------------------------------------------------------------------
	private void CheckForAdminGift() {
		Dictionary<int, int> result = new Dictionary<int, int> ();
		// adminGift is an array of objects mapping item id to count as strings:
		// [{"5":"100"},{"7":"2"}] gives {5:100, 7:2}. The same id appearing twice makes result.Add
		// throw.
		if (SceneGameDataManager.instance.userJsonFile.Keys.Contains ("user") && SceneGameDataManager.instance.userJsonFile ["user"].Keys.Contains ("adminGift")) {
			if (SceneGameDataManager.instance.userJsonFile ["user"] ["adminGift"] != null) {
				JsonData giftsJson = SceneGameDataManager.instance.userJsonFile ["user"] ["adminGift"];
				for (int i = 0; i < giftsJson.Count; i++) {
					foreach (string key in giftsJson[i].Keys) {
						result.Add (int.Parse(key), int.Parse (giftsJson [i] [key].ToString ()));
					}
				}
			}
		}
		if (result.Count > 0) {
			StartCoroutine (AddAdminGiftCoro (result));
		}
	}

	private static bool adminGiftChecked;

	IEnumerator AddAdminGiftCoro(Dictionary<int, int> giftDictionary)
	{
		// Gifts wait until the tutorial ends, checking once per second.
		while (WorldManager.instance.IsTutorial) {
			yield return new WaitForSeconds (1f);
		}
		foreach (KeyValuePair<int, int> kvp in giftDictionary) {
			// In the treasure island world, non-currency items go into tempSidAndCount, added to
			// any existing count; currencies, and all items in other worlds, go straight into
			// Stock.
			if (!WorldManager.instance.IsTreasureIslandWorld || Stock.IsCurrency (kvp.Key)) {
				Stock.instance.Add (kvp.Key, kvp.Value);
			} else {
				if (Stock.instance.tempSidAndCount.ContainsKey (kvp.Key)) {
					Stock.instance.tempSidAndCount [kvp.Key] += kvp.Value;
				} else {
					Stock.instance.tempSidAndCount.Add (kvp.Key, kvp.Value);
				}
			}
		}
		// The game is saved before the window appears; the window is queued only once the queue is
		// empty, checked every half second, and receives the gifts under "gift".
		SaveManager.instance.SaveGame ();
		while (!WindowManager.instance.IsQueueEmpty()) {
			yield return new WaitForSeconds (0.5f);
		}
		var table = new Hashtable ();
		table.Add ("gift", giftDictionary);
		WindowManager.instance.AddWindowToQueue (WindowUtility.adminGiftWindow, WindowPriority.Normal,table);
	}

	//------------------------------------------------------------------
	//		Read Save From Resources
	//------------------------------------------------------------------
	private string ReadFile(string fileName)
    {
        // A missing resource gives a null asset, so reading bytes throws NullReferenceException.
        // Lines are concatenated without line breaks, so "a\nb" becomes "ab".
        TextAsset asset = (TextAsset)Resources.Load("Worlds/" + fileName, typeof(TextAsset));
        MemoryStream stream = new MemoryStream(asset.bytes);
        StreamReader reader = new StreamReader(stream);

        string completeString = "";
        while (!reader.EndOfStream)
        {
            completeString += reader.ReadLine();
        }
        reader.Close();

        return completeString;
    }

	/// <summary>
	/// Changing uId changes the id used by later pushes, pops and PushUserData.
	/// </summary>
	public string UserId { 
		get{ 
			return userData.uId; 	
		}
		set {
			userData.uId = value;
		} 
	}

	//--------------
	public string GetAka() {
		// A null or empty aka is replaced by "user" and kept in userData.
		if (userData.aka == null || userData.aka == string.Empty) {
			userData.aka = "user";
		}
		return userData.aka;
	}
}
