using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

/// <summary>Issues 16 and 24: what the shipped data holds for a new player (the island's units, the jam pack, the offers, the
/// quest chapter, the shop's decor and bakery, the locales), each reached from a fresh start.</summary>
public class ShippedDataTests
{
	static GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	// ---------------- the island's units ----------------

	[Fact]
	public void TheTributeAndTheWalkingGoldenPayTheirTreasureAndProduceAgain()
	{
		GameHost host = Boot();
		int coins = Count(Stock.COINS), stones = Count(501), at = UnixTime.instance.GetNowTime();
		// shipped ready: the tribute (unit 21) pays 20 coins, the walking golden (unit 22) two stones; the tribute
		// produces again, for 60 s from its tap
		Tap(host, UnitPool.Instance.GetUnit(21));
		Tap(host, UnitPool.Instance.GetUnit(22));
		Assert.Equal(coins + 20, Count(Stock.COINS));
		Assert.Equal(stones + 2, Count(501));
		Assert.InRange((int)SavedUnits()["21"]["crafted"], at + 60, UnixTime.instance.GetNowTime() + 60);
		Pass(host, 62);
		Assert.Equal(Unit.UnitState.NeedCollect, UnitPool.Instance.GetUnit(22).unitState);
	}

	[Fact]
	public void TheFoodPlantIsFedWheatSpedUpForAGemAndGivesItsEgg()
	{
		GameHost host = Boot();
		FoodPlant plant = (FoodPlant)UnitPool.Instance.GetUnit(23);
		int wheat = Count(211), eggs = Count(411), gems = Count(Stock.GEMS);
		// a tap gives the feed hand (wheat); pulled over the plant it feeds it
		Tap(host, plant);
		DragHand(host, plant);
		Assert.Equal(wheat - 1, Count(211));
		Assert.Equal(Unit.UnitState.Product, plant.unitState);
		// while it grows, a tap opens its speed-up window: a gem makes it ready at once
		Tap(host, plant);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.speedWindowExtended)), "no speed-up window");
		int at = UnixTime.instance.GetNowTime();
		WindowManager.instance.GetWindow<SpeedWindowExtendedController>(WindowUtility.speedWindowExtended).SpeedUp();
		Assert.Equal(gems - 1, Count(Stock.GEMS));
		Pass(host, 2);
		Assert.Equal(Unit.UnitState.NeedCollect, plant.unitState);
		// the save has the crop finished at the moment of the speed-up
		Assert.InRange((int)SavedUnits()["23"]["crafted"], at, UnixTime.instance.GetNowTime());
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.speedWindowExtended));
		// the harvest hand pulled over it takes the egg
		Tap(host, plant);
		DragHand(host, plant);
		Assert.Equal(eggs + 1, Count(411));
		Assert.Equal(2, (int)SavedUnits()["23"]["capacity"]);
	}

	[Fact]
	public void TheDreamsAnimalProducesAndPaysItsEggsAndTreasure()
	{
		GameHost host = Boot();
		Unit hen = UnitPool.Instance.GetUnit(24);
		int eggs = Count(411), coins = Count(Stock.COINS);
		// while it produces, a tap (once the camera has flown to it) opens its speed-up window
		Tap(host, hen);
		hen.GetComponent<CameraMoveToUnitComponent>().OpenWindowTweenEvent();
		Assert.True(host.Run(60, () => WindowManager.instance.IsWindowOpen(WindowUtility.speedWindowAnimal)), "no speed-up window");
		WindowManager.instance.ClearQueue();
		Pass(host, 62);
		Tap(host, hen);
		hen.GetComponent<CameraMoveToUnitComponent>().OpenWindowTweenEvent();
		Assert.Equal(eggs + 2, Count(411));
		Assert.Equal(coins + 5, Count(Stock.COINS));
	}

	[Fact]
	public void AtTheEndOfItsLifeTheDreamsAnimalTurnsIntoASpherePayingItsTreasureAndEggs()
	{
		// the island as a session three days ago saved it, the hen then new: its three days of life end now
		JObject world = JObject.Parse(IslandBoot.TutorialPlayedEntry("143"));
		world["143"]["units"]["143"]["24"]["crafted"] = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		GameHost host = IslandBoot.Settle(IslandBoot.Boot(saved: new Dictionary<string, string> { { "143", world.ToString(Newtonsoft.Json.Formatting.None) } }));
		Pass(host, 3);
		Assert.True(UnitPool.Instance.GetUnit(24) == null, "the hen is still there");
		GivingRewardSphere sphere = (GivingRewardSphere)UnitsManager.instance.FindBySid(273);
		int eggs = Count(411), coins = Count(Stock.COINS);
		// a tap: once the camera has flown to it, it pays
		Tap(host, sphere);
		Assert.True(host.Run(60, () => Count(411) == eggs + 2), "no eggs");
		Assert.Equal(coins + 5, Count(Stock.COINS));
		// and it disappears
		Assert.Contains(sphere.GetComponent<Animator>().parameters, p => p.name == "Disappear");
	}

	[Fact]
	public void ALanternFliesOverTheIslandAndIsCaughtForItsTreasure()
	{
		GameHost host = Boot();
		Pass(host, 12);
		Lantern lantern = (Lantern)UnitsManager.instance.FindBySid(1501);
		Assert.NotNull(lantern);
		int coins = Count(Stock.COINS), energy = Count(Stock.FANTASY);
		Tap(host, lantern);
		Assert.Equal(coins + 10, Count(Stock.COINS));
		Assert.Equal(energy - 1, Count(Stock.FANTASY));
	}

	// ---------------- the jam pack, the offers, the chapter ----------------

	[Fact]
	public void TheHudsJamButtonOpensTheJamPackWhichBuysJamForGems()
	{
		GameHost host = Boot();
		int gems = Count(Stock.GEMS), jam = Count(Stock.JAM_ENERGY);
		PressHud(OpenWindowFromPanel.OpenJamPurchase);
		host.Run(40, null);
		PurchaseItem pack = OpenWindow<PurchaseWindow>(WindowUtility.purchaseWindow).GetComponentsInChildren<PurchaseItem>().Single();
		Assert.Equal((Stock.JAM_ENERGY, 5, Stock.GEMS, 2), (pack.outSid, pack.outCount, pack.priceWhat, pack.priceCount));
		pack.BuyItem();
		Assert.Equal(gems - 2, Count(Stock.GEMS));
		Assert.Equal(jam + 5, Count(Stock.JAM_ENERGY));
	}

	[Fact]
	public void AtLevelSixThePremiumSaleTheSaleAndTheBankSaleOpenWithTheirItemsAndTheNextStartKeepsThem()
	{
		GameHost host = Boot();
		ReachLevelSix(host);
		WindowManager.instance.ClearQueue();
		SaleScrollItem[] offers = TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.ToArray();

		offers.Single(o => o.sid == "6" && o.actType == "actions").OnClick();
		host.Run(5, null);
		PremiumSaleWindow premium = OpenWindow<PremiumSaleWindow>(WindowUtility.premiumSaleWindow);
		// its extra: 500 coins
		Assert.Equal(new[] { "500" }, premium.grid.GetComponentsInChildren<PremiumAdditionalItem>().Select(i => i.count.text));
		premium.CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());

		// the stock sale shows its wheat and eggs; ten wheat are bought for two gems, three times (its limit)
		offers.Single(o => o.sid == "1" && o.actType == "sales").OnClick();
		host.Run(5, null);
		UISaleItem[] items = OpenWindow<SalesWindow>(WindowUtility.salesWindow).GetComponentsInChildren<UISaleItem>().Where(i => i.gameObject.activeInHierarchy && i.sid != 0).ToArray();
		Assert.Equal(new[] { 211, 411 }, items.Select(i => i.sid).OrderBy(sid => sid));
		int gems = Count(Stock.GEMS), wheat = Count(211);
		UIButton buy = Field<UIButton>(items.Single(i => i.sid == 211), "_buyButton");
		for (int i = 0; i < 3; i++)
			buy.SendMessage("OnClick");
		Assert.Equal((gems - 6, wheat + 30), (Count(Stock.GEMS), Count(211)));
		// the wheat ends a quest, whose reward window takes the sale's place; the sale opened again refuses a fourth pack
		Assert.True(host.Run(60, () => WindowManager.instance.IsWindowOpen(WindowUtility.questRewardWindow)), "no reward window");
		WindowManager.instance.GetWindow(WindowUtility.questRewardWindow).CloseWindow();
		host.Run(30, () => WindowManager.instance.IsQueueEmpty());
		offers.Single(o => o.sid == "1" && o.actType == "sales").OnClick();
		host.Run(5, null);
		OpenWindow<SalesWindow>(WindowUtility.salesWindow);
		buy.SendMessage("OnClick");
		Assert.Equal((gems - 6, wheat + 30), (Count(Stock.GEMS), Count(211)));

		// the eggs are bought to their limit, two
		UISaleItem eggs = items.Single(i => i.sid == 411);
		Field<UIButton>(eggs, "_buyButton").SendMessage("OnClick");
		Field<UIButton>(eggs, "_buyButton").SendMessage("OnClick");
		Assert.Equal(gems - 6 - 6, Count(Stock.GEMS));

		// the bank sale gives five gems more with the 15 gems pack
		Assert.Equal(new[] { "7" }, SalesManager.Instance._bankActions);
		Assert.Equal(5, BankManager.instance.GetBankItemData(284).Extra);

		// the next start keeps the promo, premium, big and stock sales on the panel; the stock sale's wheat and eggs stay
		// sold out
		string[] panel = offers.Select(o => o.sid + "_" + o.actType).OrderBy(o => o).ToArray();
		Assert.Equal(new[] { "1_sales", "3_bigsale", "5_actions", "6_actions" }, panel);
		EngineLoop.Quit();
		host = IslandBoot.Boot(host.PrefsPath);
		Assert.True(host.Run(300, () => TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Count() == panel.Length), "the offers did not come back");
		Assert.Equal(panel, TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Select(o => o.sid + "_" + o.actType).OrderBy(o => o));
		Assert.Equal(new[] { "7" }, SalesManager.Instance._bankActions);
		WindowManager.instance.ClearQueue();
		TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Single(o => o.sid == "1" && o.actType == "sales").OnClick();
		host.Run(5, null);
		items = OpenWindow<SalesWindow>(WindowUtility.salesWindow).GetComponentsInChildren<UISaleItem>().Where(i => i.gameObject.activeInHierarchy && i.sid != 0).ToArray();
		Assert.Equal(new[] { (211, true), (411, true) }, items.OrderBy(i => i.sid).Select(i => (i.sid, Field<UILabel>(i, "_soldLabel").transform.parent.gameObject.activeSelf)));
	}

	[Fact]
	public void TheFirstChapterBeginsAfterTheFirstQuestsAndPaysWhenItEnds()
	{
		GameHost host = Boot();
		Stock.instance.Add(211, 2);
		Assert.True(host.Run(60, () => QuestManager.instance.IsOpenQuest(2)), "quest 2 did not open");
		Stock.instance.Add(602, 1);
		// quest 2 done, the chapter's first quest begins it
		ChapterWindow(host).BeginChapter();
		Assert.True(QuestManager.instance.IsOpenQuest(4));
		Assert.Equal(1, QuestManager.instance.GetChapterDataToSave());
		int gems = Count(Stock.GEMS), coins = Count(Stock.COINS);

		// its quest wants an egg (20 coins); the chapter's end pays its last quest's 50 coins and the chapter's two gems
		Stock.instance.Add(411, 1);
		ChapterWindow(host).GetReward();
		Assert.Equal(gems + 2, Count(Stock.GEMS));
		Assert.Equal(coins + 20 + 50, Count(Stock.COINS));
	}

	/// <summary>The chapter window, once the quests' reward windows before it are closed.</summary>
	static QuestWindowChapter ChapterWindow(GameHost host)
	{
		Assert.True(host.Run(300, () =>
		{
			if (WindowManager.instance.IsWindowOpen(WindowUtility.questRewardWindow))
				WindowManager.instance.GetWindow(WindowUtility.questRewardWindow).CloseWindow();
			return WindowManager.instance.IsWindowOpen(WindowUtility.questWindowChapter);
		}), "no chapter window");
		return WindowManager.instance.GetWindow<QuestWindowChapter>(WindowUtility.questWindowChapter);
	}

	// ---------------- the shop ----------------

	[Fact]
	public void TheShopSellsADecorThatRotatesAndTheThirdBakery()
	{
		GameHost host = Boot();
		PressHud(OpenWindowFromPanel.OpenShop);
		host.Run(10, null);
		ShopWindowController shop = OpenWindow<ShopWindowController>(WindowUtility.shopWindow);
		ShopWindowTabController tabs = Field<ShopWindowTabController>(shop, "tabController");
		tabs.OpenTab(ShopWindowTabType.Buildings);
		host.Run(10, null);
		// two bakeries stand on the island: the shop sells the third, for 450 coins
		ShopWindowItem bakery = shop.GetComponentsInChildren<ShopWindowItem>().Single(i => i.Sid == 600);
		Assert.NotNull(bakery.GetComponentInChildren<ShopItemBuyState>());

		tabs.OpenTab(ShopWindowTabType.Decor);
		host.Run(10, null);
		shop.GetComponentsInChildren<ShopWindowItem>().Single(i => i.Sid == 1601).GetComponentInChildren<ShopItemBuyState>().Buy();
		host.Run(10, null);
		Replace placing = RaycastThrow.Instance.activeUnitForReplace.GetComponent<Replace>();
		Assert.Equal(1601, placing.unit.sid);
		Assert.True(ConfirmReplacePanel.Instance.rotate.gameObject.activeSelf);
		int coins = Count(Stock.COINS);
		ConfirmReplacePanel.Instance.rotate.MouseUp();
		Assert.Equal(1, placing.unit.rotation);
		// the player thinks better of it: nothing is paid
		ConfirmReplacePanel.Instance.cancel.MouseUp();
		host.Run(10, null);
		Assert.Equal(coins, Count(Stock.COINS));
		Assert.False(AppManager.instance.replaceMode);
	}

	// ---------------- the locales ----------------

	[Fact]
	public void FrenchChosenInTheLanguageWindowLoadsAndTheNextStartIsFrench()
	{
		GameHost host = Boot();
		ChooseLanguage(host, "fr");
		Assert.Equal("Pièces", Lang.GetTitle(Stock.COINS));

		host = IslandBoot.Boot(host.PrefsPath);
		Assert.Equal("fr", PrefsManager.GetObj(PrefsTypes.CurrentLanguage));
		Assert.Equal("Pièces", Lang.GetTitle(Stock.COINS));
	}

	/// <summary>The settings' language window: a tap on the language and the choice; the island loads again in it.</summary>
	static void ChooseLanguage(GameHost host, string code)
	{
		PressHud(OpenWindowFromPanel.OpenCloseSettingsWindow);
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.settingsWindow)), "no settings window");
		WindowManager.instance.GetWindow<SettingsWindow>(WindowUtility.settingsWindow).OpenLanguageWindow();
		Assert.True(host.Run(30, () => WindowManager.instance.IsWindowOpen(WindowUtility.chooseLangWindow)), "no language window");
		ChooseLangWindow languages = WindowManager.instance.GetWindow<ChooseLangWindow>(WindowUtility.chooseLangWindow);
		Island first = Island.CurrentIsland;
		languages.grid.GetComponentsInChildren<ChooseLangItem>().Single(i => i.langCode == code).SetLang();
		languages.ChooseLang();
		Assert.True(host.Run(600, () => Island.CurrentIsland != null && Island.CurrentIsland != first && UnitPool.Instance.IsAllUnitsLoaded), "the island was not loaded again");
	}

	/// <summary>The windows on the jobs' paths show the shipped texts, not their keys: the delete warning in
	/// English, then, after German is chosen in the settings, the HUD and the closed zone's window.</summary>
	[Fact]
	public void TheDeleteWarningSpeaksEnglishAndTheHudAndTheZoneWindowGermanOnceChosen()
	{
		GameHost host = Boot();
		// the orders board's delete button asks first; the player thinks better of it
		Trade board = Object.FindObjectOfType<Trade>();
		board.replace.PrepareForConstruction(false);
		ConfirmReplacePanel.Instance.delete.MouseUp();
		host.Run(5, null);
		WarningDeleteWindow warning = OpenWindow<WarningDeleteWindow>(WindowUtility.warningDeleteWindow);
		Assert.Equal("Attention", warning.titleLabel.text);
		Assert.Equal("Do you really want to remove Orders board?", warning.messageLabel.text);
		Assert.Equal("Remove", warning.deleteLabel.text);
		Assert.Equal("Cancel", warning.noLabel.text);
		warning.NotDeleteUnit();
		ConfirmReplacePanel.Instance.cancel.MouseUp();
		host.Run(10, null);

		ChooseLanguage(host, "de");
		IslandBoot.Settle(host);

		TopPanel hud = Object.FindObjectOfType<TopPanel>();
		Assert.Equal("Lager", Field<UILabel>(hud, "stockLabel").text);
		Assert.Equal("Laden", Field<UILabel>(hud, "shopLabel").text);
		NoKeys(hud);

		Island.CurrentIsland.BlockedUnitWasClicked(new Vector2(25, 5));
		host.Run(5, null);
		TerritoryBlockWindowController zone = OpenWindow<TerritoryBlockWindowController>(WindowUtility.territoryBlockWindow);
		TerritoryBlockWindowNeedMaterialsState needs = zone.GetComponentInChildren<TerritoryBlockWindowNeedMaterialsState>();
		Assert.Equal("Neues Land: East shore", Field<UILabel>(needs, "_title").text);
		Assert.Equal("Öffnen", Field<UILabel>(needs, "_openButtonLabel").text);
		NoKeys(zone);
	}

	/// <summary>Every flash: key the game's code reads has its text in each of the nine locales.</summary>
	[Fact]
	public void EachLocaleHoldsEveryFlashKeyTheCodeReads()
	{
		string root = GameHost.RepoRoot;
		string[] keys = new[] { "src" }
			.SelectMany(d => System.IO.Directory.GetFiles(System.IO.Path.Combine(root, d), "*.cs", System.IO.SearchOption.AllDirectories))
			.SelectMany(f => System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(f), "flash:[0-9]+").Select(m => m.Value))
			.Distinct().ToArray();
		Assert.NotEmpty(keys);
		foreach (string locale in new[] { "en", "de", "ru", "pl", "es", "fr", "it", "nl", "pt" })
		{
			Newtonsoft.Json.Linq.JObject texts = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(
				System.IO.Path.Combine(root, "Assets", "AssetBundles", locale)))[locale]["data"]["localeDictionary"];
			Assert.Empty(keys.Where(k => string.IsNullOrEmpty((string)texts[k])).Select(k => locale + " " + k));
		}
	}

	static void NoKeys(Component shown)
	{
		Assert.DoesNotContain(shown.GetComponentsInChildren<UILabel>(true), l => l.text != null && l.text.Contains("flash:"));
	}
}
