using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Issue 14: jobs that reach parts the scenes hold (the move marker, the minigame's entry and scene, the
/// loader's statistics, the friends panel's home button), each run from the start.</summary>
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

	/// <summary>The pings this device's game sent to say the player is online (user/online).</summary>
	static int Online()
	{
		lock (Server.Received)
			return Server.Received.Count(r => r["act"] == "online" && r["uID"] == SystemInfo.deviceUniqueIdentifier);
	}
}
