/*
 * Holds two friend tables keyed by friend id: display data for friends shown in the game, and
 * per-friend gift state that is saved to and loaded from prefs as JSON. A local offline friend is
 * added on Start. When the Facebook manager reports its friends read, their ids are posted to the
 * server, a coroutine polls for the reply, and each friend the server returns a level for is added
 * to both tables before ReadFriendsFromServerFinished fires. While visiting a friend's world, that
 * friend's stored free gift count is refreshed daily and pushed into Stock, and SaveFriendData
 * copies Stock's count back before saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;
using SaveManagerNamespace;
using Newtonsoft.Json;

public class FriendsManager : MonoBehaviour
{
    private static FriendsManager _instance;
    
    /// <summary>
    /// Both events start with an empty delegate, so they can be raised without a null check even
    /// when nothing is subscribed.
    /// </summary>
    public event Action ReadFriendsFromServerFinished = delegate { };
    public event Action ReadFriendServerData = delegate { };

    public Dictionary<string, FriendGiftData> fIdAndGiftData = new Dictionary<string, FriendGiftData>();
    public Dictionary<string, InGameFriendData> inGameFacebookFriends = new Dictionary<string, InGameFriendData>();
    
    /// <summary>
    /// Daily free guest action count given to a new friend, and restored by CheckFreeGifts once the
    /// refresh time passes.
    /// </summary>
    private const int freeGuestActionsADay = 5;
    private JsonData data;
    /// <summary>
    /// Friend id captured by ReadCurrentVisitedFriend; SaveFriendData writes Stock's count back
    /// under this id.
    /// </summary>
    private string currentFriendId;

    public static FriendsManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<FriendsManager>();

            return _instance;
        }
    }

    public void ReadFriendData()
    {
        // CheckFreeGifts, reached from this call in a friend world, indexes fIdAndGiftData with
        // FriendData's id directly, so the visited friend must already have an entry from saved
        // data or AddFriend.
        ReadFriendGuestActionData();
        ReadCurrentVisitedFriend();
    }

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so each server friend lookup follows a
        // completed Facebook friend read.
        FacebookManager.FriendsReadComplete += this.ReadAppFriends;
    }


    void Start()
    {
        AddOfflineFriend();
    }

    void AddOfflineFriend()
    {
        var sId = "1";
        var friendName = Lang.GetTitle(192);

        // Dictionary.Add throws if id 1 is already present; the offline friend is given level 50.
        inGameFacebookFriends.Add(sId, new InGameFriendData(friendName, sId, 50, "http://avatars.example/resources/images/avatars/av.png"));
        AddFriend(sId, friendName);
    }

    public void ReadAppFriends()
    {
        Debug.LogError("ReadAppFriends Call");
        // The array is sized to the friend count, so the loop fills every slot.
        string[] friensIDs = new string[FacebookManager.instance.facebookFriends.Count];
        int i = 0;
        foreach (var friend in FacebookManager.instance.facebookFriends)
        {
            friensIDs[i] = friend.Value.uid;
            i++;
        }

        Dictionary<string, string> postVariables = new Dictionary<string, string>();
        postVariables.Add("uID", UserManager.instance.userID);
        postVariables.Add("ctr", "user");
        postVariables.Add("act", "getfriends");
        // The ids go to the server as one JSON array string under fIDs.
        postVariables.Add("fIDs", JsonConvert.SerializeObject(friensIDs));

        var webRequestResult = WebRequestPost.StartSocketWebRequest(postVariables, WebRequestPost.RouteType.Null, null);
        // The request completes asynchronously; the coroutine polls it instead of this method
        // waiting.
        StartCoroutine(LoadFriendsLevelsWebRequestCoro(webRequestResult));
    }

    private System.Collections.IEnumerator LoadFriendsLevelsWebRequestCoro(WebRequestResult res)
    {
        // Checks the finish flag every WebRequestPost.WAIT seconds and passes the result on once
        // it is set; if the flag never sets, it keeps waiting.
        while (!res.finish)
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        LoadFriendsLevelsPost_RequestComplete(null, res);
        
    }

    private void LoadFriendsLevelsPost_RequestComplete(object sender, WebRequestResult e)
    {
        // Maps friend uid to the level the server reports; the reply is read as data.result keyed
        // by uid, with a level field in each entry.
        Dictionary<string, int> FriendsLeve = new Dictionary<string, int>();
        try
        {
            var ssss = LitJson.JsonMapper.ToObject(e.resultString);
            var friendArray = ssss["data"]["result"];
            foreach (string s in friendArray.Keys)
            {
                // Per-entry errors are swallowed, so one malformed entry drops only that friend.
                try
                {
                    if (friendArray[s] != null)
                        FriendsLeve.Add(s, int.Parse(friendArray[s]["level"].ToString()));
                }
                catch { }
            }
        }
        catch 
        {
            // Any failure reading the reply leaves the level map empty, which sends every Facebook
            // friend into the not-on-server branch below.
            Debug.LogError("FriendsLeve is empty");
        }
        


        foreach (var f in FacebookManager.instance.facebookFriends)
        {
            if (FriendsLeve.ContainsKey(f.Value.uid))
            {
                // Friends already known are left unchanged, so a repeat call adds only new
                // friends.
                if (!inGameFacebookFriends.ContainsKey(f.Value.uid))
                {
                    inGameFacebookFriends.Add(f.Value.uid, new InGameFriendData(f.Value.aka, f.Value.uid, FriendsLeve.ContainsKey(f.Value.uid) ? FriendsLeve[f.Value.uid] : 0, f.Value.photoLink));
                    AddFriend(f.Value.uid, f.Value.aka);
                }
            }
            else
            {
                // Logs, in Russian, that the server has no such user; the friend is skipped.
                Debug.LogError("На сервере нету пользователя " + f.Value.aka);
            }
        }
        // Raised even when the reply failed to parse.
        ReadFriendsFromServerFinished();
    }

    /// <summary>
    /// Fills both friend tables from the friends and invites sections of the user JSON already held
    /// by SceneGameDataManager.
    /// </summary>
    public void OldReadAppFriends()
    {
        JsonData friends = SceneGameDataManager.instance.userJsonFile["friends"];

        foreach (string key in friends.Keys)
        {
            var friendData = new InGameFriendData(friends[key]["aka"].ToString(), friends[key]["fk"].ToString(), int.Parse(friends[key]["level"].ToString()), friends[key]["photo"].ToString());
            if (!inGameFacebookFriends.ContainsKey(key))
            {
                inGameFacebookFriends.Add(key, friendData);
            }
            else
            {
                // Entries from friends replace existing ones, while invites below only add ids
                // that are missing.
                inGameFacebookFriends[key] = friendData;
            }
            AddFriend(key, friends[key]["aka"].ToString());
        }

        JsonData invites = SceneGameDataManager.instance.userJsonFile["invites"];

        foreach (string key in invites.Keys)
        {
            var friend = invites[key];
            // Invite fields may be absent; the defaults are a placeholder name, empty strings and
            // level 0.
            string aka = friend.Keys.Contains("aka") ? friend["aka"].ToString() : "Name Surname";
            string fk = friend.Keys.Contains("fk") ? friend["fk"].ToString() : string.Empty;
            int level = friend.Keys.Contains("level") ? int.Parse(friend["level"].ToString()) : 0;
            string photo = friend.Keys.Contains("photo") ? friend["photo"].ToString() : string.Empty;
            if (!inGameFacebookFriends.ContainsKey(key))
            {
                inGameFacebookFriends.Add(key, new InGameFriendData(aka, fk, level, photo));
            }
            AddFriend(key, aka);
        }

        ReadFriendsFromServerFinished();
    }

    private void ReadFriendGuestActionData()
    {
        // Saved gift data is a JSON object keyed by friend id, in the shape SaveFriendData writes
        // from FriendGiftData's public fields.
        var dataText = PrefsManager.GetObj(PrefsTypes.friends).ToString();

        data = JsonMapper.ToObject(dataText);

        var keys = data.Keys;

        foreach (var key in keys)
        {
            string fName = string.Empty;

            // friendName is optional; freeGifts, refreshTime and actionDic must be present or
            // parsing throws.
            if (data[key]["friendName"] != null)
            {
                fName = data[key]["friendName"].ToString();
            }

            int guests = int.Parse(data[key]["freeGifts"].ToString());
            int time = int.Parse(data[key]["refreshTime"].ToString());
            var dicData = data[key]["actionDic"];


            // Action keys are enum names, which is how Newtonsoft writes enum dictionary keys on
            // save, so they round-trip through getEnumAction.
            var actionDic = dicData.Keys.ToDictionary(act => FriendGiftData.getEnumAction(act), act => int.Parse(dicData[act].ToString()));

            // Dictionary.Add throws if this id already has an entry in fIdAndGiftData.
            fIdAndGiftData.Add(key, new FriendGiftData(key, fName, guests, time, actionDic));
        }

        if(WorldManager.instance.IsFriendWorld)
            CheckFreeGifts();
    }

    private void ReadCurrentVisitedFriend()
    {
        currentFriendId = FriendData.instance.friendId;
    }

    private void CheckFreeGifts()
    {
        int refreshValue;
        var time = fIdAndGiftData[FriendData.instance.friendId].refreshTime;

        // Example: a refreshTime earlier than now resets the friend to 5 free gifts, with the next
        // refresh at tomorrow's time; otherwise the stored count is kept.
        if (time < UnixTime.instance.GetNowTime())
        {
            refreshValue = freeGuestActionsADay;
            fIdAndGiftData[FriendData.instance.friendId].freeGifts = refreshValue;
            fIdAndGiftData[FriendData.instance.friendId].refreshTime = UnixTime.instance.GetTommorowTime();
        }
        else
        {
            refreshValue = fIdAndGiftData[FriendData.instance.friendId].freeGifts;
        }

        // The chosen count becomes the live value in Stock, which SaveFriendData later copies
        // back.
        Stock.instance.freeGuestAction = refreshValue;
        TopPanelBridge.UIPanel.Refresh();
    }

    public void AddFriend(string fId, string fName)
    {
        if (!fIdAndGiftData.ContainsKey(fId))
        {
            // A new friend starts with yesterday's refresh time, so the first CheckFreeGifts for
            // them already counts as expired and resets the count.
            fIdAndGiftData.Add(fId, new FriendGiftData(fId, fName, freeGuestActionsADay, UnixTime.instance.GetYestardayTime(), new Dictionary<FriendGiftData.friendActions, int>()));
        }
    }

    public void SaveFriendData()
    {
        if (fIdAndGiftData == null)
            return;

        if (WorldManager.instance.IsFriendWorld && !string.IsNullOrEmpty(currentFriendId))
        {
            // Stock holds the live count while visiting; without this copy, gifts spent during the
            // visit would not be saved.
            fIdAndGiftData[currentFriendId].freeGifts = Stock.instance.freeGuestAction;
        }

        // Serializes the whole map, action times included, as the single prefs entry that
        // ReadFriendGuestActionData reads back.
        var serializedData = Newtonsoft.Json.JsonConvert.SerializeObject(fIdAndGiftData);
        PrefsManager.SetObj(PrefsTypes.friends, serializedData);
    }

    public static Dictionary<string, InGameFriendData> GetFriendsData()
    {
        // Returns the manager's own dictionary rather than a copy, so callers see its live state
        // and any change they make to it.
        return instance.inGameFacebookFriends;
    }

    public static int GetFriendsCount()
    {
        return instance.inGameFacebookFriends.Count;
    }

    public static void OnReadFrienData()
    {
        instance.ReadFriendServerData();
    }

    private void OnDestroy()
    {
        FacebookManager.FriendsReadComplete -= this.ReadAppFriends;
    }
}
