using System;
using System.Linq;
using System.Reflection;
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
		GameHost host = IslandBoot.Boot();
		// RaycastThrow's release off any unit, not dragged: the point hit on the world and the ground under it
		((Delegate)typeof(RaycastThrow).GetField("OnEmptyMouseUpNotDrag", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
			.DynamicInvoke(new Vector3(0f, -1f, 0f), Vector3.zero);
		Assert.NotNull(Island.CurrentIsland.transform.Find("moveMarker(Clone)"));
		Pass(host, 1);
		Assert.Null(Island.CurrentIsland.transform.Find("moveMarker(Clone)"));
	}

	[Fact]
	public void TheLoaderScenesStatisticsTellTheServerThePlayerIsOnline()
	{
		GameHost host = IslandBoot.Boot();
		int before = Online(host);
		// every five minutes of play
		Pass(host, 300);
		Assert.True(host.Run(300, () => Online(host) > before), "no user/online came");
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
	static int Online(GameHost host)
	{
		lock (host.Server.Received)
			return host.Server.Received.Count(r => r["act"] == "online" && r["uID"] == SystemInfo.deviceUniqueIdentifier);
	}
}
