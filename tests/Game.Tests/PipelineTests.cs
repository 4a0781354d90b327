/*
 * Each test gets a fresh engine loop and its own temporary player-prefs file, then drives one
 * pipeline. The cut-scene test builds a bare scene (camera, world, quest list, loader with
 * in-memory data models) and plays a three-step cut-scene, snapshotting interface and world state
 * through static act events. The Facebook test drives the shared state machine through two logins,
 * with its two results arriving in each order, and counts completion callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameDataModel;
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
/// The game's pipelines: a tutorial cut-scene played act by act, and the Facebook start-up
/// state machine (the in-app purchase is PurchaseTests', from the start).
/// </summary>
public class PipelineTests : IDisposable
{
	/// <summary>
	/// Per-test folder for the player-prefs file; Dispose deletes it.
	/// </summary>
	readonly string dataDir;

	public PipelineTests()
	{
		// xUnit builds a new instance per test, so every test starts from a reset loop.
		EngineLoop.Reset();
		// The "N" format gives 32 hex digits without hyphens, so each instance gets its own
		// folder.
		dataDir = Path.Combine(Path.GetTempPath(), "pipeline-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		PlayerPrefs.StoragePath = Path.Combine(dataDir, "playerprefs.json");
		Resources.RootPath = Path.Combine(Host.GameHost.RepoRoot, "Assets", "Resources");
		// The cut-scene's first act switches clicking off, so it has to start on for that change
		// to show.
		UIButton.canBeClicked = true;
		Time.timeScale = 1;
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		// Deletion is best effort: an IOException leaves the folder behind instead of failing the
		// test.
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
		// worldPositionStays false keeps the new object's local transform as created.
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		// Left inactive so components can be added and fields set before activation starts them.
		go.SetActive(false);
		return go;
	}

	static T Manager<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		return go.AddComponent<T>();
	}

	/// <summary>Runs frames (answers arrive on other threads) until the condition holds or a few seconds pass.</summary>
	static bool RunUntil(Func<bool> done, int maxFrames = 300)
	{
		// With the default 300 frames and 10 ms sleeps this waits at least about 3 s; the
		// cut-scene test's 120 gives about 1.2 s.
		for (int i = 0; i < maxFrames; i++)
		{
			if (done())
				return true;
			EngineLoop.RunFrame();
			Thread.Sleep(10);
		}
		// One last check after the loop, so a condition met on the final frame still counts.
		return done();
	}

	// ---------------- cut-scenes ----------------

	const int CutsceneQid = 9001;

	[Fact]
	public void Cutscene_ActsRunInOrderToTheEnd()
	{
		GameObject camera = Inactive("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera.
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
		// Models are keyed by bundle name; GetModel below must serve the cut-scene model from this
		// map.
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
		// crate != null uses Unity's overloaded equality, so it turns false once the destroy act
		// removes the crate.
		Action onAct = () => afterEachAct.Add((UIButton.canBeClicked, cameraControl.MoveDisable, crate != null, world.teachPhase));
		Action onEnd = () => ended++;
		CutsceneBase.OnActComplete += onAct;
		CutsceneBase.OnCutsceneEnd += onEnd;
		// The events are static, so the handlers are removed even on failure; otherwise later
		// tests would keep adding to this list.
		try
		{
			Assert.True(CutsceneController.CreateAndStartCutscene(CutsceneQid));
			Assert.True(RunUntil(() => ended > 0, 120), "the cut-scene did not end");
			// A few extra frames let the finished cut-scene remove its controller before the final
			// asserts.
			EngineLoop.RunFrames(3);
		}
		finally
		{
			CutsceneBase.OnActComplete -= onAct;
			CutsceneBase.OnCutsceneEnd -= onEnd;
		}

		// One report per act, as each finishes.
		Assert.Equal(3, afterEachAct.Count);
		// Act 0 is the block step (order 0): clicks off, camera locked, crate present, teach phase
		// on; act 2 (unblock) reverses all of these.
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
		// The instance is shared, so Reset returns it to Disabled first.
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
		// A repeated result leaves the state as it is.
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.FBFriendsComplete, machine.CurState);
		Assert.Equal(0, completed);
		// The second, different result completes the pair: the state becomes FBComplete and
		// completed goes from 0 to 1.
		machine.SetState(FacebookState.FBMeComplete);
		Assert.Equal(FacebookState.FBComplete, machine.CurState);
		Assert.Equal(1, completed);
		// A duplicate after completion neither changes the state nor fires the callback again.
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

		// After Reset the machine ignores results again, and the counter stays at 2.
		machine.Reset();
		Assert.Equal(FacebookState.Disabled, machine.CurState);
		machine.SetState(FacebookState.FBFriendsComplete);
		Assert.Equal(FacebookState.Disabled, machine.CurState);
		Assert.Equal(2, completed);
	}
}
