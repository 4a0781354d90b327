using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameDataModel;
using IAPSystem;
using Newtonsoft.Json.Linq;
using StateMachine;
using TutorialScripts.NewCutScene;
using TutorialScripts.NewCutScene.BlockInterface;
using TutorialScripts.NewCutScene.Destroy;
using TutorialScripts.NewCutScene.UnblockInterface;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's pipelines of issue 8: an in-app purchase from the offer windows to the store and the
/// order check, a tutorial cut-scene played act by act, and the Facebook start-up state machine.
/// </summary>
public class PipelineTests : IDisposable
{
	readonly string dataDir;
	readonly int received;

	public PipelineTests()
	{
		EngineLoop.Reset();
		lock (Server.Received)
			received = Server.Received.Count;
		dataDir = Path.Combine(Path.GetTempPath(), "pipeline-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		PlayerPrefs.StoragePath = Path.Combine(dataDir, "playerprefs.json");
		Resources.RootPath = Path.Combine(Host.GameHost.RepoRoot, "Assets", "Resources");
		UIButton.canBeClicked = true;
		Time.timeScale = 1;
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		try
		{
			Directory.Delete(dataDir, true);
		}
		catch (IOException)
		{
		}
	}

	// ---------------- scene building ----------------

	static GameObject Inactive(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.SetActive(false);
		return go;
	}

	static T Manager<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The loader and island objects a purchase touches: services, the save and window managers,
	/// sound, sales and the social managers, with the player still in the tutorial (so the save made
	/// before paying writes nothing; saving is the save tests' concern).
	/// </summary>
	static void BuildStoreScene()
	{
		Manager<NetworkManager>();
		Manager<Core.SceneConfigurator.StartSceneMonoFile>();
		Manager<WorldManager>().worldState = WorldState.TUTORIAL;
		Manager<SaveManager>();
		GameObject ui = Inactive("UI Root");
		ui.AddComponent<UIRoot>();
		ui.AddComponent<WindowManager>().windowsPrefabs = new List<GameObject>();
		ui.SetActive(true);
		Manager<SoundManager>();
		Manager<SalesManager>();
		Manager<FacebookManager>();
		Manager<SocialNetworkingManager>();
		MakeMainThread();
		EngineLoop.RunFrame();
		// LoadManager starts the purchase system this way.
		IAPNative.Instance.Initialize();
	}

	/// <summary>A bigsale offer row as the bigsale window fills it from the sale data.</summary>
	static BigsaleItem BigsaleOffer(string saleId, int itemId, BigsaleItemData data)
	{
		GameObject row = Inactive("BigsaleItem");
		BigsaleItem item = row.AddComponent<BigsaleItem>();
		foreach (string label in new[] { "countLabel", "buyPriceLabel", "oldPriceLabel" })
			Set(item, label, new GameObject(label).AddComponent<UILabel>());
		GameObject sprite = new GameObject("itemSprite");
		sprite.transform.SetParent(row.transform, false);
		sprite.AddComponent<ClickTipOnCollider>();
		Set(item, "itemSprite", sprite.AddComponent<UI2DSprite>());
		row.SetActive(true);
		if (Lang.localeDictionary == null)
			Lang.localeDictionary = new Lang.LocaleDictionary(); // no locale loaded: texts show their slugs
		item.Initialization(data, saleId, itemId);
		return item;
	}

	/// <summary>The requests of a ctr the run's game server (reached as the program reaches it, through an HTTP
	/// proxy) received since the test began.</summary>
	List<Dictionary<string, string>> Requests(string ctr)
	{
		lock (Server.Received)
			return Server.Received.Skip(received).Where(r => r.ContainsKey("ctr") && r["ctr"] == ctr).ToList();
	}

	/// <summary>Runs frames (answers arrive on other threads) until the condition holds or a few seconds pass.</summary>
	static bool RunUntil(Func<bool> done, int maxFrames = 300)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done())
				return true;
			EngineLoop.RunFrame();
			Thread.Sleep(10);
		}
		return done();
	}

	/// <summary>The order controller IAPNative hands paid purchases to is free again (its batch was consumed).</summary>
	static bool OrderBatchDone()
	{
		object controller = typeof(IAPNative).GetField("_iapController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IAPNative.Instance);
		return !(bool)controller.GetType().GetField("_isBusyNow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
	}

	// ---------------- in-app purchase ----------------

	[Fact]
	public void IapBuy_UnpaidFromPromoAndBigsale_GrantsNothing()
	{
		BuildStoreScene();
		Stock.instance.SetStockValue(Stock.GEMS, 10);
		Stock.instance.SetStockValue(Stock.COINS, 500);
		Dictionary<int, int> before = StockNow();

		// A promo offer (PromoWindow): bought through IAPNative, which asks the store for payment.
		PromoWindowIAP promo = new PromoWindowIAP();
		promo.UpdateData("5", "12");
		promo.BuyIapWithReward();
		Assert.Null(IAPNative.Instance.CurrentOrderData);

		// A bigsale row: bought through BuyIapBridge and IapManager. The store never reported it is
		// ready, so the manager reports the init error to the server and buys nothing.
		BigsaleItem bigsale = BigsaleOffer("3", 1, new BigsaleItemData { sid = Stock.GEMS, count = 100, priceNew = 5, priceOld = 15 });
		bigsale.BuyIapWithReward();

		Assert.True(RunUntil(() => Requests("user").Any(r => r["act"] == "report")), "the refused buy was not reported");
		Dictionary<string, string> report = Requests("user").First(r => r["act"] == "report");
		Assert.Equal("System.Error.Iap", report["type"]);
		Assert.Equal("IAP Click Error", report["msg"]);

		EngineLoop.RunFrames(10);
		Assert.Empty(Requests("orders"));
		Assert.Null(IapEventListener.PurchaseComplete);
		Assert.Equal(before, StockNow());
	}

	[Fact]
	public void IapBuy_PaidByTest_IapControllerChecksOrderWithServer_UnverifiedGrantsNothing()
	{
		BuildStoreScene();
		Stock.instance.SetStockValue(Stock.GEMS, 10);
		Dictionary<int, int> before = StockNow();

		PromoWindowIAP promo = new PromoWindowIAP();
		promo.UpdateData("10", "7");
		string product = promo.GetIapType().IapName;
		NativeBilling.BillingService.MarkPaid(product);
		promo.BuyIapWithReward();

		// IapController saves the order, sends it for checking, then asks for the verified orders
		// and consumes what it was rewarded for.
		Assert.True(RunUntil(() => Requests("orders").Any(r => r["act"] == "localserverconsume")), "the order check did not finish");
		List<Dictionary<string, string>> orders = Requests("orders");
		Assert.Equal(new[] { "checkorder", "getorders", "localserverconsume" }, orders.Select(r => r["act"]).ToArray());
		Assert.All(orders, r => Assert.Equal(SystemInfo.deviceUniqueIdentifier, r["uID"]));

		JObject purchase = (JObject)JObject.Parse(WebRequestPost.DecodeBaseString(orders[0]["data"]))["PurchaseData"];
		Assert.Equal(product, (string)purchase["ProductId"]);
		Assert.StartsWith("order.", (string)purchase["OrderId"]);
		JObject payload = JObject.Parse((string)purchase["DeveloperPayload"]);
		Assert.Equal("Promo", (string)payload["type"]);
		Assert.Equal("7", (string)payload["pos"]);
		Assert.Equal(product, (string)payload["marketId"]);

		// The stand-in server has no store to verify against, so no order comes back for a reward.
		Assert.Equal(before, StockNow());

		// Once the consume answer is back the controller takes the next paid purchase (one that
		// completes while a batch is running is dropped, as IapController.OnBuyComplete says).
		Assert.True(RunUntil(OrderBatchDone), "the consume answer was not handled");
		promo.UpdateData("3", "8");
		NativeBilling.BillingService.MarkPaid(promo.GetIapType().IapName);
		promo.BuyIapWithReward();
		Assert.True(RunUntil(() => Requests("orders").Count(r => r["act"] == "localserverconsume") == 2), "the second order was not checked");
		JObject second = (JObject)JObject.Parse(WebRequestPost.DecodeBaseString(Requests("orders")[3]["data"]))["PurchaseData"];
		Assert.Equal("8", (string)JObject.Parse((string)second["DeveloperPayload"])["pos"]);
		Assert.True(RunUntil(OrderBatchDone), "the consume answer was not handled");
		Assert.Equal(before, StockNow());
	}

	// ---------------- cut-scenes ----------------

	const int CutsceneQid = 9001;

	[Fact]
	public void Cutscene_ActsRunInOrderToTheEnd()
	{
		GameObject camera = Inactive("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		CameraControl cameraControl = camera.AddComponent<CameraControl>();
		camera.SetActive(true);
		WorldManager world = Manager<WorldManager>();
		Manager<QuestManager>().openQuests = new List<QuestItemData>();
		GameObject crate = new GameObject("TutorialCrate");

		AssetBundleLoader loader = Manager<AssetBundleLoader>();
		CutSceneDataModel model = ScriptableObject.CreateInstance<CutSceneDataModel>();
		model._cutSceneDatas = new CutScenesDataCollection();
		// GameData reads the big-sale settings (the money table) on first use.
		MoneyDataModels money = JsonUtility.FromJson<MoneyDataModels>(JObject.Parse(File.ReadAllText(
			Path.Combine(Host.GameHost.RepoRoot, "Assets", "AssetBundles", "moneydatamodels")))["moneydatamodels"]["data"].ToString());
		loader.dataFromBundles = new Dictionary<string, ScriptableObject> { { "cutscenedatamodel", model }, { "moneydatamodels", money } };
		CutSceneDataModel served = GameData.GetModel<CutSceneDataModel>();
		Assert.NotNull(served);
		// Steps are listed by kind; "order" sets the play order (block, destroy the crate, unblock).
		served._cutSceneDatas[CutsceneQid] = new CutScenesData
		{
			ID = CutsceneQid,
			unblockInterfaceParameters = { new UnblockInterfaceParameters { order = 2, act = Acts.UnblockInterfaceAct } },
			destroyParameters = { new DestroyParameters { order = 1, act = Acts.DestroyAct, Name = "TutorialCrate" } },
			blockInterfaceParameters = { new BlockInterfaceParameters { order = 0, act = Acts.BlockInterfaceAct } },
		};

		List<(bool clickable, bool cameraLocked, bool crateThere, TeachPhase phase)> afterEachAct = new List<(bool, bool, bool, TeachPhase)>();
		int ended = 0;
		Action onAct = () => afterEachAct.Add((UIButton.canBeClicked, cameraControl.MoveDisable, crate != null, world.teachPhase));
		Action onEnd = () => ended++;
		CutsceneBase.OnActComplete += onAct;
		CutsceneBase.OnCutsceneEnd += onEnd;
		try
		{
			Assert.True(CutsceneController.CreateAndStartCutscene(CutsceneQid));
			Assert.True(RunUntil(() => ended > 0, 120), "the cut-scene did not end");
			EngineLoop.RunFrames(3);
		}
		finally
		{
			CutsceneBase.OnActComplete -= onAct;
			CutsceneBase.OnCutsceneEnd -= onEnd;
		}

		// One report per act, as each finishes.
		Assert.Equal(3, afterEachAct.Count);
		Assert.Equal((false, true, true, TeachPhase.TEACH), afterEachAct[0]);
		Assert.False(afterEachAct[1].clickable);
		Assert.Equal((true, false, false, TeachPhase.NOT_TEACH), afterEachAct[2]);
		Assert.Equal(1, ended);
		Assert.True(crate == null);
		Assert.Null(CutsceneController.CurrentScene);
		Assert.Null(Object.FindObjectOfType<CutsceneController>());
		Assert.Equal(TeachPhase.NOT_TEACH, world.teachPhase);
	}

	// ---------------- Facebook start-up state machine ----------------

	[Fact]
	public void FacebookStateMachine_ReachesCompleteOnceBothResultsArrive_InEitherOrder()
	{
		FacebookStateMachine machine = FacebookStateMachine.Instance;
		int completed = 0;
		machine.Reset();

		// Disabled: results before the login are ignored.
		machine.SetState(FacebookState.FBMeComplete);
		Assert.Equal(FacebookState.Disabled, machine.CurState);

		// As FacebookManager drives it after a login: Init, then the callback, then the two results.
		machine.SetState(FacebookState.Init);
		machine.InitCallbackForState(FacebookState.FBComplete, () => completed++);
		Assert.Equal(FacebookState.Init, machine.CurState);
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.FBFriendsComplete, machine.CurState);
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.FBFriendsComplete, machine.CurState);
		Assert.Equal(0, completed);
		machine.SetState(FacebookState.FBMeComplete);
		Assert.Equal(FacebookState.FBComplete, machine.CurState);
		Assert.Equal(1, completed);
		machine.SetState(FacebookState.FBMeComplete);
		Assert.Equal(FacebookState.FBComplete, machine.CurState);
		Assert.Equal(1, completed);

		// A new login starts over; the results may come the other way round.
		machine.SetState(FacebookState.Init);
		machine.InitCallbackForState(FacebookState.FBComplete, () => completed++);
		machine.SetState(FacebookState.FBMeComplete);
		Assert.Equal(FacebookState.FBMeComplete, machine.CurState);
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.FBComplete, machine.CurState);
		Assert.Equal(2, completed);

		machine.Reset();
		Assert.Equal(FacebookState.Disabled, machine.CurState);
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.Disabled, machine.CurState);
		Assert.Equal(2, completed);
	}
}
