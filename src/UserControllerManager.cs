/*
 * A scene singleton that holds the user's session data, parsed JSON documents, islands and
 * tutorial flags as public fields for other code to read and write. It also exposes a
 * resource-click event whose arguments carry the clicked Resource.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class UserControllerManager : MonoBehaviour {

    private static UserControllerManager _instance;
    public static UserControllerManager instance
    {
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UserControllerManager>();
            }
            return _instance;
        }
    }

    public event EventHandler<UserClickResourceEventArgs> UserClickResource;

    public List<Island> Islands = new List<Island>();

    public const string BACKPACK_CONTAINER = "765";


    /// <summary>
    /// Static, so listeners can attach without finding the instance.
    /// </summary>
    public static System.Action onTutorialComplete;
    public bool isTutorial;
    public bool isTutorialComplete;

    public int id;
    public int backPackLevel;

    public Dictionary<string, object> userData;
    public Dictionary<string, object> currentWorldData;
    public Dictionary<string, object> allWorldsData;
    public Dictionary<string, UnitData> unitData;
    public Dictionary<string, string> tradeData;
    public Dictionary<string, string> instanceData;
    public Dictionary<int, int> stockData;
    public Dictionary<string, int> unitsCount;
    public string userDataFile;
    public string userWorldsFile;

    public JsonData userJsonFile;
    public JsonData userCurrentWorldFile;
    public JsonData userWorldsJsonFile;
    public JsonData friendJsonFile;

    public JsonData serverUserJsonFile;

    public string loadedLevelName;
    public bool DontSave;

    public JsonData[] islandData;

    /// <summary>
    /// Reads the file line by line and joins the lines with nothing between them, so "a" and "b" on
    /// two lines give "ab".
    /// </summary>
    private string ReadDefaultSaveFile(string fileName)
    {
        StreamReader sr = new StreamReader(fileName);
        string s = string.Empty;
        while (!sr.EndOfStream)
        {
            s += sr.ReadLine();
        }
        sr.Close();
        return s;
    }
}

/// <summary>
/// Event data for UserClickResource; resource is set after the object is constructed.
/// </summary>
public class UserClickResourceEventArgs : EventArgs
{
    public UserClickResourceEventArgs()
    { }

    public Resource resource { get; set; }
}
