/*
 * Resolves localized strings for the chosen language. PickLanguage settles the language code,
 * stores it in prefs when none is saved, and subscribes LoadLanguage to the asset loader's
 * OnLocalesLoaded event. LoadLanguage then takes the LocalesData asset keyed by that stored code
 * and keeps its dictionary in a private static field. The nested LocaleDictionary wraps that
 * field, so every lookup through Lang.localeDictionary reads whatever LoadLanguage stored last.
 * GetTitle and GetDescription turn a storage sid into a key and translate it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel;

/// <summary>
/// A class for localization.
/// </summary>
public class Lang
{
    public static LocaleDictionary localeDictionary;
    public static string pickedLanguage;
    private static SerializableDictionaryStrStr _localeDictionary;
    private static Dictionary<string, string> languagesRelation;
    private static Action axn;

    /// <summary>
    /// Loads a localeDictionary in the Unity Editor mode.
    /// </summary>
    /// <returns>Returns a localeDictionary</returns>
    public LocaleDictionary LoadlocaleDictionaryInEditor()
    {
        return null;
    }

    /// <summary>
    /// Loads a localeDictionary from a ScriptableObject (LocalesData) depending on the language that is set.
    /// </summary>
    public static void LoadLanguage()
    {
        localeDictionary = new LocaleDictionary();
        _localeDictionary = new SerializableDictionaryStrStr();
        // The bundle entry is keyed by the stored language code, so PickLanguage must have run
        // first to write it.
        LocalesData localesData = AssetBundleLoader.instance.dataFromBundles[SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.CurrentLanguage).ToString()] as LocalesData;
        _localeDictionary = localesData.localeDictionary;
    }

    /// <summary>
    /// Defines the current language.
    /// </summary>
    public static void PickLanguage()
    {
        string currLang = SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.CurrentLanguage).ToString();
        // An empty stored value means no language has been chosen yet, so the device language is
        // mapped to a supported code. For example, SystemLanguage.Ukrainian gives "ru", and any
        // unlisted language falls back to "en".
        if (currLang == string.Empty)
        {
            languagesRelation = new Dictionary<string, string>
            {
                {SystemLanguage.Belarusian.ToString(), "ru"},
                {SystemLanguage.Ukrainian.ToString(), "ru"},
                {SystemLanguage.Russian.ToString(), "ru"},
                {SystemLanguage.Romanian.ToString(), "ru"},
                {SystemLanguage.English.ToString(), "en"},
                {SystemLanguage.German.ToString(), "de"},
                {SystemLanguage.Polish.ToString(), "pl"},
                {SystemLanguage.Spanish.ToString(), "es"},
                {SystemLanguage.French.ToString(), "fr"},
                {SystemLanguage.Italian.ToString(), "it"},
                {SystemLanguage.Dutch.ToString(), "nl"},
                {SystemLanguage.Portuguese.ToString(), "pt"}
            };
            string cSL = UnityEngine.Application.systemLanguage.ToString();
            if (languagesRelation.ContainsKey(cSL))
                pickedLanguage = languagesRelation[cSL];
            else
                pickedLanguage = "en";
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.CurrentLanguage, pickedLanguage);
        }
        else
        {
            pickedLanguage = currLang;
        }
        // Subscribing here defers dictionary loading until the asset loader reports locales
        // loaded; without a loader instance nothing is subscribed.
        if (AssetBundleLoader.instance != null)
            AssetBundleLoader.instance.OnLocalesLoaded += LoadLanguage;
    }

    public static string GetCurrLanguage()
    {
        return pickedLanguage;
    }

    public static string GetTitle(int sid)
    {
        return localeDictionary[GameData.GetModel<StorageDataModel>().GetTitle(sid)];
    }

    public static string GetDescription(int sid)
    {
        return localeDictionary[GameData.GetModel<StorageDataModel>().GetDescription(sid)];
    }

    /// <summary>
    /// A class that lets you get translated phrases/slugs using a key.
    /// </summary>
    public class LocaleDictionary
    {
        public string this[string index]
        {
            get
            {
                try
                {
                    // A missing key, or a lookup made before LoadLanguage filled the dictionary,
                    // falls back to the key itself, so untranslated keys show up as raw text
                    // instead of throwing.
                    return _localeDictionary[index];
                }
                catch
                {
                    return index;
                }
            }
        }

        public bool ContainsKey(string key)
        {
            return _localeDictionary.ContainsKey(key);
        }
    }
}
