using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 21-25 (jobs.md §2): Facebook login, friends, visits, friends' help, daily rewards, pinata; each run from the start.</summary>
public class JobsFriendsTests
{
	/// <summary>The start (IslandBoot), with the host's feed bubble given the collider the game's prefab holds
	/// (FeedSample.SetVisible reads it whenever a window switches the HUD), run until the island has settled.</summary>
	static GameHost Boot()
	{
		GameHost host = IslandBoot.Boot();
		foreach (FeedSample bubble in Resources.FindObjectsOfTypeAll<FeedSample>())
			if (bubble.GetComponent<Collider>() == null)
				bubble.gameObject.AddComponent<BoxCollider>();
		Assert.True(host.Run(300, () => UnitsManager.instance.isAllUnitsLoaded && WindowManager.instance.IsQueueEmpty()));
		return host;
	}

	static int Count(int sid)
	{
		return Stock.instance.GetMaterialCount(sid);
	}

	static int Requests(GameHost host, string ctrAct)
	{
		lock (host.Server.Log)
			return host.Server.Log.Count(l => l.StartsWith("POST " + ctrAct + " "));
	}

	/// <summary>The friend tile the HUD's friends strip shows for a friend id (the keeper is "1").</summary>
	static FriendScrollItem FriendTile(string id)
	{
		return Resources.FindObjectsOfTypeAll<FriendScrollItem>().Single(i => i.gameObject.activeInHierarchy && i.Id == id);
	}

	[Fact]
	public void Job22_VisitingTheKeeperSpendsGuestActionsOnItsUnitsForTreasureAndTheGuestBonus()
	{
		GameHost host = Boot();
		host.RegisterFriendIsland();
		try
		{
			int coins = Count(Stock.COINS), guestActions = Count(Stock.GUEST_ACTIONS);
			int pops = Requests(host, "sync/pop");
			// a tap on the keeper's tile in the friends strip: its world comes from Resources Worlds/193
			FriendTile("1").SendMessage("OnClick");
			Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "193"
				&& Island.CurrentIsland.GetComponentsInChildren<Unit>().Length == 4 && UnitsManager.instance.isAllUnitsLoaded));
			Assert.True(WorldManager.instance.IsFriendWorld);
			Assert.Equal(new[] { 300, 400, 500, 600 }, Island.CurrentIsland.GetComponentsInChildren<Unit>().Select(u => u.sid).OrderBy(s => s));
			Assert.Equal(pops, Requests(host, "sync/pop"));
			Assert.Equal(5, Stock.instance.freeGuestAction);

			// five taps on the keeper's bakery: each spends a free guest action on its guest treasure (1 coin);
			// the fifth reaches the guest bonus tier (10 coins) and its reward window
			Building bakery = Island.CurrentIsland.GetComponentInChildren<Building>();
			for (int i = 0; i < 5; i++)
				bakery.Clicked();
			Assert.Equal(0, Stock.instance.freeGuestAction);
			Assert.Equal(coins + 5 + 10, Count(Stock.COINS));
			Assert.Equal(guestActions, Count(Stock.GUEST_ACTIONS));
			Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.getGuestRewardWindow));
			// with the free ones spent, a tap takes a guest action from the stock
			bakery.Clicked();
			Assert.Equal(guestActions - 1, Count(Stock.GUEST_ACTIONS));
			Assert.Equal(coins + 16, Count(Stock.COINS));

			// the save keeps the keeper's spent free actions and the player's stock; the player's own island stays as it was
			string ownWorld = PlayerPrefs.GetString("143");
			Assert.True(SaveManager.instance.SaveGame());
			Assert.Contains("\"freeGifts\":0", PlayerPrefs.GetString("friends"));
			Assert.Equal(ownWorld, PlayerPrefs.GetString("143"));
			Assert.Equal("143", PlayerPrefs.GetString("LastSceneName"));
		}
		finally
		{
			FriendData.instance.ClearFriendData();
		}
	}
}
