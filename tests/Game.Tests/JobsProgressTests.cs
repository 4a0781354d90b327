using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Progress: bears, timed and treasure objects, quests, level up; each run from the start.</summary>
public class JobsProgressTests
{
	static int Requests(GameHost host, string ctrAct)
	{
		lock (host.Server.Received)
			return host.Server.Received.Count(r => r.ContainsKey("ctr") && r.ContainsKey("act") && r["ctr"] + "/" + r["act"] == ctrAct);
	}

	// ---------------- bears: hut, mining slots and mines ----------------

	[Fact]
	public void AHutsBearIsFedSentToMineAndItsHarvestIsCollectedAtTheHut()
	{
		GameHost host = IslandBoot.Boot();
		Hut hut = (Hut)UnitPool.Instance.GetUnit(14);
		// the hut's first bear (level 1) comes out once the island is loaded
		Assert.True(host.Run(300, () => hut.BearsIds.Count == 1), "the hut's bear did not come");
		Bears.Bear bear = (Bears.Bear)UnitsManager.instance.FindById(hut.BearsIds[0]);
		int jam = Count(Stock.JAM_ENERGY), wheat = Count(211);

		// a tap on the built hut opens the bear window; the first bear's card feeds it a jam for each of its two slots
		Tap(host, hut);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.bearWindow)), "no bear window");
		BearWindowView view = Field<BearWindowView>(WindowManager.instance.GetWindow(WindowUtility.bearWindow), "view");
		BearWindowItem card = Field<List<BearWindowItem>>(view, "bearItems")[0];
		card.Feed();
		card.Feed();
		Assert.Equal(jam - 2, Count(Stock.JAM_ENERGY));
		Assert.Equal(10, bear.BearStatusData.CurrentFood);

		// a free slot opens the materials panel; picking wheat (10 s a piece) sends the bear to mine five, and in the
		// same second the other slot queues five more
		for (int i = 0; i < 2; i++)
		{
			card.GetComponentsInChildren<BearWindowFreeSlotItem>().First().SlotClick();
			Field<BearWindowMaterialsPanel>(view, "_materialsPanel").GetComponentsInChildren<BearWindowMaterialGridItem>().First(c => c.MaterialSid == 211).ChooseItem();
		}
		Bears.BearMiningSlot slot = bear.BearStatusData.MiningSlots[0], next = bear.BearStatusData.MiningSlots[1];
		Assert.Equal(Bears.BearMiningSlotType.Product, slot.SlotType);
		Assert.Equal(Bears.BearMiningSlotType.InQueue, next.SlotType);
		Assert.Equal(slot.AppointmentTime, next.AppointmentTime);
		Assert.Equal(0, bear.BearStatusData.CurrentFood);

		// fifty seconds later the first five are ready, fifty more the next; the window closed, a tap on the hut collects both
		Pass(host, 52);
		Assert.Equal(Bears.BearMiningSlotType.Harvest, slot.SlotType);
		Pass(host, 50);
		Assert.Equal(Bears.BearMiningSlotType.Harvest, next.SlotType);
		WindowManager.instance.GetWindow(WindowUtility.bearWindow).CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());
		Tap(host, hut);
		Assert.Equal(wheat + 10, Count(211));
		Assert.Equal(Bears.BearMiningSlotType.Free, slot.SlotType);
		// the bear's slots are saved with its unit
		JObject saved = JObject.Parse((string)SavedUnits()[bear.unitData.id.ToString()]["extraInfo"][0]);
		Assert.Equal(0, (int)saved["MiningSlots"][slot.Id]["MaterialSid"]);
	}

	[Fact]
	public void AnotherBearIsUnlockedForItsGemsAndWithTooFewGemsNothingIsTaken()
	{
		GameHost host = IslandBoot.Boot();
		Hut hut = (Hut)UnitPool.Instance.GetUnit(14);
		Assert.True(host.Run(300, () => hut.BearsIds.Count == 1), "the hut's bear did not come");
		Tap(host, hut);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.bearWindow)), "no bear window");
		List<BearWindowItem> cards = Field<List<BearWindowItem>>(Field<BearWindowView>(WindowManager.instance.GetWindow(WindowUtility.bearWindow), "view"), "bearItems");

		// the second bear costs 10 gems (of 20): it comes out of the hut and is saved with it
		cards[1].Unlock();
		Assert.Equal(10, Count(Stock.GEMS));
		Assert.Equal(2, hut.BearsIds.Count);
		Assert.Equal(JsonConvert.SerializeObject(hut.BearsIds), (string)SavedUnits()["14"]["extraInfo"][0]);

		// the third costs 20: with 10 nothing is taken (the game sends the player to the bank for gems)
		cards[2].Unlock();
		host.Run(30, null);
		Assert.Equal(10, Count(Stock.GEMS));
		Assert.Equal(2, hut.BearsIds.Count);
	}

	[Fact]
	public void AMineFillsUpOverTimeAndItsWindowTakesWhatItHolds()
	{
		GameHost host = IslandBoot.Boot();
		Mining mine = (Mining)UnitPool.Instance.GetUnit(15);
		int stones = Count(501);

		// a piece every 30 s, up to the mine's capacity of three
		Pass(host, 100);
		Assert.Equal(3, (int)SavedUnits()["15"]["upgrade"]);

		// a tap opens the mine's window; taking gives two stones a piece and starts the mine again
		Tap(host, mine);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.miningWindow)), "no mining window");
		WindowManager.instance.GetWindow<MiningWindowController>(WindowUtility.miningWindow).TakeReward();
		Assert.Equal(stones + 6, Count(501));
		JObject saved = (JObject)SavedUnits()["15"];
		Assert.Equal(0, (int)saved["upgrade"]);
		Assert.Equal(UnixTime.instance.GetNowTime() + 30, (int)saved["crafted"]);
		Assert.True(host.Run(60, () => !WindowManager.instance.IsWindowOpen(WindowUtility.miningWindow)), "the window stayed");
	}

	// ---------------- other timed or treasure map objects ----------------

	[Fact]
	public void TappingABoxPaysItsTreasureOnceTheBoxLeavesTheIslandAndItsDecorIsPlacedFromTheWarehouse()
	{
		GameHost host = IslandBoot.Boot();
		Box box = (Box)UnitPool.Instance.GetUnit(16);
		int coins = Count(Stock.COINS), eggs = Count(411);

		// the box's treasure (box1301: 15 coins, an egg and a flower bed) goes through TreasuresManager.Generate into
		// the stock; a second tap while it opens pays nothing more
		Tap(host, box);
		Tap(host, box);
		Assert.Equal(coins + 15, Count(Stock.COINS));
		Assert.Equal(eggs + 1, Count(411));
		Assert.Equal(1, Count(1601));
		Assert.True(host.Run(120, () => box == null), "the box stayed");
		Assert.Null(SavedUnits()["16"]);

		// the warehouse's Place cell puts the flower bed on the island in replace mode; settled on a free cell and
		// confirmed, it stands there, saved, and has left the warehouse
		PressHud(OpenWindowFromPanel.OpenStock);
		host.Run(10, null);
		OpenWindow<StockWindowController>(WindowUtility.stockWindow).GetComponentsInChildren<StockWindowItem>().Single(c => c.ItemSid == 1601).Place();
		host.Run(10, null);
		Replace placing = RaycastThrow.Instance.activeUnitForReplace.GetComponent<Replace>();
		Assert.Equal(1601, placing.unit.sid);
		placing.SetToPosition(new Vector2(12, 12));
		placing.CheckPlace();
		ConfirmReplacePanel.Instance.confirm.MouseUp();
		host.Run(10, null);
		Assert.False(AppManager.instance.replaceMode);
		Assert.Equal(0, Count(1601));
		Assert.Equal("1601", (string)SavedUnits()[placing.unit.unitData.id.ToString()]["sid"]);
	}

	[Fact]
	public void AGoldenIsHarvestedProducesItsTreasureAgainAfterItsTimeOrSpedUpForGems()
	{
		GameHost host = IslandBoot.Boot();
		Golden golden = (Golden)UnitPool.Instance.GetUnit(17);
		int stones = Count(501), gems = Count(Stock.GEMS), at = UnixTime.instance.GetNowTime();

		// saved ready to harvest: a tap takes its treasure (golden1302: 3 stones) and production starts (60 s from the tap)
		Tap(host, golden);
		Assert.Equal(stones + 3, Count(501));
		JObject saved = (JObject)SavedUnits()["17"];
		Assert.Equal(0, (int)saved["upgrade"]);
		Assert.InRange((int)saved["crafted"], at + 60, UnixTime.instance.GetNowTime() + 60);
		Pass(host, 62);
		Assert.Equal(Unit.UnitState.NeedCollect, golden.unitState);
		Tap(host, golden);
		Assert.Equal(stones + 6, Count(501));

		// while it produces, a tap opens its speed-up window: two gems make it ready at once
		Tap(host, golden);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.speedWindowExtended)), "no speed-up window");
		WindowManager.instance.GetWindow<SpeedWindowExtendedController>(WindowUtility.speedWindowExtended).SpeedUp();
		Assert.Equal(gems - 2, Count(Stock.GEMS));
		Pass(host, 2);
		Assert.Equal(Unit.UnitState.NeedCollect, golden.unitState);
		Tap(host, golden);
		Assert.Equal(stones + 9, Count(501));
	}

	[Fact]
	public void FeedingAnInvaderEachLevelsFoodPaysItsTreasureUntilItLeaves()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.FirstStart());
		Invader invader = (Invader)UnitPool.Instance.GetUnit(18);
		int wheat = Count(211), coins = Count(Stock.COINS), gems = Count(Stock.GEMS);

		// a tap gives the feed hand; pressed and pulled over the invader it feeds the first level's food (one wheat)
		Tap(host, invader);
		DragHand(host, invader);
		Assert.Equal(wheat - 1, Count(211));
		Assert.Equal(coins + 10, Count(Stock.COINS));
		Assert.Equal(1, (int)SavedUnits()["18"]["level"]);

		// the second level wants ten stones: with six, nothing is taken and the stones' purchase window opens; the player closes it
		Tap(host, invader);
		DragHand(host, invader);
		Assert.Equal(6, Count(501));
		Assert.Equal(gems, Count(Stock.GEMS));
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.purchaseWindow)), "no purchase window");
		WindowManager.instance.GetWindow(WindowUtility.purchaseWindow).CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());

		Stock.instance.Add(501, 4);
		Tap(host, invader);
		DragHand(host, invader);
		Assert.Equal(0, Count(501));
		Assert.Equal(gems + 1, Count(Stock.GEMS));
		Assert.True(host.Run(120, () => invader == null), "the invader stayed");
		Assert.Null(SavedUnits()["18"]);
	}

	[Fact]
	public void AChangerTurnsIntoItsNewUnitOnTheIsland()
	{
		GameHost host = IslandBoot.FirstStart();

		// the changer (1304, unit 19) puts a box (1301) in its place, on its grid cell, as it starts
		Assert.True(host.Run(120, () => UnitsManager.instance.FindAllBySid(1301).Any(u => u && u.replace.positionInGrid == new Vector2(16, 14))), "no box came");
		Unit box = UnitsManager.instance.FindAllBySid(1301).Single(u => u && u.replace.positionInGrid == new Vector2(16, 14));
		Assert.True(Island.ConvertToUnityDimention(new Vector2(16, 14)) == (Vector2)box.transform.position, "the box stands at " + box.transform.position); // the island at the origin
		Assert.Null(UnitsManager.instance.FindBySid(1304));
		JObject saved = SavedUnits();
		Assert.Null(saved["19"]);
		Assert.Contains(saved.Properties(), p => (string)p.Value["sid"] == "1301" && (int)p.Value["x"] == 16 && (int)p.Value["z"] == 14);
	}

	// ---------------- quests, chapters and daily quests ----------------

	[Fact]
	public void GettingTheMaterialsCompletesTheQuestOpensItsChildAndTheQuestWindowSkipsThatForGems()
	{
		GameHost host = IslandBoot.Boot();
		int coins = Count(Stock.COINS), exp = Count(Stock.EXP), gems = Count(Stock.GEMS);
		Assert.True(QuestManager.instance.IsOpenQuest(1));

		// quest 1 asks for two of material 211 to come into the stock
		Stock.instance.Add(211, 2);
		Assert.True(host.Run(60, () => !QuestManager.instance.IsOpenQuest(1)), "quest 1 not completed");

		Assert.Equal(coins + 30, Count(Stock.COINS));
		Assert.Equal(exp + 5, Count(Stock.EXP));
		Assert.True(QuestManager.instance.IsOpenQuest(2));
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.questRewardWindow)), "no reward window");
		WindowManager.instance.GetWindow(WindowUtility.questRewardWindow).CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());

		// the HUD's quest button lists the open quest; its mission is skipped for gems
		PressHud(OpenWindowFromPanel.OpenQuest);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.questWindow)), "no quest window");
		MissionTargetItem mission = Object.FindObjectOfType<MissionTargetItem>();
		mission.SkipQuest();
		Assert.True(host.Run(60, () => !QuestManager.instance.IsOpenQuest(2)), "quest 2 not completed");

		Assert.Equal(gems - 5, Count(Stock.GEMS));
		Assert.Equal(coins + 30 + 60, Count(Stock.COINS));
		// both are saved finished, at the time and level they were done
		Assert.True(SaveManager.instance.SaveGame());
		JObject quests = (JObject)JObject.Parse(PlayerPrefs.GetString("User"))["quests"];
		foreach (string id in new[] { "1", "2" })
		{
			Assert.InRange((int)quests[id]["finish"], 1, UnixTime.instance.GetNowTime());
			Assert.Equal(1, (int)quests[id]["level"]);
		}

		// quest 2 ended chapter 0: its reward window is closed while the quest window slides out, and the chapter window
		// follows; its button begins chapter 1, and after it a tap on the daily sender opens the daily quests
		OpenWindow<QuestRewardWindow>(WindowUtility.questRewardWindow).CloseWindow();
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.questWindowChapter)), "no chapter window");
		WindowManager.instance.GetWindow<QuestWindowChapter>(WindowUtility.questWindowChapter).BeginChapter();
		Assert.True(QuestManager.instance.IsOpenQuest(4));
		Tap(host, UnitPool.Instance.GetUnit(20));
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.dailyQuestWindow)), "no daily quests window");
	}

	[Fact]
	public void TheDailySenderOpensTheDaysFirstStageOfDailyQuestsUntilTomorrow()
	{
		GameHost host = IslandBoot.Boot();
		Unit sender = UnitPool.Instance.GetUnit(20);

		// a tap on the daily sender opens the daily quests at the day's first stage, counting down to tomorrow
		Tap(host, sender);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.dailyQuestWindow)), "no daily quests window");
		DailyQuestWindow window = WindowManager.instance.GetWindow<DailyQuestWindow>(WindowUtility.dailyQuestWindow);
		Assert.True(window.full.activeSelf);
		Assert.True(window.stageArrows[0].activeSelf);
		Assert.False(window.stageArrows[1].activeSelf);
		Pass(host, 1);
		Assert.Equal(TimeConverter.timeToString(UnixTime.instance.GetTommorowTime() - UnixTime.instance.GetNowTime()), window.time.text);
		// the day and its stage are kept in prefs
		Assert.Equal(1, PlayerPrefs.GetInt("DailyQuestStage"));
		Assert.Equal(UnixTime.instance.GetTommorowTime().ToString(), PlayerPrefs.GetString("DailyQuests"));
	}

	// ---------------- level up and rewards ----------------

	[Fact]
	public void ExperienceRaisesTheLevelsPaysTheirBonusesRefillsEnergyAndShowsTheWindow()
	{
		GameHost host = IslandBoot.Boot();
		int coins = Count(Stock.COINS), gems = Count(Stock.GEMS), pushes = Requests(host, "sync/push");
		Stock.instance.Take(Stock.FANTASY, 10);

		// 70 experience passes level 2 (20) and level 3 (60) in one gain
		Stock.instance.Add(Stock.EXP, 70);

		Assert.Equal(3, UserManager.instance.userLevel);
		Assert.Equal(120, UserManager.instance.needExp);
		// the bonuses of the levels left: 1 (20 coins, 1 gem) and 2 (40 coins, 1 gem)
		Assert.Equal(coins + 60, Count(Stock.COINS));
		Assert.Equal(gems + 2, Count(Stock.GEMS));
		Assert.True(host.Run(120, () => WindowManager.instance.IsWindowOpen(WindowUtility.levelUpWindow)), "no level-up window");
		// energy is refilled to the new level's limit
		Assert.Equal(65, Stock.instance.energyLimit);
		Assert.Equal(65, Count(Stock.FANTASY));
		// each level reached is synced with the server
		Assert.True(host.Run(120, () => Requests(host, "sync/push") >= pushes + 2), "no sync/push after level up");
		SaveManager.instance.SaveGame();
		Assert.Contains("\"levels\":3", PlayerPrefs.GetString("User").Replace(" ", ""));
	}
}
