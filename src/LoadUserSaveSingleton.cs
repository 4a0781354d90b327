/*
 * Replaces the local save with a JSON document from the server. It parses the text, wipes
 * PlayerPrefs, rebuilds the user save blob and the per-world entries from fixed paths in the JSON,
 * then copies each synced pref before loading scene "143". Paths such as "data/json/user" are
 * split on "/" and walked key by key through the JToken tree. The wipe has to come first, because
 * every later step writes prefs that DeleteAll would otherwise erase.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CustomLogger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadUserSaveSingleton
{
    /// <summary>
    /// Created eagerly by the static initializer; the private constructor below keeps this the only
    /// instance.
    /// </summary>
    private static readonly LoadUserSaveSingleton instance = new LoadUserSaveSingleton();

    private LoadUserSaveSingleton() { }

    public static LoadUserSaveSingleton Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Path inside the server JSON to the object whose property names match PrefsTypes members.
    /// </summary>
    private const string PlayerPrefsData = "data/json/user";
    private const string WorldsData = "data/json/worlds";
    /// <summary>
    /// Насильная перезапись user и prefs
    /// </summary>
    /// <param name="JSONStr"></param>
    public void Load(string JSONStr)
    {
        // Malformed text throws here, before anything is deleted, so the existing prefs stay
        // untouched.
        JObject sourceDataParent = JObject.Parse(JSONStr);

        // Must run before the steps below, since they all write prefs that DeleteAll would remove.
        DeleteAllPrefs();
        LoadUserData(sourceDataParent);
        LoadUniques(sourceDataParent);
        
        JToken prefsData = GetPlayerPrefsData(sourceDataParent);
        SaveToPrefs(prefsData);
        
        AssetBundleLoader.instance.ClearLoadedBundlesList();
        // Flags that a sync is needed, then reloads through scene "143" with the bundle list
        // cleared.
        PrefsManager.SetObj(PrefsTypes.NeedSyncSave, 1);
        SceneManager.LoadScene("143");
    }
    
    private static JToken GetPlayerPrefsData(JToken sourceData)
    {
        return GetTokenData(sourceData, PlayerPrefsData);
    }

    /// <summary>
    /// Walks the tree one segment at a time, e.g. "data/json/user" yields
    /// parent["data"]["json"]["user"]. A missing key gives null, and the next step on null throws
    /// NullReferenceException.
    /// </summary>
    private static JToken GetTokenData(JToken parent, string path)
    {
        var firstToken = parent;
        var splittedString = GetSeparatedString(path);

        return splittedString.Aggregate(firstToken, (current, str) => current[str]);
    }

    /// <summary>
    /// Splits on '/' and keeps empty segments. "a//b" traces to start 0 giving "a", start 2 giving
    /// "", then start 3 giving "b". An empty string gives one empty segment.
    /// </summary>
    private static IEnumerable<string> GetSeparatedString(string sourceData)
    {
        int foundCharIndex = -1;
        var stringsCollection = new List<string>();
        
        do
        {
            int startSubstringIndex = foundCharIndex + 1;
            
            int foundIndexForCheck = sourceData.IndexOf("/", startSubstringIndex, System.StringComparison.Ordinal);
            foundCharIndex = foundIndexForCheck;

            // With no further '/', the segment runs to the end of the string and the loop stops
            // after adding it.
            int endSubstringIndexProvider = foundIndexForCheck == -1 ? sourceData.Length : foundIndexForCheck;
            int endSubstringIndex = endSubstringIndexProvider - startSubstringIndex;
            
            string subString = sourceData.Substring(startSubstringIndex, endSubstringIndex);
            
            stringsCollection.Add(subString);
        } 
        while (foundCharIndex != -1);

        return stringsCollection;
    }

    private static void SaveToPrefs(JToken prefsData)
    {
        // Only PrefsTypes in the sync list are copied from the server object.
        var prefsList = PrefsData.GetSyncList();
        
        foreach (var prefs in prefsList)
        {
            SaveOnePrefs(prefsData, prefs);
        }
    }

    private static void SaveOnePrefs(JToken prefsData, PrefsTypes type)
    {
        string prefsKey = type.ToString();
        // A key missing from the server object yields null, so ToString throws.
        JToken prefsValueData = prefsData[prefsKey];
        // The value is passed as text, e.g. a JSON integer 5 becomes "5".
        string prefsValue = prefsValueData.ToString();
        PrefsManager.SetObjWithCheckDataType(type, prefsValue);
    }

    private static void DeleteAllPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Builds the same key-to-token shape the save code writes. Each UserSaveType's token is read
    /// from its server path and stored under its local save name, then serialized into the User
    /// pref and a file.
    /// </summary>
    private void LoadUserData(JToken parent)
    {
        var allTypesEnum = System.Enum.GetValues(typeof(UserSaveExtensions.UserSaveType));
        var dataCollection = new Dictionary<string, JToken>();

        foreach (var type in allTypesEnum)
        {
            UserSaveExtensions.UserSaveType userType = (UserSaveExtensions.UserSaveType) type;
            
            var serverPath = UserSaveExtensions.UserSaveTypeExtension.GetServerPath(userType);
            string saveItemKey = UserSaveExtensions.UserSaveTypeExtension.GetSaveName(userType);
            var token = GetTokenData(parent, serverPath);

            // Add throws if two types share a save name.
            dataCollection.Add(saveItemKey, token);
        }

        var saveToFilePath = JsonConvert.SerializeObject(dataCollection);
        PrefsManager.SetObj(PrefsTypes.User, saveToFilePath);
        AppManager.WriteFile("UserSAVEFromServer", saveToFilePath);
    }

    /// <summary>
    /// Each property of the worlds object is stored on its own. It is wrapped as a one-entry {name:
    /// data} object and written under SceneName with the property name as the extra key.
    /// </summary>
    private void LoadWorlds(JToken parent)
    {
        var token = GetTokenData(parent, WorldsData);

        // The cast throws InvalidCastException if the worlds token is not an object.
        JObject jO = ((JObject)token);

        foreach (var worldInfo in jO)
        {
            string key = worldInfo.Key;
            JToken value = worldInfo.Value;

            Dictionary<string, JToken> info = new Dictionary<string, JToken>
            {
                { key, value }
            };
            string saveToFilePath = JsonConvert.SerializeObject(info);
            
            DebugLogger.Log(this, saveToFilePath, LogColor.BLACK);

            PrefsManager.SetObjLoadFromSave(PrefsTypes.SceneName, key, saveToFilePath);
        }
    }

    private void LoadUniques(JToken parent)
    {
        LoadWorlds(parent);
    }

    private string readJSONFromFile()
    {
        string fileName = "SERVER_USER_SAVE";
        StringBuilder sb = new StringBuilder();
        try
        {
            using (StreamReader sr = new StreamReader(fileName))
            {

            }

            using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    sb.Append(line);

                }

            }
            return sb.ToString();
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception:" + e.Message);
            return null;
        }
        
    }
}
