using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs that reach parts the scenes hold (the move marker, the minigame's entry and scene, the
/// loader's statistics, the friends panel's home button), each run from the start; and the map editor's scene.</summary>
public class ScenePartsTests
{
	[Fact]
	public void ATapOnEmptyGroundLeavesTheMoveMarkerForAMoment()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		// a tap on an open cell no unit stands on
		Tap(host, Island.CurrentIsland.transform.TransformPoint(Island.ConvertToUnityDimention(new Vector2(12, 12))));
		Assert.NotNull(Island.CurrentIsland.transform.Find("moveMarker(Clone)"));
		Pass(host, 1);
		Assert.Null(Island.CurrentIsland.transform.Find("moveMarker(Clone)"));
	}

	[Fact]
	public void KeyAOnTheIslandOpensTheGalaxyWhoseRoundScoresAndWhoseExitPaysTheRewardBackHome()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		int currency = Count(5);
		Input.PressKey(KeyCode.A);
		Assert.True(host.Run(10, () => Object.FindObjectOfType<MGGalaxyUIManager>() != null), "the minigame did not load");
		Input.ReleaseKey(KeyCode.A);
		host.Run(2, null);
		MGGalaxyUIManager ui = Object.FindObjectOfType<MGGalaxyUIManager>();
		MGGalaxyDataManager data = MGGalaxyDataManager.instance;
		// its shop opens (the goods sold for the event currency)
		Message(Field<UIButton>(ui, "ShopButton"), "OnClick");
		OpenWindow<MGGalaxyShopWindowController>(WindowUtility.mggalaxyShopWindow).CloseWindow();
		host.Run(10, null);

		// a round: the ship, thrust up while UpArrow is held and falling when it is not, is flown into the stars
		Message(Field<UIButton>(ui, "StartButton"), "OnClick");
		MGGalaxyPlayer player = Object.FindObjectOfType<MGGalaxyPlayer>();
		Assert.True(host.Run(1800, () => Steer(player) && data.score > 0), "no star was caught");
		Input.ReleaseKey(KeyCode.UpArrow);
		Pass(host, 90);
		Assert.Equal(MGGalaxyDataManager.MGGalaxyGameState.Stop, MGGalaxyDataManager.state);
		int reward = data.RewardData.rewardCount;
		Assert.Equal(5, data.RewardData.rewardSid);
		Assert.Equal(reward.ToString(), Field<UILabel>(OpenWindow<MGGalaxyGameoverWindowController>(WindowUtility.mggalaxyGameOver), "RevardMaterialCountLabel").text);

		// the exit pays the reward into the saved stock and goes back to the island
		Message(Field<UIButton>(ui, "StopButton"), "OnClick");
		Assert.Equal(currency + reward, (int)Newtonsoft.Json.Linq.JObject.Parse(PlayerPrefs.GetString("User"))["stock"]["5"]);
		Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "143" && UnitsManager.instance.isAllUnitsLoaded));
		Assert.Equal(currency + reward, Count(5));
	}

	/// <summary>The player at the controls: holds UpArrow while the ship is below the nearest star coming at it.</summary>
	static bool Steer(MGGalaxyPlayer player)
	{
		Vector3 ship = player.transform.position;
		MGGalaxyStar next = Resources.FindObjectsOfTypeAll<MGGalaxyStar>().Where(s => s.gameObject.activeInHierarchy && s.transform.position.x > ship.x)
			.OrderBy(s => s.transform.position.x).FirstOrDefault();
		float height = next == null ? 0f : next.transform.position.y;
		if (ship.y + 0.2f * Field<Rigidbody2D>(player, "_rigidbody").velocity.y < height)
			Input.PressKey(KeyCode.UpArrow);
		else
			Input.ReleaseKey(KeyCode.UpArrow);
		return true;
	}

	[Fact]
	public void TheLoaderScenesStatisticsTellTheServerThePlayerIsOnline()
	{
		int before = Online();
		GameHost host = IslandBoot.Boot();
		// at the start, then every five minutes of play
		Assert.True(host.Run(300, () => Online() > before), "no user/online came at the start");
		before = Online();
		Pass(host, 300);
		Assert.True(host.Run(300, () => Online() > before), "no user/online came after five minutes");
	}

	[Fact]
	public void TheHomeButtonOnAFriendsIslandTakesThePlayerHome()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		try
		{
			Resources.FindObjectsOfTypeAll<FriendScrollItem>().First(i => i.gameObject.activeInHierarchy && i.Id == "1").SendMessage("OnClick");
			Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "193" && UnitsManager.instance.isAllUnitsLoaded));
			Resources.FindObjectsOfTypeAll<TerritoryItem>().Single(t => t.name == "HomeButton" && t.gameObject.activeInHierarchy).SendMessage("OnClick");
			Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "143" && UnitsManager.instance.isAllUnitsLoaded));
			Assert.False(WorldManager.instance.IsFriendWorld);
			Assert.Null(FriendData.instance.friendId);
		}
		finally
		{
			FriendData.instance.ClearFriendData();
		}
	}

	[Fact]
	public void TheMapEditorStartedByNameSavesAMapOfTheTypedSizeWithThePaintedColoursTheIslandModelReads()
	{
		// the editor saves beside the folder the start is run from (Assets/Resources/GameData/Islands/): a temp one
		string dir = Path.Combine(Path.GetTempPath(), "map-editor-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string oldDirectory = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(dir);
		try
		{
			GameHost host = new GameHost(StartClean()) { MapName = "TestIsland" };
			host.Boot(2, null, GameHost.MapEditorScene);
			MapEditor editor = MapEditorManager.instance.MapEditor; // the editor's UI under the main panel
			Func<string, UIButton> button = name => editor.GetComponentsInChildren<UIButton>().Single(b => b.name == name);
			Action<string, string> type = (width, height) =>
			{
				foreach (UIInput input in editor.GetComponentsInChildren<UIInput>())
					input.value = input.name == "UIInputWidth" ? width : height;
			};
			// a size that is no number creates nothing
			type("six", "4");
			button("CreateMap").SendMessage("OnClick");
			host.Run(2, null);
			Assert.Empty(editor.GetComponentsInChildren<CellEdit>());
			Assert.False(File.Exists("Assets/Resources/GameData/Islands/TestIsland.json"));
			// 6 x 4, colour 1 with the big brush on (2, 1), colour 2 with the small one on (5, 3), saved
			type("6", "4");
			button("CreateMap").SendMessage("OnClick");
			host.Run(2, null);
			CellEdit[] cells = editor.GetComponentsInChildren<CellEdit>();
			Assert.Equal(24, cells.Length);
			Func<int, int, CellEdit> cell = (x, y) => cells.Single(c => c.transform.localPosition == new Vector3(x * 10f, -y * 10f, 0f));
			button("1").SendMessage("OnClick");
			button("Radius3").SendMessage("OnClick");
			Message(cell(2, 1), "OnPress", true);
			button("2").SendMessage("OnClick");
			button("Radius1").SendMessage("OnClick");
			Message(cell(5, 3), "OnPress", true);
			button("SaveMap").SendMessage("OnClick");
			host.Run(2, null);
			// each cell shows its colour id's palette colour
			Func<string, Color> colour = id => button(id).GetComponent<UISprite>().color;
			Assert.Equal(colour("1"), cell(0, 0).GetComponent<UISprite>().color);
			Assert.Equal(colour("2"), cell(5, 3).GetComponent<UISprite>().color);
			Assert.Equal(colour("0"), cell(5, 0).GetComponent<UISprite>().color);

			GameDataModel.IslandCellDataModel model = ScriptableObject.CreateInstance<GameDataModel.IslandCellDataModel>();
			model.name = "TestIsland";
			model.UpdateObject();
			Assert.Equal(6, model.cells);
			Assert.Equal(4, model.rows);
			// column by column (cell (x, y) is entry x * rows + y): the big brush reached columns 0 to 4, column 5 holds the one 2
			Assert.Equal(Enumerable.Repeat(1, 20).Concat(new[] { 0, 0, 0, 2 }), model.GetIslandCells());
		}
		finally
		{
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(dir, true);
		}
	}

	/// <summary>The pings this device's game sent to say the player is online (user/online).</summary>
	static int Online()
	{
		lock (Server.Received)
			return Server.Received.Count(r => r["act"] == "online" && r["uID"] == SystemInfo.deviceUniqueIdentifier);
	}
}
