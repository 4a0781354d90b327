/*
 * Chooses between the local save and saves the server holds for other users. OpenSyncWindow reads
 * the server reply and either pushes the local save at once or queues a window listing the other
 * users. Picking one calls LoadAnotherSave, which sends a sync pop request for that id. A
 * coroutine then waits for the reply and passes it to the completion handler, which loads the
 * returned save or, failing that, checks the current user's ban flag.
 */
using System.Collections.Generic;
using System.Linq;
using SaveManagerNamespace;
using DefaultNamespace;
using CustomLogger;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class SyncManager : MonoBehaviour
{
    [Header("Recover User ID (Q-LOAD)(P-PUSH to SERVER)")] 
    public string userId;

    [Header("Recover User FBkey")] 
    public string fBKey;


    private static SyncManager _instance;

    public static SyncManager instance
    {
        get
        {
            // The instance is found by searching the scene on first access and then cached, and it
            // stays null while no SyncManager exists.
            if (_instance == null)
                _instance = FindObjectOfType<SyncManager>();

            return _instance;
        }
    }

    public void OpenSyncWindow(string serverInfo)
    {
        JsonData jsonserv = JsonMapper.ToObject(serverInfo);

        // The list of other users sits under data.users in the server reply.
        JsonData jusers = jsonserv["data"]["users"];


        // When the server lists no other users, the local save is pushed without opening a window.
        if (jusers.Count <= 0)
        {
            ChooseCurrentVersion();
            return;
        }

        Hashtable h = new Hashtable();

        // The window gets the users list under the key "data" of its parameter table.
        h.Add("data", jusers);

        WindowManager.instance.AddWindowToQueue(WindowUtility.gameSyncWindow, WindowPriority.Normal, h);
    }

    public void ChooseCurrentVersion()
    {
        // The sync flag is set before the push starts.
        PrefsManager.SetObj(PrefsTypes.NeedSyncSave, 1);
        SocialNetworkingManager.instance.StartPushUserDataToServer();
    }

    public void LoadAnotherSave(string devId)
    {
        LoadAnotherSaveWebRequest(devId);
    }

    private void LoadAnotherSaveWebRequest(string devID)
    {
        // The result object is filled in later, once the request completes, which is why the
        // coroutine below waits on its finish flag.
        WebRequestResult res =
            WebRequestPost.StartSocketWebRequest(
                new Dictionary<string, string>()
                {
                    {"ctr", "sync"},
                    {"act", "pop"},
                    {"uID", devID},
                }
                , WebRequestPost.RouteType.Null, null);

        StartCoroutine(LoadAnotherSaveWebRequestCoro(res));
    }

    IEnumerator LoadAnotherSaveWebRequestCoro(WebRequestResult res, Hashtable h = null)
    {
        // Polls until the request finishes, and has no timeout.
        while (res.finish == false)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }

        LoadAnotherSave_RequestComplete(null, res, h);
    }

    private void LoadAnotherSave_RequestComplete(object sender, WebRequestResult e, Hashtable h)
    {
        var serverString = e.resultString;

        DebugLogger.Log(this, "Loading another user save");

        if (serverString != string.Empty)
        {
            // The raw response is always written to disk first, whichever branch follows.
            AppManager.WriteFile("PLAYERS_SAVE", serverString);
            // A response containing the text "json" is treated as a valid save. Anything else goes
            // on to the ban check.
            if (serverString.Contains("json"))
            {
                AppManager.WriteFile("SYNC_USER", serverString);
                LoadUserSaveSingleton.Instance.Load(serverString);
            }
            else if (SceneGameDataManager.instance.userJsonFile["user"].Keys.Contains("ban") &&
                     int.Parse(SceneGameDataManager.instance.userJsonFile["user"]["ban"].ToString()) > 0)
            {
                // The ban value comes from the user data already loaded, not from this reply. A
                // value above zero clears the loaded bundles and all PlayerPrefs before the scene
                // change.
                AssetBundleLoader.instance.ClearLoadedBundlesList();

                PlayerPrefs.DeleteAll();
                SceneManager.LoadScene("143"); //bye
            }
            else
            {
                Debug.LogError("Error Save Data:" + serverString);
            }
        }
        else
        {
            Debug.LogError("Error LoadSave:" + serverString);
        }
    }

    public void LoadTargetUserSave()
    {
        // The id typed into the inspector field above is used as the save to load.
        LoadAnotherSave(userId);
    }
}
