/*
 * Reads and writes the values registered in PrefsData through Unity's PlayerPrefs. Every call
 * first asks PrefsData.GetPrefsReturnType whether to store an int or a string, and rejects
 * unregistered types with a log entry. CheckForUniques then builds the key. Writes can parse a
 * string into an int first. Reads return a boxed int or string, or null for an unregistered type.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SaveManagerNamespace
{
    public static class PrefsManager
    {

        /// <summary>
        /// An empty argument means the active scene's name, and any other value is used as given.
        /// For example, "Level2" returns "Level2" whatever scene is loaded.
        /// </summary>
        private static string WorldUnique(string sceneName = "")
        {
            var worldName = SceneManager.GetActiveScene().name;

            if (sceneName != string.Empty)
            {
                worldName = sceneName;
            }

            return worldName;
        }

        /// <summary>
        /// The key is the enum member's name, except for SceneName, whose key is a scene name so
        /// each scene keeps its own value.
        /// </summary>
        public static string CheckForUniques(PrefsTypes type, string sceneName = "")
        {
            var newKey = type.ToString();
            switch (type)
            {
                case PrefsTypes.SceneName: newKey = WorldUnique(sceneName); break;
            }

            return newKey;
        }

        private static void PlayerPrefsSet(PrefsReturnType type, string key, object data)
        {
            switch (type)
            {
                case PrefsReturnType.Int:
                    // This is an unboxing cast, so data must be a boxed int; a string or a long
                    // would throw InvalidCastException. That is why SetObjWithCheckDataType parses
                    // strings first.
                    var dataInt = (int)data;
                    PlayerPrefs.SetInt(key, dataInt);
                    break;
                case PrefsReturnType.String:
                    var dataString = data.ToString();
                    PlayerPrefs.SetString(key, dataString);
                    break;
            }
        }

        /// <summary>
        /// Missing keys return PlayerPrefs' defaults, 0 or an empty string. A return type that is
        /// neither Int nor String yields null.
        /// </summary>
        private static object PlayerPrefsGet(PrefsReturnType type, string key)
        {
            object data = null;
            switch (type)
            {
                case PrefsReturnType.Int:
                    data = PlayerPrefs.GetInt(key);
                    break;
                case PrefsReturnType.String:
                    data = PlayerPrefs.GetString(key);
                    break;
            }

            return data;
        }

        /// <summary>
        /// Only string-to-int parsing is done. int.Parse throws on text such as "12a", and null
        /// data would throw at GetType.
        /// </summary>
        private static object CheckForConvertTypes(PrefsReturnType retType, object data, bool needCheck = false)
        {
            if (!needCheck)
                return data;

            switch (retType)
            {
                case PrefsReturnType.Int:
                    var dataType = data.GetType();

                    if (dataType == typeof(string))
                        data = int.Parse(data.ToString());

                    break;
            }
            return data;
        }

        private static void SetChoosePrefsReturnType(PrefsTypes type, object data, bool needCheck = false, string sceneName = "")
        {
            if(type == PrefsTypes.NeedConnectGameServices)
            {
                UnityEngine.Debug.LogWarning("GOOGLEPLAYSAVE " + data);
            }

            var retType = PrefsData.GetPrefsReturnType(type);
            if (retType == PrefsReturnType.Null)
            {
                CustomLogger.DebugLogger.Log(null, "Need Add To PrefsManager static data:" + type, CustomLogger.LogColor.Red, CustomLogger.LogPriority.Low);
                return;
            }

            var key = CheckForUniques(type, sceneName);
            // Conversion runs after the key is built, and only when needCheck is true.
            data = CheckForConvertTypes(retType, data, needCheck);
            PlayerPrefsSet(retType, key, data);
        }

        /// <summary>
        /// Получить данные из PlayerPrefs
        /// </summary>
        private static object GetChoosePrefsReturnType(PrefsTypes type)
        {
            var retType = PrefsData.GetPrefsReturnType(type);
            if (retType == PrefsReturnType.Null)
            {
                CustomLogger.DebugLogger.Log(null, "Need Add To PrefsManager static data:" + type, CustomLogger.LogColor.Red, CustomLogger.LogPriority.Low);
                return null;
            }

            // Reads pass no scene name, so SceneName is always read under the active scene's key.
            // SetObjLoadFromSave, by contrast, can write it under another scene's key.
            var key = CheckForUniques(type);
            var data = PlayerPrefsGet(retType, key);

            if(type == PrefsTypes.NeedConnectGameServices)
            {
                UnityEngine.Debug.LogWarning("GOOGLEPLAYSAVE " + data);
            }

            return data;
        }

        public static void SetObj(PrefsTypes type, object data)
        {
            SetChoosePrefsReturnType(type, data);
        }

        /// <summary>
        /// sceneName changes only the key for SceneName; every other type ignores it.
        /// </summary>
        public static void SetObjLoadFromSave(PrefsTypes type, string sceneName, object data)
        {
            SetChoosePrefsReturnType(type, data, sceneName: sceneName);
        }

        public static void SetObjWithCheckDataType(PrefsTypes type, object data)
        {
            SetChoosePrefsReturnType(type, data, true);
        }

        public static object GetObj(PrefsTypes type)
        {
            var prefsObj = GetChoosePrefsReturnType(type);
            return prefsObj; 
        }

    }
}
