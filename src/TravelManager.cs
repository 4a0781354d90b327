/*
 * Moves the player to another territory scene. It queues the travel loading window, marks the
 * world change on AppManager, and then runs a coroutine that notifies listeners, saves the game,
 * clears loaded asset bundles and loads the scene named by the territory sid. OnTerritoryLoad
 * fires with the sid about 0.1 s into the coroutine, and LoadNewTerritory fires right after the
 * scene load is requested.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class TravelManager : MonoBehaviour
{
    private AsyncOperation ao;
    public static event Action LoadNewTerritory;
    public static Action<string> OnTerritoryLoad;

    private static TravelManager _instance;

    public static TravelManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TravelManager>();
            }

            return _instance;
        }
    }

    public void LoadTerritoryWithTravelWindow(string sid, TravelType type = TravelType.ToOwnIsland, Hashtable windParams = null)
    {
        // Caller-supplied windParams are used unchanged, and they are built from the travel type
        // only when null. An unknown type logs an error and returns before any window or load
        // starts.
        if (windParams == null)
        {
            switch (type)
            {
                case TravelType.ToOwnIsland:
                {
                    var param1 = new Hashtable();
                    param1.Add("islandId", sid);
                    windParams = param1;
                    break;
                }
                case TravelType.ToFriendIsland:
                {
                    var param1 = new Hashtable();
                    param1.Add("islandId", sid);
                    param1.Add("goToFriend", true);
                    windParams = param1;
                    break;
                }
                default:
                    Debug.LogError("Undefined type");
                    return;
            }
        }

        WindowManager.instance.AddWindowToQueue(WindowUtility.travelLoadWindow, WindowPriority.Normal, windParams);

        LoadTerritory(sid, type);
    }

    private void LoadTerritory(string sid, TravelType type = TravelType.ToOwnIsland)
    {
        // AppManager's change flag and target are set before the coroutine starts, so they are in
        // place before any listener or scene load runs.
        AppManager.instance.needChangeWorld = true;
        AppManager.instance.SetChangeWorldName(sid, type);
        StartCoroutine(LoadTerritoryCorr(sid, type));
    }

    IEnumerator LoadTerritoryCorr(string sid, TravelType type)
    {
        yield return new WaitForSeconds(0.1f);
        // Copying the delegate to a local keeps the null check and the call on the same value even
        // if the field changes in between.
        Action<string> handler = OnTerritoryLoad;
        if (handler != null) handler(sid);
        yield return new WaitForSeconds(0.65f);
        // The save result is only logged, so a failed save does not stop the scene load.
        bool isSaved = SaveManager.instance.SaveGame();
        Debug.Log("LoadTerritoryCorr saved: " + isSaved);
        Debug.Log("LoadTerritoryCorr i: " + isSaved);
        AssetBundleLoader.instance.ClearLoadedBundlesList();
        // sid is used as the scene name and must match a scene in the build. LoadScene finishes on
        // a later frame, so LoadNewTerritory is raised before the new scene is active.
        SceneManager.LoadScene(sid);
        OnLoadNewTerritory();
    }

    private static void OnLoadNewTerritory()
    {
        var handler = LoadNewTerritory;
        if (handler != null) handler();
    }
}
