using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

/// <summary>Friends: Facebook login, friends, visits, friends' help, daily rewards, pinata; each run from the start.</summary>
public class JobsFriendsTests
{
	/// <summary>The start (IslandBoot), then run until the island has settled.</summary>
	static GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	/// <summary>The player quits (the game saves as it quits) and starts the game again on the same device: the same
	/// prefs, on a clean engine.</summary>
	static GameHost Restart(GameHost host)
	{
		EngineLoop.Quit();
		return IslandBoot.Settle(IslandBoot.Boot(host.PrefsPath));
	}

	static int Requests(GameHost host, string ctrAct)
	{
		lock (host.Server.Log)
			return host.Server.Log.Count(l => l.StartsWith("POST " + ctrAct + " "));
	}

	/// <summary>A tile the HUD's friends strip shows for a friend id (the keeper is "1"; null: a free tile, an invite).</summary>
	static FriendScrollItem FriendTile(string id)
	{
		return Resources.FindObjectsOfTypeAll<FriendScrollItem>().First(i => i.gameObject.activeInHierarchy && i.Id == id);
	}

	[Fact]
	public void InvitingFromTheFriendsStripAsksForAFacebookLoginThatEndsNotSignedInAndLinksNothing()
	{
		GameHost host = Boot();
		int links = Requests(host, "user/link"), pushes = Requests(host, "sync/push");
		// a tap on a free tile of the friends strip (an invite): nobody is signed in, so the login notice comes up
		FriendTile(null).SendMessage("OnClick");
		Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.loginNoticeWindow));

		// its Login: the SDK starts, the login comes back cancelled, and the game syncs without Facebook
		((LoginNoticeWindow)WindowManager.instance.GetWindow(WindowUtility.loginNoticeWindow)).Login();
		Assert.True(host.Run(30, () => Requests(host, "sync/push") > pushes));
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.loginNoticeWindow));
		Assert.False(FacebookManager.IsLoggedToFB);
		Assert.Equal(0, (int)PrefsManager.GetObj(PrefsTypes.NeedConnectFb));
		Assert.Equal(links, Requests(host, "user/link"));
		Dictionary<string, string> push;
		lock (host.Server.Received)
			push = host.Server.Received.Last(r => r["ctr"] == "sync" && r["act"] == "push");
		Assert.Null(JObject.Parse(push["data"])["user"]["fk"]);
		// no Facebook friends: the strip still holds the keeper alone
		Assert.Empty(FacebookManager.instance.facebookFriends);
		Assert.Equal(new[] { "1" }, FriendsManager.instance.inGameFacebookFriends.Keys);
	}

	[Fact]
	public void VisitingTheKeeperSpendsGuestActionsOnItsUnitsForTreasureAndTheGuestBonus()
	{
		GameHost host = Boot();
		try
		{
			int coins = Count(Stock.COINS), guestActions = Count(Stock.GUEST_ACTIONS);
			// a tap on the keeper's tile in the friends strip: its world comes from Resources Worlds/193, not the server
			FriendTile("1").SendMessage("OnClick");
			Assert.True(host.Run(900, () => Island.CurrentIsland != null && Island.CurrentIsland.name == "193"
				&& Island.CurrentIsland.GetComponentsInChildren<Unit>().Length == 9 && UnitsManager.instance.isAllUnitsLoaded));
			Assert.True(WorldManager.instance.IsFriendWorld);
			Assert.Equal(new[] { 300, 400, 500, 600, 600, 600, 600, 600, 600 }, Island.CurrentIsland.GetComponentsInChildren<Unit>().Select(u => u.sid).OrderBy(s => s));
			lock (host.Server.Received)
				Assert.DoesNotContain(host.Server.Received, r => r["act"] == "pop" && r.ContainsKey("fk") && r["fk"] == "1");
			Assert.Equal(5, Stock.instance.freeGuestAction);

			// a tap on each of five of the keeper's bakeries: each spends a free guest action on its guest treasure (1 coin);
			// the fifth reaches the guest bonus tier (10 coins) and its reward window, which the player closes
			Building[] bakeries = Island.CurrentIsland.GetComponentsInChildren<Building>();
			foreach (Building bakery in bakeries.Take(5))
				Tap(host, bakery);
			Assert.Equal(0, Stock.instance.freeGuestAction);
			Assert.Equal(coins + 5 + 10, Count(Stock.COINS));
			Assert.Equal(guestActions, Count(Stock.GUEST_ACTIONS));
			Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.getGuestRewardWindow));
			// with the free ones spent, a tap takes a guest action from the stock
			WindowManager.instance.GetWindow(WindowUtility.getGuestRewardWindow).CloseWindow();
			host.Run(30, null);
			Tap(host, bakeries[5]);
			Assert.Equal(guestActions - 1, Count(Stock.GUEST_ACTIONS));
			Assert.Equal(coins + 16, Count(Stock.COINS));

			// the save keeps the keeper's spent free actions; the player's own island and the island to start on stay as they were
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

	[Fact]
	public void AFriendsHelpAskedForArrivesAtTheNextStartAndIsTakenFromTheGiftsWindowBeforeThePinata()
	{
		GameHost host = Boot();
		string me = SystemInfo.deviceUniqueIdentifier, friend = "friend-" + Guid.NewGuid().ToString("N");
		int requests = Requests(host, "help/request");
		// the player asks a friend for help with the viral action (5 energy): the server gets the request,
		// the save counts the friend as asked
		Assert.True(FriendsViralManager.AskFriendForHelp(1, friend));
		Assert.True(host.Run(30, () => Requests(host, "help/request") > requests));
		Assert.False(FriendsViralManager.IsFreeFriendForAsk(1, friend));

		// the friend's game answers it (help/send from the friend's device)
		host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string>
		{
			{ "ctr", "help" }, { "act", "send" }, { "uID", friend }, { "fk", "" }, { "actID", "1" }, { "friend", me }
		}));

		// at the next start the gift is fetched, and the pinata button shows the gifts window first
		host = Restart(host);
		Assert.True(ResourcesFromFriendsManager.instance.IsResourcesAvalible());
		Assert.Equal(1, FriendsViralManager.GetBisyFriendsAskCount(1));
		int energy = Count(Stock.ENERGY_SID), confirms = Requests(host, "help/confirm");
		PressHud(OpenWindowFromPanel.OpenPinataWindow);
		Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.resourcesFromFriendsWindow));
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.pinataWindow));
		Assert.Equal(energy + 5, Count(Stock.ENERGY_SID));
		Assert.True(host.Run(30, () => Requests(host, "help/confirm") > confirms));
		Assert.Contains("[false]", host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string>
		{
			{ "ctr", "help" }, { "act", "check" }, { "uID", me }, { "fk", "" }
		})));

		// its OK button closes it and the pinata window follows
		Field<UIButton>(WindowManager.instance.GetWindow(WindowUtility.resourcesFromFriendsWindow), "okButton").SendMessage("OnClick");
		host.Run(3, null);
		Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.pinataWindow));
		Assert.Equal(energy + 5, Count(Stock.ENERGY_SID));
	}

	[Fact]
	public void TheDailyGiftComesAtTheNextStartOnceADayAndGivesTheDaysCoins()
	{
		// the gift is for players from level 2: the player reaches it and quits (the game saves)
		GameHost host = Boot();
		Stock.instance.Add(Stock.EXP, UserManager.instance.needExp - Count(Stock.EXP));
		Assert.Equal(2, UserManager.instance.userLevel);

		// the next start offers day 1's gift
		host = Restart(host);
		Assert.True(host.Run(90, () => WindowManager.instance.IsWindowOpen(WindowUtility.everydayBonusWindow)));
		EverydayBonusWindow window = (EverydayBonusWindow)WindowManager.instance.GetWindow(WindowUtility.everydayBonusWindow);
		UIButton take = Field<GameObject>(window, "takeButton").GetComponent<UIButton>();
		Assert.True(host.Run(90, () => take.isEnabled));
		int coins = Count(Stock.COINS);
		window.TakeBonus();
		Assert.Equal(coins + 10, Count(Stock.COINS));
		Assert.Equal(2, (int)PrefsManager.GetObj(PrefsTypes.DayNumber));
		Assert.Equal(UnixTime.instance.GetTommorowTime(), (int)PrefsManager.GetObj(PrefsTypes.TimeCheckpoint));
		Assert.True(host.Run(150, () => !WindowManager.instance.IsWindowOpen(WindowUtility.everydayBonusWindow)));

		// another start the same day offers nothing
		host = Restart(host);
		host.Run(90, null);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.everydayBonusWindow));
		Assert.Equal(coins + 10, Count(Stock.COINS));
	}

	[Fact]
	public void TheCalendarGivesTodaysCellFreeOnceAndSellsAnotherDayForAGem()
	{
		GameHost host = Boot();
		// reaching level 6 (300 experience), the calendar's, opens it after the level-up windows the player closes
		ReachLevelSix(host);
		host.Run(3, null);
		CalendarWindowView window = (CalendarWindowView)WindowManager.instance.GetWindow(WindowUtility.calendarWindow);
		List<CalendarItem> cells = Field<List<CalendarItem>>(window, "_children");
		int today = UnixTime.instance.DateTimeFromUnixTime().Day, other = today == 1 ? 2 : 1;
		CalendarItem todays = cells[today - 1];
		Assert.Equal(CalendarItem.CallendarDayState.Current, todays.State);
		int coins = Count(Stock.COINS), gems = Count(Stock.GEMS);

		// today's get button: the day's coins (10 a day number), free, once
		Field<UIButton>(todays, "_buttonGetToday").SendMessage("OnClick");
		Assert.Equal(coins + 10 * today, Count(Stock.COINS));
		Assert.Equal(CalendarItem.CallendarDayState.Bought, todays.State);
		Assert.Equal(UnixTime.instance.GetTommorowTime(), (int)PrefsManager.GetObj(PrefsTypes.TimeForCalendarShine));
		window.GetTodayItem(today);
		Assert.Equal(coins + 10 * today, Count(Stock.COINS));

		// another day's buy button: its coins for a gem
		Field<UIButton>(cells[other - 1], "_buttonBuy").SendMessage("OnClick");
		Assert.Equal(coins + 10 * today + 10 * other, Count(Stock.COINS));
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		int month = UnixTime.instance.DateTimeFromUnixTime().Month;
		Assert.Equal(new[] { today, other }, CalendarManager.GetCalendarDataToSave()[month]);

		// the next start reads both days back from the save (the bank sale of level 6 runs: the start opens the gems bank,
		// which the player closes)
		Dictionary<int, List<int>> before = CalendarManager.GetCalendarDataToSave();
		EngineLoop.Quit();
		host = IslandBoot.Boot(host.PrefsPath);
		Assert.True(host.Run(300, () => WindowManager.instance.IsWindowOpen(WindowUtility.bankWindow)), "the gems bank did not open");
		WindowManager.instance.GetWindow(WindowUtility.bankWindow).CloseWindow();
		IslandBoot.Settle(host);
		Assert.NotSame(before, CalendarManager.GetCalendarDataToSave());
		Assert.Equal(new[] { today, other }, CalendarManager.GetCalendarDataToSave()[month]);
	}

	/// <summary>A swipe of the pointer across a point of the screen: pressed left of it, moved over it and on to its right, a
	/// frame each, and lifted.</summary>
	static void Swipe(GameHost host, Vector3 screen)
	{
		Vector3 across = new Vector3(200f, 0f, 0f);
		Input.PressPointer(screen - across);
		host.Run(1, null);
		Input.MovePointer(screen);
		host.Run(1, null);
		Input.MovePointer(screen + across);
		host.Run(1, null);
		Input.ReleasePointer();
		host.Run(1, null);
	}

	[Fact]
	public void ThePinataTakesTheCoinsItNeedsAndTenBlowsBreakItForItsRewardsBeforeACooldown()
	{
		GameHost host = Boot();
		PressHud(OpenWindowFromPanel.OpenPinataWindow);
		host.Run(5, null);
		Assert.True(WindowManager.instance.IsWindowOpen(WindowUtility.pinataWindow));
		PinataWindow window = (PinataWindow)WindowManager.instance.GetWindow(WindowUtility.pinataWindow);
		PinataGameManager pinatas = PinataGameManager.instance;
		Assert.True(pinatas.CanPlay);
		int gems = Count(Stock.GEMS), coins = Count(Stock.COINS);

		// its start button: the pinata level's count of its material (10 coins) is taken; the table's hour of cooldown begins
		Field<UIButton>(window, "startGameButton").SendMessage("OnClick");
		Assert.Equal(coins - 10, Count(Stock.COINS));
		Assert.Equal(UnixTime.instance.GetNowTime() + 3600, pinatas.CooldownEndTime);
		Assert.False(pinatas.CanPlay);

		// ten swipes of the pointer across the pinata, a blow each of the blade that follows it (the pinata holds 10, one
		// per blow): the fifth gives the extra treasure (10 coins), the tenth breaks it for the final one (a gem)
		PinataGameController game = Field<PinataGameController>(window, "pinataGameController");
		Pinata body = Field<Pinata>(Field<PinataController>(game, "pinataContoller"), "pinata");
		Vector3 pinata = UICamera.mainCamera.WorldToScreenPoint(body.transform.position);
		for (int i = 0; i < 9; i++)
			Swipe(host, pinata);
		Assert.True(body.CanHit);
		Swipe(host, pinata);
		Assert.Equal(coins, Count(Stock.COINS));
		Assert.Equal(gems + 1, Count(Stock.GEMS));
		Assert.False(body.CanHit);
		// another swipe gives nothing
		Swipe(host, pinata);
		Assert.Equal(coins, Count(Stock.COINS));

		// the cooldown's end is saved
		Assert.True(SaveManager.instance.SaveGame());
		Assert.Equal(pinatas.CooldownEndTime, (int)JObject.Parse(PlayerPrefs.GetString("User"))["Pinata"]);
		Assert.True(pinatas.CooldownEndTime > UnixTime.instance.GetNowTime());
	}
}
