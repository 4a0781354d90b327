/*
 * Holds the state of the territory currently loaded: its mode, zones, and every unit grouped by
 * territory and then by unit id. LoadWorld must run first, since it sets currentWorldName from the
 * active scene, records the opened world ids from the save, and parses the territory JSON (a
 * friend's island or the player's own) into unitData. BuyUnit, UpdateUnit and DestroyUnit change
 * unitData and also record each change through helper. GetCurrentWorld and GetCurrentWorldServer
 * build plain dictionaries from this state for serialization, and MergeUnitData writes the result
 * to prefs and a file and then clears the recorded changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using LitJson;
using Newtonsoft.Json;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Logger = UnityEngine.Debug;
using Object = UnityEngine.Object;


public class WorldManager : MonoBehaviour
{

    
 
    
    
    /// <summary>
    /// Cached on first access by a scene search; stays null if no WorldManager exists.
    /// </summary>
    private static WorldManager _instance;
    public static WorldManager instance {

		get {
			if (_instance == null) {
				_instance = FindObjectOfType<WorldManager>();	
			}

			return _instance;

		}

	}

	public WorldState worldState;
    public TeachPhase teachPhase = TeachPhase.NOT_TEACH;

	public const string MAIN_TERRITORY_ID = "143";
	/// <summary>
	/// Territory shown when visiting the friend whose id is OFFLINE_FRIEND_ID; other friends show
	/// MAIN_TERRITORY_ID.
	/// </summary>
	public const string KEEPER_TERRITORY_ID = "193";

    public const string OFFLINE_FRIEND_ID = "1";
    
    public  const string MGGALAXY = "MGGalaxy";
    

    public bool IsFriendWorld{
		get {
			return worldState.Equals (WorldState.FRIEND_WORLD);
		}
	}

    public bool IsTreasureIslandWorld {
        get {
            return worldState.Equals(WorldState.TREASURE_WORLD);
        }
    }

    public bool IsTutorial
    {
        get
        {
            return worldState.Equals(WorldState.TUTORIAL);
        }
    }

    public bool IsTeachPhase
    {
        get
        {
            return teachPhase.Equals(TeachPhase.TEACH);
        }
    }

    /// <summary>
    /// Tutorial counts as the main world as well.
    /// </summary>
    public bool IsMainWorld
    {
        get
        {
            return worldState.Equals(WorldState.MAIN_WORLD) || IsTutorial;
        }
    }

    public Dictionary<string, object> allWorldsData;

	public Dictionary<string, object> friendWorldsData;

	public Dictionary<string, object> worldData;
    
	/// <summary>
	/// Zone number mapped to the world name that owns it; rebuilt by LoadCurrentWorld.
	/// </summary>
	public Dictionary<int, string> zonesDataIdAndWorld = null;

	public Dictionary<string, object> temp;

	[HideInInspector]
	public string currentWorldName;


	[HideInInspector]
	public List<int> openWorldSids;

	public JsonData[] data;
	public JsonData[] islandData;

	/// <summary>
	/// Territory name, then the unit id as a string, then the unit's data.
	/// </summary>
	public Dictionary<string, Dictionary<string, UnitData>> unitData = new Dictionary<string, Dictionary<string, UnitData>>(); 

    public WorldManagerHelper helper = new WorldManagerHelper();

    public bool IsCurrentTerritory(string territoryId)
    {
        // Requires LoadWorld to have set currentWorldName first, otherwise this call throws.
        return currentWorldName.Equals(territoryId);
    }


	public void LoadWorld()
	{
        // Order matters: both following steps read currentWorldName.
        ReadWorldName();
        LoadWorldsFromSave();
        LoadCurrentWorld();
    }

    void ReadWorldName()
    {
        currentWorldName = SceneManager.GetActiveScene().name;
    }

    void LoadWorldsFromSave()
    {
        if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("openWorlds"))
        {
            // Entries are parsed with int.Parse, so a non-numeric saved id throws FormatException.
            // The list itself comes from the inspector and must exist.
            for (int i = 0; i < SceneGameDataManager.instance.userJsonFile["openWorlds"].Count; i++)
            {
                int opW = int.Parse(SceneGameDataManager.instance.userJsonFile["openWorlds"][i].ToString());
                if (!openWorldSids.Contains(opW))
                {
                    openWorldSids.Add(opW);
                }
            }
        }

        int openWorldSid = 0;
        // Only numeric scene names become open world ids: a scene "143" adds 143, while a scene
        // named MGGalaxy fails TryParse and is skipped.
        bool successParse = int.TryParse(currentWorldName, out openWorldSid);
        if (successParse && !openWorldSids.Contains (openWorldSid)) {
            openWorldSids.Add(int.Parse(currentWorldName));

        }
    }

    void LoadCurrentWorld()
    {
        JsonData currentTerritory = null;
        // worldState is only set here and in CheckForTreasureIsland, never reset, so it keeps its
        // prior value for the player's own world.
        if (FriendData.instance.IsFriendIsland())
            worldState = WorldState.FRIEND_WORLD;

        if (IsFriendWorld)
        {
            var friend = FriendData.instance.GetFriendData();
            var worldId = FriendData.instance.friendId == OFFLINE_FRIEND_ID ? KEEPER_TERRITORY_ID : MAIN_TERRITORY_ID;
            if (friend["data"]["json"]["worlds"].Keys.Contains(worldId))
                currentTerritory = friend["data"]["json"]["worlds"][worldId];
            else //new territory or not visited
            {
                currentTerritory = JsonMapper.ToObject(ReadNewWorld(worldId));
                currentTerritory = currentTerritory[worldId];
            }
        }
        else
        {
            currentTerritory = SceneGameDataManager.instance.userCurrentWorldFile[currentWorldName];
        }
        foreach (string tKey in currentTerritory["units"].Keys)
        {
            JsonData territory = currentTerritory["units"][tKey];

            foreach (string k in territory.Keys)
            {
                JsonData unit = territory[k];
                UnitData uD = ParseUnitData(unit);
                AddUnitData(tKey, uD);

                // Keeps UnitsManager.id at the largest loaded id so that BuyUnit, which increments
                // it, never reuses one: loaded ids 5, 12 and 7 leave it at 12, and the next
                // purchase gets 13.
                if (uD.id > UnitsManager.instance.id)
                {
                    UnitsManager.instance.id = uD.id;
                }
            }
        }

        // A value of 1 switches the state to TREASURE_WORLD, and any other value leaves the state
        // unchanged.
        int treasure = int.Parse(currentTerritory["isTreasureIsland"].ToString());
        CheckForTreasureIsland(treasure);

        Dictionary<int, string> zonesIdWorldDictionary = new Dictionary<int, string>();

        JsonData zonesData = currentTerritory["zones"];
        foreach (string zk in zonesData.Keys)
        {
            // Zone keys must parse as integers, otherwise int.Parse throws.
            zonesIdWorldDictionary.Add(int.Parse(zk), zonesData[zk].ToString());
        }

        zonesDataIdAndWorld = new Dictionary<int, string>(zonesIdWorldDictionary);

        // Zone 1 falls back to the current world when the saved data omits it.
        if (!zonesDataIdAndWorld.ContainsKey(1))
        {
          
            this.zonesDataIdAndWorld.Add(1, currentWorldName);
        }
    }

	public Dictionary<string, object> GetCurrentWorld()
	{
        Dictionary<string, object> o = new Dictionary<string, object>();
		o.Add("isTreasureIsland", IsTreasureIslandWorld ? 1 : 0);
		o.Add("zones", zonesDataIdAndWorld);
        o.Add("islandStock", Stock.instance.GetStockByWorldState());
        // unitData is read only after helper.MergeUnitData has run. This variant includes every
        // territory, not only the current one.
        helper.MergeUnitData();
		o.Add("units", unitData);

		return o;

	}
    
    public Dictionary<string, object> GetCurrentWorldServer()
    {
        Dictionary<string, object> o = new Dictionary<string, object>();
        o.Add("isTreasureIsland", IsTreasureIslandWorld ? 1 : 0);
        o.Add("zones", zonesDataIdAndWorld);
        o.Add("islandStock", Stock.instance.GetStockByWorldState());
        helper.MergeUnitData();
        // Server payload carries only the current territory's units and logs an error with an
        // empty map when that territory has none.
        if (unitData.ContainsKey(currentWorldName))
        {
            o.Add("units", new Dictionary<string, Dictionary<string, UnitData>> { { currentWorldName, unitData[currentWorldName] } });
        }
        else
        {
            o.Add("units", new Dictionary<string, Dictionary<string, UnitData>>());
            Debug.LogError("Data about units is NULL");
        }

        return o;

    }

    void CheckForTreasureIsland(int treausure)
    {
        if (treausure == 1)
        {
            worldState = WorldState.TREASURE_WORLD;
        }
    }

    public static string ReadNewWorld(string worldName)
    {
		// Resources.Load returns null for a missing asset, and the following .bytes access then
		// throws.
		TextAsset level = (TextAsset)Resources.Load("Worlds/"+worldName, typeof(TextAsset));
        var stream = new MemoryStream(level.bytes);
		var reader = new StreamReader(stream);
        var result = string.Empty;

        while (!reader.EndOfStream)
        {
            // Lines are joined without separators, which keeps JSON valid because line breaks
            // there are only whitespace.
            result += reader.ReadLine();
        }

        reader.Close();
		return result;
    }



	//add unitData to unitData Container
	public void AddUnitData(string territoryName, UnitData uData)
	{
		// Units are keyed by their id as a string; a duplicate id is logged and the existing entry
		// is kept.
		if (unitData.ContainsKey (territoryName)){


			Dictionary <string, UnitData> units = unitData [territoryName];

			string key = uData.id.ToString();

			if (!units.ContainsKey (key)) {
				units.Add (key, uData);
			} else 
			{
				Debug.LogError("CurTerritory have this key:" + units[key].sid + " id:" + units[key].id);
			}
		} else {
			unitData.Add (territoryName, new Dictionary<string, UnitData> () { { uData.id.ToString(), uData } } );
		}
	}

	public void UpdateUnit(string territoryName, Unit unit)
	{

		string id = unit.replace.id.ToString();
		string unitTerritoryName = string.Empty;
		// No break, so if the id appears in several territories the last one found wins.
		foreach (KeyValuePair<string, Dictionary<string, UnitData>> kvp in unitData)
		{
			if (kvp.Value.ContainsKey(id))
			{
				unitTerritoryName = kvp.Key;
			}
		}
		
		//если еденица не сменила территорию
        helper.AddToCurrentChanges(territoryName, unit.unitData.id.ToString(), unit.unitData);
		// The change is recorded in helper before this check, so it is tracked even when the unit
		// stays where it was.
		if (unitTerritoryName == string.Empty || unitTerritoryName == territoryName)
			return;
		
		//если сменила удаляем из предыдущей
		unitData[unitTerritoryName].Remove(id);
		
		//и добавляем в текущую
		AddUnitData(territoryName, unit.unitData);
	}
	
	public void BuyUnit(Unit unit)
	{
        QuestManager.instance.CheckAction(unit.type, "buy", unit.sid, 1,  0.5f);
        QuestManager.instance.CheckAction(unit.type, "instance", unit.sid, 1, 0.5f);
	    // New ids come from UnitsManager's counter, which LoadCurrentWorld raised to the largest
	    // loaded id.
	    UnitsManager.instance.id = UnitsManager.instance.id + 1;
		int unitId = UnitsManager.instance.id;
		string territoryName = unit.replace.unitIsland.islandName;

		unit.replace.id = unit.unitData.id = unitId;
		// Grid position is truncated to int, and its y becomes the unit's z: (3.0, 7.0) gives x=3,
		// z=7.
		unit.unitData.x = (int)unit.replace.positionInGrid.x;
		unit.unitData.z = (int)unit.replace.positionInGrid.y;

	    helper.AddToCurrentChanges(territoryName, unit.unitData.id.ToString(), unit.unitData);
        AddUnitData(territoryName, unit.unitData);
		UnitsManager.instance.AddUnit(unit);
	}
	
	//удаляет еденицу, записывая обнуляя дату этой территории и id удаленной етандц
	public void DestroyUnit(Replace replace)
	{
		// Throws KeyNotFoundException below if the unit's island has no entry in unitData.
		UnitData uData = new UnitData () { sid = replace.GetComponent<Unit>().sid.ToString(), id = 0 };
        helper.AddToCurrentChanges(replace.unitIsland.islandName, replace.id.ToString(), uData);


        unitData[replace.unitIsland.islandName].Remove (replace.id.ToString());
		UnitsManager.instance.RemoveUnit (replace.gameObject);
	}

	UnitData ParseUnitData (JsonData unitJsonData)
	{
		// Collects extraInfo as strings: non-empty array elements, the values of an object in key
		// order, or a single scalar.
		List<string> a = new List<string>();

        if(unitJsonData.Keys.Contains("extraInfo"))
        {
            if (unitJsonData["extraInfo"] != null)
            {
				if(unitJsonData["extraInfo"].IsArray){
					for (int i = 0; i < unitJsonData ["extraInfo"].Count; i++) {
						if(!string.IsNullOrEmpty(unitJsonData ["extraInfo"] [i].ToString()))
							a.Add (unitJsonData ["extraInfo"] [i].ToString ());
					}
				}else{
					JsonData extraInfo = unitJsonData["extraInfo"]; 
                    if(extraInfo.IsObject)
                    {
                        foreach (string key in extraInfo.Keys)
                        {
                            a.Add(extraInfo[key].ToString());
                        }
                    }else{
                        a.Add (unitJsonData ["extraInfo"].ToString());
                    }
				}
	        }
            // Every listed numeric field must be present and hold integer text, since int.Parse
            // throws on anything else.
            UnitData ud = new UnitData(unitJsonData["sid"].ToString(), int.Parse(unitJsonData["id"].ToString()),
                int.Parse(unitJsonData["x"].ToString()), int.Parse(unitJsonData["z"].ToString()),
                int.Parse(unitJsonData["rotation"].ToString()), int.Parse(unitJsonData["level"].ToString()),
                int.Parse(unitJsonData["upgrade"].ToString()), int.Parse(unitJsonData["crafted"].ToString()), a,
                int.Parse(unitJsonData["capacity"].ToString()));
            return ud;
        }
        else
        {
            // When extraInfo is absent this check fails, so the list stays empty and the unit is
            // built from the remaining fields.
            if (unitJsonData.Keys.Contains("extraInfo") && unitJsonData["extraInfo"] != null)
            {
                if (unitJsonData["extraInfo"].IsArray)
                {
                    for (int i = 0; i < unitJsonData["extraInfo"].Count; i++)
                    {
                        if (!string.IsNullOrEmpty(unitJsonData["extraInfo"][i].ToString()))
                            a.Add(unitJsonData["extraInfo"][i].ToString());
                    }
                }
                else
                {
                    JsonData extraInfo = unitJsonData["extraInfo"];
                    if(extraInfo.IsObject)
                    {
                        foreach (string key in extraInfo.Keys)
                        {
                            a.Add(extraInfo[key].ToString());
                        }
                    }else
                    {
                        a.Add(unitJsonData["extraInfo"].ToString());
                    }
                }
            }
            UnitData ud = new UnitData(unitJsonData["sid"].ToString(), int.Parse(unitJsonData["id"].ToString()),
                int.Parse(unitJsonData["x"].ToString()), int.Parse(unitJsonData["z"].ToString()),
                int.Parse(unitJsonData["rotation"].ToString()), int.Parse(unitJsonData["level"].ToString()),
                int.Parse(unitJsonData["upgrade"].ToString()), int.Parse(unitJsonData["crafted"].ToString()), a,
                int.Parse(unitJsonData["capacity"].ToString()));
            return ud;
        }
      
    }

    public void MergeUnitData()
    {
        Dictionary<string, object> obList = new Dictionary<string, object>();
        // Nests the current world snapshot under its name, serializes it with Json.NET, and stores
        // the same text in prefs and the WORLD_SAVE file.
        obList.Add(currentWorldName, GetCurrentWorld());
        var strData = JsonConvert.SerializeObject(obList);
        PrefsManager.SetObj(PrefsTypes.SceneName, strData);
        // Recorded changes are cleared only after the snapshot has been serialized, so none are
        // lost from the saved text.
        helper.CurrentUnitChanges.Clear();
        AppManager.WriteFile("WORLD_SAVE", strData);
    }
}
