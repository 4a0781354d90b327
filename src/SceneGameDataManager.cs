/*
 * Loads the player's saved JSON from prefs for the active scene and hands parts of it to other
 * managers. ParseSceneData must run first. It fills userJsonFile and userCurrentWorldFile and
 * resets shipSidAndCount. When the prefs entry for the world is empty, it builds the world data
 * from a bundled text asset. LoadShop, LoadShip and LoadAdvertising then read sections of
 * userJsonFile, and LoadShip also writes totals into Stock and UserControllerManager.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using SaveManagerNamespace;
using UnityEngine.SceneManagement;
using System;
using UnityAds;
using System.IO;

public class SceneGameDataManager : MonoBehaviour {


	//singleton
	private static SceneGameDataManager _instance;
	/// <summary>
	/// Finds the scene's instance on first access; returns null if the scene has none.
	/// </summary>
	public static SceneGameDataManager instance{
		get{
			if (_instance == null) {
				_instance = FindObjectOfType<SceneGameDataManager> ();
			}
			return _instance;
		}
	}

	//Variables from json file
	//User data from json file
	public  JsonData userJsonFile;

	//Current World user JSON data
	public  JsonData userCurrentWorldFile;

	//user booster packs
	private  List<int> _shopItemsData;
	public List<int> ShopItemsData { get{ return _shopItemsData; } }

	/// <summary>
	/// Recreated empty by each ParseSceneData call, so LoadShip must run after it.
	/// </summary>
	public ProtectedDictionary shipSidAndCount;

	public HeroType HeroView;

	public void ParseSceneData(){
		string userSaveFromPrefs = 
			PrefsManager.GetObj(PrefsTypes.User).ToString();
		
		shipSidAndCount = new ProtectedDictionary ();

		//parse user data from json file
		userJsonFile = 
			JsonMapper.ToObject(userSaveFromPrefs);

		AppManager.WriteFile ("USER_SAVE_DATA", userSaveFromPrefs);

		//load current scene name (world name)
		string currentWorld = 
			SceneManager.GetActiveScene().name;

		//Get current world's path for user save
		string pathToUserCurWorld = 
			PrefsManager.GetObj(PrefsTypes.SceneName).ToString();

		//if there is no user data for current world create default (as in Assets/Resources/Worlds/)
		if (pathToUserCurWorld == string.Empty) {
			// The default world text is stored back into prefs, so later loads take the prefs path
			// instead.
			pathToUserCurWorld = 
				ReadDefaultSaveFile (currentWorld);
			PrefsManager.SetObj (PrefsTypes.SceneName, pathToUserCurWorld);
		}

		//parse current user world data
		userCurrentWorldFile = 
			JsonMapper.ToObject(pathToUserCurWorld);

		AppManager.WriteFile ("CUR_WORLD_DATA_mERGED", pathToUserCurWorld);

		// heroView holds the integer value of a HeroType; without the key, HeroView keeps its
		// previous value.
		if (userJsonFile.Keys.Contains ("heroView")) {
			HeroView = (HeroType)
				int.Parse (userJsonFile ["heroView"].ToString ());

		}
	}

	/// <summary>
	/// Rebuilds the list on each call, e.g. shop [3, 7] gives ShopItemsData {3, 7}; until this
	/// runs, ShopItemsData is null and AddNewShopItem cannot add to it.
	/// </summary>
	public void LoadShop(){
		JsonData shop = userJsonFile ["shop"];

		_shopItemsData = new List<int> ();

		for (int i = 0; i < shop.Count; i++) {
			int sive = int.Parse (shop [i].ToString ());
			_shopItemsData.Add (sive);
		}

	}

	public void LoadShip(){
		//Load inventory
		JsonData userInventory = userJsonFile ["expeditionHold"];
		Stock.instance.backPackValue = 0;
		int i = 0;

		foreach (string key in userInventory.Keys) {
			int sid = int.Parse (key);
			// The count is read by position i while keys are enumerated, so key order and index
			// order must match.
			int count = int.Parse (userInventory [i].ToJson ());
			shipSidAndCount.Add (sid, count);

			// backPackValue ends as the sum of all counts, e.g. {"5":2,"9":3} gives 5.
			Stock.instance.backPackValue += count;
			i++;
		}

		if (userJsonFile.Keys.Contains ("holdLevel"))
			UserControllerManager.instance.backPackLevel = int.Parse (userJsonFile ["holdLevel"].ToString ());
	}

	public List<AdvertisingManager.RewardedMaterialsDailyCount> LoadAdvertising(){
		List<AdvertisingManager.RewardedMaterialsDailyCount> advertising =
			new List<AdvertisingManager.RewardedMaterialsDailyCount> ();

		if (!DataContainsInUserSave ("advertising")) {
			return advertising;
		}

		JsonData advetisingData = userJsonFile ["advertising"];

		for (int i = 0; i < advetisingData.Count; i++) {
			Dictionary<int, int> rewardedData =	
				new Dictionary<int, int> ();
			
			foreach(string rewardDay in advetisingData[i]["rewardedMaterialsCounts"].Keys) {
				rewardedData.Add (
					int.Parse(rewardDay),
					int.Parse(advetisingData[i]["rewardedMaterialsCounts"][rewardDay].ToString())
				);
				
			}

			advertising.Add (new AdvertisingManager.RewardedMaterialsDailyCount(
				int.Parse (advetisingData [i] ["unitSID"].ToString ()),
				int.Parse (advetisingData [i] ["firstAttemptTime"].ToString ()),
				rewardedData
			));

		}
		return advertising;
	}
		

	/// <summary>
	/// True only when the key exists, its value is non-null and it has at least one element, so an
	/// empty advertising array yields an empty list.
	/// </summary>
	private bool DataContainsInUserSave(string searchingKey){
		if (userJsonFile.Keys.Contains (searchingKey))
			if (userJsonFile [searchingKey] != null)
				if (userJsonFile [searchingKey].Count > 0) 
					return true;
		return false;
	}
		
	/// <summary>
	/// Loads Resources/Worlds/&lt;scene name&gt; and joins its lines with no separator, so line
	/// breaks are dropped.
	/// </summary>
	private string ReadDefaultSaveFile(string fileName) {
		TextAsset file 
		= (TextAsset)Resources.Load("Worlds/" + fileName, typeof(TextAsset));

		MemoryStream memory = new MemoryStream(file.bytes);
		StreamReader reader = new StreamReader(memory);
		
		string fileData = string.Empty;
		while(!reader.EndOfStream)
		{
			fileData += reader.ReadLine();
		}
		reader.Close();
			
		return fileData;
	}

	public void AddNewShopItem(int itemSid){
		ShopItemsData.Add (itemSid);
	}

	/// <summary>
	/// Releases only the world data; userJsonFile is kept.
	/// </summary>
	public void ClearSceneJsonData() {
		userCurrentWorldFile = null;
	}

}
