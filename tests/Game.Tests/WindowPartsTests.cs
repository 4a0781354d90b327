using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The windows whose prefabs the host wires beyond their serialized parts, and the speed-up of the
/// hen and the expedition hold's moves and upgrade; each opened as its game caller opens it.</summary>
public class WindowPartsTests
{
	static GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	static int Pushes(GameHost host)
	{
		lock (host.Server.Received)
			return host.Server.Received.Count(r => r["ctr"] == "sync" && r["act"] == "push");
	}

	[Fact]
	public void SpeedUp_OfABuildingUnderConstruction_TakesAGemAndFinishesIt()
	{
		GameHost host = Boot();
		Building site = (Building)UnitPool.Instance.GetUnit(13);
		OpenZoneOf(host, site);
		Tap(host, site);
		OpenWindow<ConstructWindowController>(WindowUtility.constructWindow).Click();
		Assert.Equal(Unit.UnitState.Upgrade, site.unitState);
		int gems = Count(Stock.GEMS), exp = Count(Stock.EXP);

		// a tap on the building site opens the speed-up window: a gem for the 30 s left
		host.Run(5, null);
		Tap(host, site);
		host.Run(5, null);
		SpeedWindow speed = OpenWindow<SpeedWindow>(WindowUtility.speedWindow);
		Assert.Equal("1", speed.speedPrice.text);
		speed.Click();
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		host.Run(60, null);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.speedWindow));
		// built at once: a tap takes its reward and it is level 1
		Tap(host, site);
		Assert.Equal(1, site.unitLevel);
		Assert.Equal(exp + 5, Count(Stock.EXP));
	}

	[Fact]
	public void SpeedUp_OfAFedHen_TakesAGemAndMakesItsProductReady()
	{
		GameHost host = Boot();
		Animal hen = (Animal)UnitPool.Instance.GetUnit(4);
		Tap(host, hen);
		Tap(host, hen);
		Assert.Equal(Unit.UnitState.Product, hen.unitState);
		int gems = Count(Stock.GEMS);

		host.Run(40, null);
		Tap(host, hen);
		host.Run(5, null);
		SpeedWindow speed = OpenWindow<SpeedWindow>(WindowUtility.speedWindow);
		speed.Click();
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		Assert.Equal(Unit.UnitState.NeedCollect, hen.unitState);
	}

	[Fact]
	public void Retention_FromTheHud_ShowsADayCardPerDayOfTheTable_TheDueDayPays()
	{
		GameHost host = Boot();
		PressHud(OpenWindowFromPanel.OpenRetentionWindow);
		host.Run(5, null);
		RetentionItem[] days = OpenWindow<RetentionWindow>(WindowUtility.retentionWindow).GetComponentsInChildren<RetentionItem>();
		Assert.Equal(new[] { "1", "2" }, days.Select(d => Field<UILabel>(d, "titleLabel").text.Split(' ').Last()));
		// day 1 is due: its take button gives the day's 50 coins and marks it taken; day 2 waits its day
		Assert.Equal(new[] { true, false }, days.Select(d => Field<GameObject>(d, "takeButton").activeSelf));
		int coins = Count(Stock.COINS);
		days[0].GetReward();
		Assert.Equal(coins + 50, Count(Stock.COINS));
		Assert.Equal(1, RetentionManager.instance.CurrentRetentionItem);
		Assert.Equal(new[] { true, false }, days.Select(d => Field<UISprite>(d, "markSprite").gameObject.activeSelf));
		Assert.Equal(86400, RetentionManager.instance.TimeForNextRetentionItem);
	}

	[Fact]
	public void GameSync_AfterTheLinkAnswer_ShowsThisDevicesSaveAndTheOtherLinkedOne()
	{
		GameHost host = Boot();
		// another device of the same Facebook player pushed its save and linked it to the player's key
		string other = "other-" + System.Guid.NewGuid().ToString("N"), fk = "fb-" + other;
		host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string>
		{
			{ "ctr", "sync" }, { "act", "push" }, { "uID", other }, { "fk", fk },
			{ "data", new JObject { ["user"] = new JObject { ["level"] = 7, ["aka"] = "Ann" }, ["stock"] = new JObject { ["3"] = 40, ["2"] = 900 } }.ToString(Formatting.None) }
		}));
		host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string> { { "ctr", "user" }, { "act", "link" }, { "uID", other }, { "fk", fk } }));

		// the game's own user/link with the player's key answers the other save, and SyncManager opens the window on it
		string answer = host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string>
		{
			{ "ctr", "user" }, { "act", "link" }, { "uID", UserManager.instance.userID }, { "fk", fk }
		}));
		SyncManager.instance.OpenSyncWindow(answer);
		host.Run(5, null);
		GameSyncWindow window = OpenWindow<GameSyncWindow>(WindowUtility.gameSyncWindow);
		SyncItem[] saves = window.grid.GetComponentsInChildren<SyncItem>();
		Assert.Equal(new[] { UserManager.instance.userLevel.ToString(), "7" }, saves.Select(s => s.level.text));
		Assert.Equal(new[] { Count(Stock.GEMS).ToString(), "40" }, saves.Select(s => s.gemsCount.text));
		Assert.Equal("Ann", saves[1].name.text);

		// the player keeps this device's save: it is pushed to the server
		int pushes = Pushes(host);
		saves[0].Choose();
		window.Sync();
		Assert.True(host.Run(60, () => Pushes(host) > pushes));
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.gameSyncWindow));
	}

	[Fact]
	public void FriendsViral_ShowsItsTwoTabs_AndAsksTheKeeperForHelp()
	{
		GameHost host = Boot();
		// as the pinata's friends button queues it for a player signed in to Facebook
		WindowManager.instance.ClearQueue();
		WindowManager.instance.AddWindowToQueue(WindowUtility.friendsViralWindow, WindowPriority.High, new Hashtable { { "actID", 1 } });
		host.Run(5, null);
		FriendsViralWindowController window = OpenWindow<FriendsViralWindowController>(WindowUtility.friendsViralWindow);
		UIButton[] tabs = Field<UIButton[]>(window, "tabs");
		Assert.Equal(2, tabs.Length);
		FriendsViralScrollFriendItem keeper = window.grid.GetComponentsInChildren<FriendsViralScrollFriendItem>().Single(i => i.UID == "1");
		Assert.Equal("0/5", Field<UILabel>(window, "friendsCountLabel").text);

		Field<UIButton>(keeper, "actionButton").SendMessage("OnClick");
		Assert.False(FriendsViralManager.IsFreeFriendForAsk(1, "1"));
		Assert.Equal("1/5", Field<UILabel>(window, "friendsCountLabel").text);

		// the help tab counts the friends this player has helped (the run's one server keeps who asked)
		tabs[1].SendMessage("OnClick");
		host.Run(30, null);
		Assert.Equal("0/5", Field<UILabel>(window, "friendsCountLabel").text);
	}

	[Fact]
	public void Hold_GoodsDraggedOnAndOffMoveThroughTheCountDialog_AndItsUpgradeIsBuilt()
	{
		GameHost host = Boot();
		ShipWindow ship = OpenHold(host);

		// the four wheat dragged onto the hold: the count dialog offers one, the player adds two and moves three
		ShipDragDropItem wheat = ship.stockGrid.GetComponentsInChildren<ShipItem>().Single(i => i.sid == 211).GetComponent<ShipDragDropItem>();
		wheat.OnDragStart();
		Message(wheat, "OnDragDropRelease", ship.shipDropContainer);
		ShipReplaceWindow dialog = OpenWindow<ShipReplaceWindow>(WindowUtility.shipReplaceWindow);
		dialog.AddReplaceCount(1);
		dialog.AddReplaceCount(1);
		Assert.Equal(("1", "3"), (dialog.itemHaveLabel.text, dialog.itemReplaceLabel.text));
		dialog.Replace();
		Assert.Equal((3, 1), (SceneGameDataManager.instance.shipSidAndCount[211], Count(211)));

		// two dragged back off the hold
		host.Run(2, null);
		ShipDragDropItem held = ship.shipGrid.GetComponentsInChildren<ShipItem>().Single(i => i.sid == 211).GetComponent<ShipDragDropItem>();
		held.OnDragStart();
		Message(held, "OnDragDropRelease", ship.stockDropContainer);
		dialog = OpenWindow<ShipReplaceWindow>(WindowUtility.shipReplaceWindow);
		dialog.AddReplaceCount(1);
		dialog.Replace();
		Assert.Equal((1, 3), (SceneGameDataManager.instance.shipSidAndCount[211], Count(211)));
		Assert.True(ship.isWindowOpened);

		// the hold's upgrade opens the construction window on its five wood; built, the hold takes ten more
		int wood = Count(501);
		ship.OpenUpgradeWindow();
		ConstructWindowController construct = OpenWindow<ConstructWindowController>(WindowUtility.constructWindow);
		Assert.Equal(wood + "/5", construct.GetComponentInChildren<ConstructionItem>().haveNeedCountLabel.text);
		construct.Click();
		Assert.Equal(wood - 5, Count(501));
		Assert.Equal((1, 35), (UserControllerManager.instance.backPackLevel, Stock.instance.backPackLimit));
		SaveManager.instance.SaveGame();
		Assert.Equal(1, (int)JObject.Parse(PlayerPrefs.GetString("User"))["holdLevel"]);
	}

	[Fact]
	public void GuestBonusInformation_OnTheKeepersIsland_ListsTheBonusTiers()
	{
		GameHost host = Boot();
		try
		{
			Resources.FindObjectsOfTypeAll<FriendScrollItem>().First(i => i.gameObject.activeInHierarchy && i.Id == "1").SendMessage("OnClick");
			Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "193" && UnitsManager.instance.isAllUnitsLoaded));
			// the guest-bonus button lists the tiers: 10 coins at five guest actions
			Object.FindObjectOfType<GuestBonusButton>().ButtonClick();
			host.Run(5, null);
			GuestActionRewardItem[] tiers = OpenWindow<GuestActionRewardWindow>(WindowUtility.guestActionRewardWindow).grid.GetComponentsInChildren<GuestActionRewardItem>();
			Assert.Equal(new[] { "x10" }, tiers.Select(t => Field<UILabel>(t, "rewardCountLabel").text));
		}
		finally
		{
			FriendData.instance.ClearFriendData();
		}
	}
}
