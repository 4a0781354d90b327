using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// A field growing on the one-second Timer and a server answer handed to the game through MainThread.
/// </summary>
public class TimeAndUnitsTests : CleanEngineTest
{
	[Fact]
	public void FieldGrowsOnTimerTicksAndRipens()
	{
		DataAndSaveTests.LoadGameDataBundles();
		GameObject island = null;
		DataAndSaveTests.EnterScene("143", () =>
		{
			DataAndSaveTests.AddSceneObjects(typeof(WorldManager), typeof(UnitsManager), typeof(PrefabsManager));
			// The island the field stands on (only its name is read here), kept asleep.
			island = new GameObject("143");
			island.SetActive(false);
			island.AddComponent<Island>();
		});

		// As Island.AddUnit and PlaceOnIsland do for a saved field sown with wheat (210, 60 s) that ripens in 60 s.
		AssetBundleLoader loader = AssetBundleLoader.instance;
		loader.StartCoroutine(loader.AddToPrefabsManager(300));
		DataAndSaveTests.RunUntil(() => PrefabsManager.instance.ContainsUnit(300), 500);
		GameObject unit = (GameObject)UnityEngine.Object.Instantiate(PrefabsManager.instance.GetUnit(300), Vector3.zero, Quaternion.identity);
		FieldTile field = unit.GetComponentInChildren<FieldTile>();
		int now = UnixTime.instance.GetNowTime();
		field.unitData = new UnitData("300", 2, 5, 5, 0, 0, 0, now + 60, new List<string> { "210" }, 0);
		field.replace.unitIsland = island.GetComponent<Island>();
		field.replace.id = 2;
		// Replace.Start only readies dragging (and then switches itself off) for a unit that is not being placed.
		field.replace.enabled = false;
		EngineLoop.RunFrame();
		UnitsManager.instance.InvokedAllUnitsLoad();
		EngineLoop.RunFrames(5);
		Assert.Equal(Unit.UnitState.Product, field.unitState);
		// What is left is counted from the server clock, which has gone on ticking while the island loaded.
		int left = field.workTime;
		Assert.Equal(now + 60 - UnixTime.instance.GetNowTime(), left);
		Assert.InRange(left, 55, 60);

		// Half a second a frame: 40 frames are 20 ticks.
		EngineLoop.FrameTime = 0.5f;
		EngineLoop.RunFrames(40);
		Assert.Equal(left - 20, field.workTime);
		Assert.Equal(Unit.UnitState.Product, field.unitState);
		Assert.False(field.markerElement.activeSelf);

		EngineLoop.RunFrames(2 * (left - 20));
		Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);
		Assert.Equal(0, field.workTime);
		Assert.True(field.markerElement.activeSelf);
		// Ripe at the planned server time, and among the changes the next save writes.
		Assert.Equal(now + 60, field.crafted);
		Assert.Equal(now + 60, UnixTime.instance.GetNowTime());
		Assert.Same(field.unitData, WorldManager.instance.helper.CurrentUnitChanges["143"]["2"]);

		// Ripe means done: further ticks leave it alone.
		EngineLoop.RunFrames(10);
		Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);
		Assert.Equal(now + 60, field.crafted);
	}

	[Fact]
	public void ServerAnswerReachesTheGameOnTheFrameLoop()
	{
		DataAndSaveTests.EnterScene("143", () => DataAndSaveTests.AddSceneObjects(typeof(NetworkManager)));
		MakeMainThread();
		// ActionsFromServer asks once per run.
		typeof(ActionsFromServer).GetField("isReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

		int received = Server.Received.Count;
		long asked = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		ActionsFromServer.TryLoadActions(0, "1");

		// The answer comes on a worker thread; without a frame it waits.
		for (int i = 0; i < 500 && !Server.Received.Skip(received).Any(r => r["ctr"] == "user" && r["act"] == "actions"); i++)
			Thread.Sleep(10);
		Thread.Sleep(300);
		Assert.False(ActionsFromServer.IsReady);

		DataAndSaveTests.RunUntil(() => ActionsFromServer.IsReady, 500);
		int serverTime = PlayerPrefs.GetInt("ActionsUpdateTime", 0);
		Assert.InRange(serverTime, asked, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}
}
