/*
 * Connects the game to Facebook: it starts the SDK, logs in with read permissions, loads the
 * player's profile and pages through the friend list, and offers app requests, feed posts and app
 * invites. Control runs from FacebookInitialization to OnInitComplete, then either through login
 * (LoginCallback) or straight to the two Graph queries. Their callbacks advance
 * FacebookStateMachine and pass profile data to SocialNetworkingManager. Friend pages alternate
 * between ParseFriend and the ReadNextFriend coroutine, filling facebookFriends by id, and the
 * last page triggers a save sync and the FriendsReadComplete event. Start, OnInitComplete and
 * LoginCallback share the NeedConnectFb preference, stored as 0 or 1.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using Facebook.Unity;
using LitJson;
using StateMachine;
using UnityEngine;
using FacebookFriendsDictionary = System.Collections.Generic.Dictionary<string, FacebookFriendData>;

public class FacebookManager : MonoBehaviour
{
    private static FacebookManager _instance;

    private const string queryMe = "/me?fields=id,name,gender,email,first_name,last_name,birthday";

    private const string PICTURE_RESOLUTION = "85";
    private const string pictureFB = "/picture?width=85&height=85";
    private const string queryMePicture = "/me/picture?width=85&height=85";
    private const string queryAppFriends = "/me/friends";
    private const string queryFeed = "/me/feed";

    private const string appURL = @"https://play.google.com/store/apps/details?id=com.drasarex.FantasyGarden";

    public bool facebookFriendsComplete;

    /// <summary>
    /// Copy of the NeedConnectFb preference taken in Start; DisconnectFB clears this field but not
    /// the stored preference, so the next launch reads the saved value again.
    /// </summary>
    public bool needFB;

    /// <summary>
    /// Set once, when the first friend paging chain ends, so the save sync in ReadNextFriend runs
    /// only once per session.
    /// </summary>
    public bool isFriendsReadComplete = false;
    
    /// <summary>
    /// Read permissions requested at login.
    /// </summary>
    private readonly List<string> perm = new List<string>() { "public_profile", "email", "user_friends", "user_birthday" };

    public static FacebookManager instance {
        get {
            // Searches the scene each time the cached reference is null, so this returns null
            // while no FacebookManager exists.
            if (_instance == null) {
                _instance = FindObjectOfType<FacebookManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Friends keyed by their Facebook id; ParseFriend adds only ids not already present, so
    /// repeated reads never replace earlier entries.
    /// </summary>
    public FacebookFriendsDictionary facebookFriends = new FacebookFriendsDictionary();
    
    /// <summary>
    /// Both events start with an empty handler, so invoking them with no subscribers does not
    /// throw.
    /// </summary>
    public static event Action FirstLoginFBAction = () => { };
    public static event Action FriendsReadComplete = () => { };

    private void Start()
    {
        object needFBObj = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb);
        // The stored value must parse as an integer; 1 means a Facebook connection was made
        // before.
        int needFBInt = int.Parse(needFBObj.ToString());
        needFB = needFBInt == 1;
    }
    
    public void FacebookInitialization()
    {
        // If the SDK is already initialized, the init callback is called directly, so both paths
        // reach OnInitComplete.
        if (FB.IsInitialized)
            OnInitComplete();
        else 
            FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        if (!FB.IsLoggedIn)
            LoginToFacebook();
        else
        {
            // Already logged in: the connection flag is stored and the two queries start, but
            // unlike LoginCallback this path does not reset the state machine or register
            // FbAllInitComplete.
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb, 1);
            FB.API(queryMe, HttpMethod.GET, CallbackText);
            FB.API(queryAppFriends, HttpMethod.GET, CallbackFriend);
        }
    }
    
    private void LoginToFacebook()
    {
        FB.LogInWithReadPermissions(perm,LoginCallback);
    }

    public void LoginCallback(ILoginResult result)
    {
        // A cancelled or failed login still syncs user data, just without Facebook.
        if (!FB.IsLoggedIn)
            SocialNetworkingManager.instance.SyncUserDataWebRequest(null);
        else 
        {
            object needFBObj = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb);
            int needFBInt = int.Parse(needFBObj.ToString());
            // A stored 0 means this is the first Facebook connection, so FirstLoginFBAction fires;
            // this method never writes the flag itself.
            if (needFBInt == 0)
            {
                FirstLoginFBAction();
            }
            
            LoginNoticeWindow.LoginChecked();
            
            // The state machine is reset and FbAllInitComplete is registered before the queries go
            // out, so the callbacks' SetState calls can reach FBComplete.
            FacebookStateMachine.Instance.SetState(FacebookState.Init);
            FacebookStateMachine.Instance.InitCallbackForState(FacebookState.FBComplete, FbAllInitComplete);
            
            FB.API(queryMe, HttpMethod.GET, CallbackText);
            FB.API(queryAppFriends, HttpMethod.GET, CallbackFriend);
        }
    }

    private void CallbackText(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
            DebugLogger.Log(this, "Error Response:\n" + result.Error, LogColor.Magenta);
        else if (!string.IsNullOrEmpty(result.RawResult))
            {
                AppManager.instance.EnableDisableCamera(false);
                SocialNetworkingManager.instance.ParseUserData(result.RawResult);
            }
        else
            DebugLogger.Log(this, "Empty Response\n", LogColor.Magenta);
        // Runs on error, data and empty responses alike, so the state machine advances even when
        // the profile query fails.
        FacebookStateMachine.Instance.SetState(FacebookState.FBMeComplete);
    }

    private void CallbackFriend(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.RawResult)) {
            ParseFriend(result.RawResult);
        }
        // Runs as soon as the first page is parsed; later pages still load in the coroutine after
        // this state is set.
        FacebookStateMachine.Instance.SetState(FacebookState.FBFriendsComplete);
    }

    private void ParseFriend(string data)
    {
        var json = JObject.Parse(data);
        var stringBuilder = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);

        writer.WriteArrayStart();
        
        var friends = json["data"];
        
        // The LINQ chain is lazy, so ContainsKey runs after earlier Adds in the same page. For ids
        // A, B, A with A new, A and B are added and the second A is skipped.
        foreach (FacebookFriendData fbData in friends
            .Select(CreateFriend)
            .Select(fbData => new { fbData, facebookFriendContains = facebookFriends.ContainsKey(fbData.uid) })
            .Where(entry => !entry.facebookFriendContains)
            .Select(entry => entry.fbData))
        {
            facebookFriends.Add(fbData.uid, fbData);
        }
        
        writer.WriteArrayEnd();
        
        // Each page is parsed before the next is fetched, so ParseFriend and ReadNextFriend
        // alternate until a response has no paging.next link or the next page fails to load. Only
        // then do completion and save syncing run.
        StartCoroutine(ReadNextFriend(data));
        
    }

    /// <summary>
    /// Parses the same page again with LitJson to find the paging.next link.
    /// </summary>
    private IEnumerator ReadNextFriend(string result)
    {
        JsonData jsonData = JsonMapper.ToObject(result);
        if (jsonData.Keys.Contains("paging") && jsonData["paging"].Keys.Contains("next"))
        {
            // The next link is a full address, so it is fetched with WWW rather than through
            // FB.API.
            WWW www = new WWW(jsonData["paging"]["next"].ToString());
            yield return www;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                ParseFriend(www.text);
                // A loaded page hands off to ParseFriend, which starts a new coroutine; this one
                // stops so completion runs only at the end of the chain.
                yield break;
            }
            DebugLogger.Log(this, "Error Response:\n" + www.error, LogColor.Magenta);
        }
        {
            // Reached when there is no next link or the next page fails; the failure log comes
            // first.
            if (!isFriendsReadComplete)
            {
                isFriendsReadComplete = true;
                // Unboxing cast: the stored object must be a boxed int, or this throws.
                int isNeedSaveSync = (int) SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedSyncSave);
                if (isNeedSaveSync == 0)
                {
                    // A stored 0 fetches sync info from the server instead of uploading user data;
                    // both branches raise FriendsReadComplete.
                    SocialNetworkingManager.instance.GetSyncInfoFromServerWebRequest(null);
                    FriendsReadComplete();
                    yield break;
                }

                SocialNetworkingManager.instance.SyncUserDataWebRequest(null);
            }

            // Also fires on later chains after the first, without another sync.
            FriendsReadComplete();
        }
    }

    private static FacebookFriendData CreateFriend(JToken friendToken)
    {
        // Each entry needs name and id fields; if either is missing, ToString is called on null
        // and throws.
        var friendName = friendToken["name"].ToString();
        var friendId = friendToken["id"].ToString();
        var photoLink = "https://graph.facebook.com/" + friendId + "/picture?width=75&height=75";
        var encodedPhotoLink = SocialNetworkingManager.EncodingPhotoLink(photoLink);
        // New friends start at level 0, with an encoded picture link built from their id.
        var user = new FacebookFriendData { aka = friendName, uid = friendId, level = 0, photoLink = encodedPhotoLink};

        return user;
    }

    public void DisconnectFB()
    {
        needFB = false;
        // Only the in-memory flag is cleared before the SDK logs out.
        FB.LogOut();
    }

    public static bool IsLoggedToFB => FB.IsLoggedIn;

    private static void FbAllInitComplete()
    {
        // Registered in LoginCallback as the callback for the FBComplete state.
        SocialNetworkingManager.instance.StartPushUserDataToServer();
    }
    
    private static void OnHideUnity(bool isGameShown) { } 

       
    //      SHARE
    public void FacebookAppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "test", string title = "")
    {
        // All three overloads check in the same order: logged in, then the publish_actions
        // permission. If they are not logged in, user data is synced instead.
        if (FB.IsLoggedIn)
        {
            if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) {
                FB.AppRequest(message, 
                                to, 
                                filters, 
                                excludeIds, 
                                maxRecipients, 
                                data, 
                                title, 
                                AppRequestCallback);
            }
            else {
                // LoginCallback then reruns the full logged-in flow (state reset and both
                // queries); the app request itself is not sent again.
                FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, LoginCallback);
            }
        } else
            SocialNetworkingManager.instance.StartSyncUserData();
    }
    
    /// <summary>
    /// Sends an action-typed request for one object to the given recipients.
    /// </summary>
    public void FacebookAppRequest(string message, IEnumerable<string> to, OGActionType actionType, string objectID, string data = "", string title = "")
    {
        if (FB.IsLoggedIn)
        {

            if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                FB.AppRequest(message,
                                actionType,
                                objectID,
                                to,
                                data,
                                title,
                                AppRequestCallback);
            }
            else
                FB.LogInWithPublishPermissions(new List<string>() {"publish_actions"}, LoginCallback);
        } else
            SocialNetworkingManager.instance.StartSyncUserData();
    }
    
    /// <summary>
    /// Same action-typed request without a fixed recipient list, using filters, exclusions and a
    /// recipient cap instead.
    /// </summary>
    public void FacebookAppRequest(string message, OGActionType actionType, string objectID, IEnumerable<string> excludeIds = null, IEnumerable<object> filters = null, int? maxRecipients = null, string data = "", string title = "")
    {
        if (FB.IsLoggedIn)
        {
            if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
            {
                FB.AppRequest(message,
                                actionType,
                                objectID,
                                filters,
                                excludeIds,
                                maxRecipients,
                                data,
                                title,
                                AppRequestCallback);
            }
            else
            {
                FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, LoginCallback);
            }
        } else
            SocialNetworkingManager.instance.StartSyncUserData();
    }
    
    private static void AppRequestCallback(IAppRequestResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("app request sent");

        }
        else
        {
            Debug.LogError(result.Error);
        }
    }

    public void ShareSelf(string massage, string link = null, string imageURL = null)
    {
        // The link and photo keys are added only when given, so a null argument leaves them out of
        // the post.
        var eventParam = new Dictionary<string, string> {{"message", massage}};

        if (link != null) eventParam.Add("link", link);
        if (imageURL != null) eventParam.Add("photo", imageURL);
      
        // Posts with no callback, so the result is not checked.
        if (FB.IsLoggedIn)
                FB.API(queryFeed, HttpMethod.POST, null, eventParam);
        else
            SocialNetworkingManager.instance.StartSyncUserData();
    }

    public void ShareOnFriend(int friendId, string massage, string link = null, string imageURL = null)
    {
        var eventParam = new Dictionary<string, string> { { "message", massage } };

        if (link != null) eventParam.Add("link", link);
        if (imageURL != null) eventParam.Add("photo", imageURL);

        if (FB.IsLoggedIn)
                FB.API("/"+friendId.ToString()+"/feed", HttpMethod.POST, null, eventParam);
        else
            SocialNetworkingManager.instance.StartSyncUserData();
    }

    private void ShareCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
            Debug.Log("FB share");
        else
            Debug.LogError(result.Error + " / " + result.RawResult);
    }

    public void InviteToApp()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            // ActivateApp is called before every invite, while the SDK is initialized.
            FB.Mobile.AppInvite(new Uri(appURL), null, InviteToAppCallback);
        }
        else
        {
            // Without an initialized SDK only initialization (and possibly login) runs; no invite
            // is sent, so the caller must call again.
            FacebookInitialization();
        }
    }

    private static void InviteToAppCallback(IAppInviteResult result)
    {
    }

}
