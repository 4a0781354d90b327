/*
 * Keeps a cached set of action parameter overrides in PlayerPrefs and merges fresh ones from the
 * server into it. TryLoadActions reloads the cache and posts a request, but first discards the
 * cache if the app version changed. The response callback merges the returned actions, saves the
 * cache and the newest update time, then sets the ready flag. GetActualActions later overlays the
 * cached parameters onto an action JSON supplied by the caller. The cache lives in a static field
 * shared by these steps, so GetActualActions has nothing to apply until TryLoadActions has run.
 */
using JetBrains.Annotations;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

[UsedImplicitly]
public static class ActionsFromServer
{
    private static JsonData actionsJsonFromPrefs;
    private static bool isReady;
    public static bool IsReady => isReady;

    public static void TryLoadActions(int lastUpdateTime, string updateID)
    {
        // Once a response has been handled, later calls do nothing.
        if (isReady) return;
        actionsJsonFromPrefs = new JsonData();
        var oldVersion = PlayerPrefs.GetString("ActionsUpdateVersion", "0");
        // A different app version invalidates the cache: stored actions are emptied and the update
        // time is reset to 0, so the request falls back to the caller's time.
        if (oldVersion != Application.version)
        {
            PlayerPrefs.SetString("ActionsFromPrefs", string.Empty);
            PlayerPrefs.SetString("ActionsUpdateVersion", Application.version);
            PlayerPrefs.SetInt("ActionsUpdateTime", 0);
        }

        // Requests changes since the later of the stored and the given time; for example, stored
        // 500 and given 300 asks from 500.
        var requestTime = PlayerPrefs.GetInt("ActionsUpdateTime", 0) > lastUpdateTime
            ? PlayerPrefs.GetInt("ActionsUpdateTime", 0)
            : lastUpdateTime;
        actionsJsonFromPrefs = JsonMapper.ToObject(PlayerPrefs.GetString("ActionsFromPrefs", string.Empty));
        GetActionsFromServer(requestTime, updateID);
    }

    private static void GetActionsFromServer(int lastUpdateTime, string updateID)
    {
        var dataDic = new Dictionary<string, string>
        {
            {"ctr", "user"},
            {"act", "actions"},
            {"uID", SystemInfo.deviceUniqueIdentifier},
            {"list", "1"},
            {"upd", updateID},
            {"lastChange", lastUpdateTime.ToString()}
        };

        var webRequest = WebRequestPost.StartSocketWebRequest(dataDic, WebRequestPost.RouteType.Null, WebRequestPost_RequestActions);
    }

    static void WebRequestPost_RequestActions(object sender)
    {
        try
        {
            var p = (WebRequestPost.WebRequestCallBackResult)sender;
            var json = JsonMapper.ToObject(p.ResultString);
            var lastUpdateTime = int.Parse(json["data"]["__time"].ToString());
            WriteActions(json["data"]["data"]);
            PlayerPrefs.SetInt("ActionsUpdateTime", lastUpdateTime);
            AppManager.WriteFile("ActionsFromServer", p.ResultString);
            isReady = true;
        }
        catch
        {
            // Set even when the response cannot be parsed, so IsReady turns true whether or not
            // the merge succeeded.
            isReady = true;
        }
    }

    /// <summary>
    /// Merges per parameter: with cached {"a":{"x":1}} and server {"a":{"y":2},"b":{...}}, "a"
    /// becomes {"x":1,"y":2} and "b" is added whole.
    /// </summary>
    private static void WriteActions(JsonData json)
    {
        foreach (var key in json.Keys)
        {
            if (actionsJsonFromPrefs.Keys.Contains(key))
            {
                foreach (var paramsKey in json[key].Keys)
                {
                    actionsJsonFromPrefs[key][paramsKey] = json[key][paramsKey];
                }
            }
            else
            {
                actionsJsonFromPrefs[key] = json[key];
            }
        }

        PlayerPrefs.SetString("ActionsFromPrefs", JsonMapper.ToJson(actionsJsonFromPrefs));
        PlayerPrefs.SetString("ActionsUpdateVersion", Application.version);
    }

    /// <summary>
    /// Only actions that the caller's JSON already has are touched; their cached parameters
    /// overwrite matching ones, and cached actions absent from actionJson are ignored.
    /// </summary>
    public static void GetActualActions(JsonData actionJson)
    {
        if (actionsJsonFromPrefs == null) return;
        if (!actionsJsonFromPrefs.IsObject) return;
        foreach (var key in actionsJsonFromPrefs.Keys)
        {
            if (actionJson.Keys.Contains(key))
            {
                foreach (var paramsKey in actionsJsonFromPrefs[key].Keys)
                {
                    actionJson[key][paramsKey] = actionsJsonFromPrefs[key][paramsKey];
                }
            }
        }
    }
}
