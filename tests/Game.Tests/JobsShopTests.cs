using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityAds;
using UnityEngine;
using Xunit;

/// <summary>The shop: consumables for gems or a video, in-app purchase, sales and offers, an animal
/// made with friends' energy, and rewarded videos; each run from the start.</summary>
public class JobsShopTests
{
	/// <summary>The start (IslandBoot), and the first frames until the start's touch blocker is gone.</summary>
	static GameHost Boot()
	{
		return IslandBoot.Settle(IslandBoot.Boot());
	}

	static List<Dictionary<string, string>> Requests(GameHost host, string ctr, int from = 0)
	{
		lock (host.Server.Received)
			return host.Server.Received.Skip(from).Where(r => r.ContainsKey("ctr") && r["ctr"] == ctr).ToList();
	}

	/// <summary>The player's save as SaveManager writes it.</summary>
	static JObject SavedUser()
	{
		SaveManager.instance.SaveGame();
		return JObject.Parse(PlayerPrefs.GetString("User"));
	}

	// ---------------- consumables for gems, or for a video ----------------

	[Fact]
	public void EnergyPackForGems_IsBoughtInThePurchaseWindow_TheVideoPackGivesNothingWhileNoAdIsReady()
	{
		GameHost host = Boot();
		int gems = Count(Stock.GEMS), energy = Count(Stock.FANTASY);

		// the HUD's energy button (or an energy shortage) opens the purchase window for energy
		WindowManager.instance.helper.OpenPurchaseWindow(Stock.FANTASY);
		host.Run(40, null);
		PurchaseItem[] packs = OpenWindow<PurchaseWindow>(WindowUtility.purchaseWindow).GetComponentsInChildren<PurchaseItem>();
		// the energy table's two packs: 25 energy for 5 gems, and 10 energy for watching a video (price type 359)
		Assert.Equal(2, packs.Length);
		PurchaseItem forGems = packs.Single(p => p.priceWhat == Stock.GEMS);
		PurchaseItem forVideo = packs.Single(p => p.priceWhat == 359);
		Assert.Equal((Stock.FANTASY, 25, 5), (forGems.outSid, forGems.outCount, forGems.priceCount));

		forGems.BuyItem();
		Assert.Equal(gems - 5, Count(Stock.GEMS));
		Assert.Equal(energy + 25, Count(Stock.FANTASY));

		// no video is ever ready here: the video button stays grey and a tap on it gives nothing and starts no cooldown
		Assert.Equal("GrayBttn52", Field<UISprite>(forVideo, "speedUpButtonSprite").spriteName);
		forVideo.SpeedUpButton();
		host.Run(40, null);
		Assert.Equal(energy + 25, Count(Stock.FANTASY));
		Assert.Equal(0, (int)PrefsManager.GetObj(PrefsTypes.TimeForNextGetEnergyBySpeedUp));

		JObject stock = (JObject)SavedUser()["stock"];
		Assert.Equal(gems - 5, (int)stock[Stock.GEMS.ToString()]);
		Assert.Equal(energy + 25, (int)stock[Stock.FANTASY.ToString()]);
	}

