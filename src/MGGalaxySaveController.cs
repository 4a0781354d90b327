/*
 * Keeps the user's item stock, a map from id to count, taken from the "stock" field of the user
 * JSON held by PrefsManager. The stock is loaded on the first read of UserStock. SaveSceneData
 * writes it back into the stored user object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SaveManagerNamespace;
using LitJson;
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class MGGalaxySaveController : MonoBehaviour {
    static MGGalaxySaveController _instance;

    public static MGGalaxySaveController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(MGGalaxySaveController)) as MGGalaxySaveController;
            }

            return _instance;
        }
    }

    JsonData GetUserJSONData() {
        var jsonString = PrefsManager.GetObj(PrefsTypes.User).ToString();
        return JsonMapper.ToObject(jsonString);
    }

    Dictionary<int, int> _userStock;

    public Dictionary<int, int> UserStock {
        get {
            if (_userStock == null) {
                ParseSceneData();
            }
            return _userStock;
        }
    }

    void ParseSceneData() {
        var userData = GetUserJSONData();
        try {
            _userStock = JsonConvert.DeserializeObject<Dictionary<int, int>>(userData["stock"].ToJson());
        } catch (KeyNotFoundException) {
            _userStock = new Dictionary<int, int>();
        }
    }

    public void SaveSceneData() {
        // Nothing has been loaded, so there is no stock to write back.
        if (_userStock == null) {
            return;
        }
        // The stored user JSON is read again so that its other fields keep their saved values and
        // only "stock" is replaced.
        var userData = GetUserJSONData();
        userData["stock"] = JsonMapper.ToObject(JsonConvert.SerializeObject(UserStock));
        // The object goes through a Newtonsoft round trip to produce the string that is stored.
        var userJsonString = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(userData.ToJson()));
        PrefsManager.SetObj(PrefsTypes.User, userJsonString);
    }
}
