using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using GameDataModel;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

/// <summary>
/// The data tables filled from the bundle files, PrefsManager's keys in the prefs file, and the
/// user save that SaveManager writes and SceneGameDataManager reads back.
/// </summary>
public class DataAndSaveTests : CleanEngineTest
{
	[Fact]
	public void BundledTablesAnswerTheGamesLookups()
	{
		LoadGameDataBundles();

		BuildingDataModels buildings = GameData.GetModel<BuildingDataModels>();
		Assert.True(buildings.Contains(600));
		Assert.False(buildings.Contains(601));
		BuildingData bakery = buildings.GetBuilding(600);
		Assert.Equal("bakery", bakery.Treasure);
		Assert.True(bakery.ADskip);
		Assert.Equal(2, bakery.Devel.Obj[0][501]);
		Assert.Equal(30, bakery.Devel.Req[0].t);
		Assert.Equal(5, bakery.Devel.Rew[0][1]);
		Assert.Equal(601, bakery.Devel.Craft[1][0]);

		// A private [SerializeField] table, and an unknown sid answered with a default footprint.
		AreaDataModel areas = GameData.GetModel<AreaDataModel>();
		Assert.Equal(3, areas.GetAreaBySid(600).x);
		Assert.Equal(2, areas.GetAreaBySid(300).y);
		Assert.Equal(0, areas.GetAreaBySid(12345).x);

		// Day to gift: a dictionary of dictionaries.
		CalendarData january = GameData.GetModel<CalendarDataModels>().GetCalendar(1);
		Assert.Equal("calendar:1", january.Title);
		Assert.Equal(30, january.Items[3][2]);
	}

	[Fact]
	public void PrefsManagerKeepsItsKeysInThePrefsFile()
	{
		EnterScene("193", () => { });
		PrefsManager.SetObj(PrefsTypes.BigSaleRubbyStarted, 1000000);
		PrefsManager.SetObjWithCheckDataType(PrefsTypes.DayNumber, "42");
		PrefsManager.SetObj(PrefsTypes.LastSceneName, 143);
		PrefsManager.SetObj(PrefsTypes.SceneName, "{\"193\":{}}");
		PrefsManager.SetObjLoadFromSave(PrefsTypes.SceneName, "143", "{\"143\":{}}");

		// The game starts again: nothing is left in memory but the prefs file.
		EngineLoop.Reset();
		EnterScene("143", () => { });
		Assert.Equal(1000000, (int)PrefsManager.GetObj(PrefsTypes.BigSaleRubbyStarted));
		Assert.Equal(42, (int)PrefsManager.GetObj(PrefsTypes.DayNumber));
		Assert.Equal("143", PrefsManager.GetObj(PrefsTypes.LastSceneName));
		Assert.Equal("{\"143\":{}}", PrefsManager.GetObj(PrefsTypes.SceneName));
		Assert.Equal(0, (int)PrefsManager.GetObj(PrefsTypes.OpenCount));

		// The member name is the key; a scene's world is kept under the scene's name.
		JObject file = JObject.Parse(File.ReadAllText(prefsPath));
		Assert.Equal(1000000, (int)file["BigSaleRubbyStarted"]);
		Assert.Equal(42, (int)file["DayNumber"]);
		Assert.Equal("{\"193\":{}}", (string)file["193"]);
		Assert.Null(file["SceneName"]);
	}