	[Fact]
	public void EnergyPackForGems_WithTooFewGems_TakesNothingAndTurnsToTheBank()
	{
		GameHost host = Boot();
		Stock.instance.Take(Stock.GEMS, Count(Stock.GEMS) - 4);
		WindowManager.instance.helper.OpenPurchaseWindow(Stock.FANTASY);
		// (a second with the window open: the video pack's row checks its cooldown once and stops ticking)
		host.Run(40, null);
		Dictionary<int, int> before = StockNow();

		OpenWindow<PurchaseWindow>(WindowUtility.purchaseWindow).GetComponentsInChildren<PurchaseItem>()
			.Single(p => p.priceWhat == Stock.GEMS).BuyItem();
		host.Run(5, null);

		Assert.Equal(before, StockNow());
		// it asks for the gems' purchase window instead, which is the bank: the queue is cleared for it, so the
		// purchase window closes, and the bank opens on its gems tab (the gem packs of the bank table)
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.purchaseWindow));
		BankWindow bank = OpenWindow<BankWindow>(WindowUtility.bankWindow);
		Assert.Equal(new[] { IAPSystem.IapTypes.IapGemsTypes.Gems3.IapName, IAPSystem.IapTypes.IapGemsTypes.Gems5.IapName },
			bank.GetComponentsInChildren<BankItem>().Select(p => p.GetIapType().IapName));
	}

	// ---------------- sales, offers and big sale ----------------

	[Fact]
	public void SaleOffer_UnlocksAtItsLevel_ShowsInTheSalesPanel_OpensItsWindow_UnpaidBuyGrantsNothing_IsSaved()
	{
		GameHost host = Boot();
		// offer 5 of the actions table opens at level 5
		Assert.Empty(SalesManager.Instance._offers);
		Stock.instance.Add(Stock.EXP, 200);
		Assert.Equal(5, UserManager.instance.userLevel);
		Assert.Equal(new[] { "5_actions" }, SalesManager.Instance._offers.Keys);
		// the level-up windows come a second later; the player closes them
		host.Run(60, null);
		WindowManager.instance.ClearQueue();

		SaleScrollItem offer = TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Single();
		Assert.Equal(("5", "actions"), (offer.sid, offer.actType));
		offer.OnClick();
		host.Run(5, null);
		PromoWindow promo = OpenWindow<PromoWindow>(WindowUtility.promoWindow);
		// its two items (30 gems, 50 energy) and its bonus (300 coins)
		Assert.Equal(3, promo.GetComponentsInChildren<UIPromoItem>().Length);

		// bought for real money through IAPNative: the store answers unpaid, so no order and no reward
		Dictionary<int, int> before = StockNow();
		int from = host.Server.Received.Count;
		promo.BuyAction();
		host.Run(30, null);
		Assert.Empty(Requests(host, "orders", from));
		Assert.Null(IAPNative.Instance.CurrentOrderData);
		Assert.Equal(before, StockNow());
		Assert.False(SalesManager.Instance._actionsArchive["5"].buyed);

		// the running offer is kept in the save, with its start, not bought
		JObject saved = (JObject)SavedUser()["actions"]["5"];
		Assert.Equal("actions", (string)saved["type"]);
		Assert.False((bool)saved["buyed"]);
		Assert.Equal(SalesManager.Instance._offers["5_actions"].startTime, (int)saved["startTime"]);
		promo.CloseWindow();
	}

	[Fact]
	public void SaleOffer_OpenedByTheGameItself_ShowsThatOfferInThePromoWindow()
	{
		GameHost host = Boot();
		Stock.instance.Add(Stock.EXP, 200);
		host.Run(60, null);
		WindowManager.instance.ClearQueue();
		// the offers the game opens on its own (WindowManagerHelper.OpenActionWindow) hand the window its id and type
		WindowManager.instance.helper.OpenActionWindow("5");
		host.Run(5, null);
		PromoWindow promo = OpenWindow<PromoWindow>(WindowUtility.promoWindow);
		Assert.Equal(3, promo.GetComponentsInChildren<UIPromoItem>().Length);
		promo.CloseWindow();
	}

	// ---------------- an animal made with friends' energy ----------------

	[Fact]
	public void CreateAnimal_WithTheKeepersAndTheStocksEnergy_PlacesIt_PaysOnPlacing_TheKeeperRests()
	{
		GameHost host = Boot();
		int energy = Count(Stock.FANTASY);
		CreationalSphere sphere = UnitPool.Instance.Units.Values.OfType<CreationalSphere>().Single();
		Tap(host, sphere);
		// a tap flies the camera to the sphere, and its window opens when the flight ends
		host.Run(30, null);
		CreateAnimalWindowController window = OpenWindow<CreateAnimalWindowController>(WindowUtility.createAnimalWindow);
		AnimalInfo info = Field<AnimalInfo>(Field<CreateAnimalWindowView>(window, "view"), "animalInfo");
		EnergyBar bar = Field<EnergyBar>(info, "energyBar");
		UILabel need = Field<UILabel>(bar, "needEnergyLabel");

		// the chicken (its price: 50 energy) is chosen before the dream hen; the only friend without Facebook is the keeper ("1")
		Assert.Equal(new[] { 400, 1308 }, window.GetComponentsInChildren<AnimalItem>().Select(a => a.Sid).Where(s => s > 0));
		FriendItem keeper = window.GetComponentsInChildren<FriendItem>().Single(f => f.FacebookId.Length > 0);
		Assert.Equal("1", keeper.FacebookId);
		Assert.Equal("0/50", need.text);
		keeper.TakeEnergy();
		Assert.Equal("5/50", need.text);
		// the rest from the stock: the plus button held until the bar is full (it hides then)
		EnergyButton plus = Field<EnergyButton>(bar, "plusEnergyButton");
		plus.OnPointerDown();
		Assert.True(host.Run(600, () => !plus.gameObject.activeInHierarchy), "the bar did not fill");
		Assert.Equal("50/50", need.text);
		Assert.Equal(45, bar.EnergyFromStock);

		info.ClickCreateBtn();
		host.Run(10, null);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.createAnimalWindow));
		// the keeper rests a day
		int restsUntil = JObject.Parse(PlayerPrefs.GetString("CreateAnimalFriend")).Value<int>("1");
		Assert.InRange(restsUntil - UnixTime.instance.GetNowTime(), 86400 - 3600, 86400 + 3600);
		// the chicken waits to be placed; the stock's part is paid when it is
		Replace placing = RaycastThrow.Instance.activeUnitForReplace.GetComponent<Replace>();
		Assert.Equal((400, Stock.FANTASY, 45), (placing.unit.sid, placing.priceWhat, placing.priceCount));
		Assert.Equal(energy, Count(Stock.FANTASY));
		placing.SetToPosition(new Vector2(12, 20));
		placing.CheckPlace();
		Assert.True(placing.canPlace);
		ConfirmReplacePanel.Instance.confirm.MouseUp();
		host.Run(10, null);
		Assert.Equal(energy - 45, Count(Stock.FANTASY));
		Assert.True(placing.unit.unitData.id > 0);
		SaveManager.instance.SaveGame();
		JObject placed = (JObject)JObject.Parse(PlayerPrefs.GetString("143"))["143"]["units"]["143"][placing.unit.unitData.id.ToString()];
		Assert.Equal(("400", 12, 20), ((string)placed["sid"], (int)placed["x"], (int)placed["z"]));
	}

	// ---------------- rewarded videos ----------------

	[Fact]
	public void Cinema_ListsItsRewards_TheVideoIsNeverReady_TheWindowStaysBeforeTheVideo_NothingIsGranted()
	{
		GameHost host = Boot();
		Dictionary<int, int> before = StockNow();
		Cinema cinema = UnitPool.Instance.Units.Values.OfType<Cinema>().Single();
		Tap(host, cinema);
		host.Run(5, null);
		WatchAddWindow window = OpenWindow<WatchAddWindow>(WindowUtility.watchAddWindow);
		// what the cinema's pools (video table, sid 880) can give
		Assert.Equal(new[] { 2, 3, 4, 211 }, window.GetComponentsInChildren<CinemaRewardItem>().Select(r => r.RewardVO.sid).OrderBy(s => s));

		Assert.False(AdvertisingManager.Instance.IsReady("rewardedVideo"));
		window.ClickOnWatchAddButton();
		host.Run(30, null);
		// nothing is shown: no chests to pick from, no video counted
		Assert.True(window.watchAddContainer.activeSelf);
		Assert.False(window.giveRewardContainer.activeSelf);
		Assert.Empty(window.curItems);
		Assert.Equal(0, AdvertisingManager.Instance.WatchAddCounter);
		Assert.Equal(0, (int)PrefsManager.GetObj(PrefsTypes.WatchAddCounter));

		window.CloseWindow();
		host.Run(5, null);
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.watchAddWindow));
		Assert.Equal(0, AdvertisingManager.Instance.GetBuildingsRewardedMaterials(cinema.sid).firstAttemptTime);
		Assert.Equal(before, StockNow());
	}
}