	[Fact]
	public void SaveGameWritesTheUserSaveTheSceneParsesBack()
	{
		// A first start: the default save (no hero chosen yet).
		StartIsland();
		SceneGameDataManager scene = SceneGameDataManager.instance;
		Assert.Equal(HeroType.Default, scene.HeroView);
		Assert.Equal(500, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(1, UserManager.instance.userLevel);

		scene.AddNewShopItem(765);
		scene.shipSidAndCount.Add(501, 3);
		scene.HeroView = HeroType.Female;
		Stock.instance.SetStockValue(Stock.COINS, 440);
		UserManager.instance.userLevel = 2;
		Assert.True(SaveManager.instance.SaveGame());

		// The game starts again from the prefs file.
		EngineLoop.Reset();
		StartIsland();
		scene = SceneGameDataManager.instance;
		Assert.Equal(new List<int> { 765 }, scene.ShopItemsData);
		Assert.Equal(3, scene.shipSidAndCount[501]);
		Assert.Equal(3, Stock.instance.backPackValue);
		Assert.Equal(HeroType.Female, scene.HeroView);
		Assert.Equal(440, Stock.instance.GetMaterialCount(Stock.COINS));
		Assert.Equal(2, UserManager.instance.userLevel);
		Assert.Equal(60, UserManager.instance.needExp);
	}

	/// <summary>
	/// The island after the loader scene: the tables loaded, the scene's objects woken while the user save is
	/// loaded (the user-save steps of LoadManager.Awake, in its order), then their first frame.
	/// </summary>
	static void StartIsland()
	{
		LoadGameDataBundles();
		EnterScene("143", BuildSaveScene);
		if (PrefsManager.GetObj(PrefsTypes.User).ToString() == string.Empty)
			PrefsManager.SetObj(PrefsTypes.User, GameData.instance.ReadFromResources("DefaultSaveData/Save"));
		SceneGameDataManager.instance.ParseSceneData();
		SceneGameDataManager.instance.LoadShop();
		SceneGameDataManager.instance.LoadShip();
		WorldManager.instance.LoadWorld();
		Stock.instance.LoadStockData();
		UserManager.instance.LoadLevel();
		EngineLoop.RunFrame();
	}

	/// <summary>The island scene's objects that SaveGame and the user-save load reach.</summary>
	static void BuildSaveScene()
	{
		AddSceneObjects(typeof(NetworkManager), typeof(AppManager), typeof(WorldManager), typeof(UnitsManager), typeof(SaveManager),
			typeof(SceneGameDataManager), typeof(UserManager), typeof(UserControllerManager), typeof(QuestManager),
			typeof(SalesManager), typeof(EnergyManager), typeof(NotificationManager), typeof(UnityAds.AdvertisingManager),
			typeof(PinataGameManager), typeof(RetentionManager), typeof(GameServicesManager), typeof(FriendsManager),
			typeof(SocialNetworkingManager), typeof(FacebookManager));
	}

	// ---------------- shared with TimeAndUnitsTests ----------------

	/// <summary>
	/// One scene object per behaviour, as a scene file holds them: each gets the empty strings, lists and arrays
	/// Unity's deserializer gives serialized fields, and all are woken (Awake) once every one exists.
	/// </summary>
	internal static List<Component> AddSceneObjects(params Type[] behaviours)
	{
		List<Component> added = new List<Component>();
		foreach (Type type in behaviours)
		{
			GameObject go = new GameObject(type.Name);
			go.SetActive(false);
			Component c = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						continue;
					if (f.FieldType == typeof(string))
						f.SetValue(c, string.Empty);
					else if (f.FieldType.IsArray)
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			added.Add(c);
		}
		foreach (Component c in added)
			c.gameObject.SetActive(true);
		return added;
	}

	/// <summary>Loads a scene as the game does (SceneManager.LoadScene): it is built and woken at the end of the frame.</summary>
	internal static void EnterScene(string name, Action build)
	{
		EngineLoop.RegisterScene(name, build);
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		EngineLoop.RunFrame();
		Assert.Equal(name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Loads the game's tables and locale the way the loader scene does: AssetBundleLoader.Initialize reads
	/// Dependencies.json and every bundle into dataFromBundles, where GameData.GetModel and Lang find them. Two settings differ from a
	/// device: the bundles are read from Assets/AssetBundles by file URL instead of the bundle host, and the
	/// server clock (which Initialize waits for) is taken as synced.
	/// </summary>
	internal static AssetBundleLoader LoadGameDataBundles()
	{
		Set(UnixTime.instance, "isTimeGet", true);
		AssetBundleLoader loader = new GameObject("AssetBundleLoader").AddComponent<AssetBundleLoader>();
		Set(loader, "URL", new Uri(Path.Combine(Host.GameHost.RepoRoot, "Assets", "AssetBundles") + Path.DirectorySeparatorChar).AbsoluteUri);
		// As ApplicationLoader.Awake does: the language, whose locale bundle is loaded with the tables.
		Lang.PickLanguage();
		loader.StartCoroutine(loader.Initialize());
		RunUntil(() => loader.IsBundlesLoaded, 2000);
		// GameData keeps the models it handed out for the whole process; this run's loader is the one to ask.
		typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return loader;
	}

	/// <summary>Runs frames (letting background reads and HTTP answers arrive) until the condition holds.</summary>
	internal static void RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(done(), "condition not reached within " + maxFrames + " frames");
	}
}
