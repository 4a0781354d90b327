using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The windows written from their callers: the admin gift a popped server save carries and the
/// building sale offer; each run from the start.</summary>
public class WindowsTests
{
	[Fact]
	public void AdminGift_InThePoppedServerSave_IsAddedToStock_Saved_AndShownInItsWindow()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		string uid = UserManager.instance.userID;
		Assert.True(host.Run(300, () => Pushes(host, uid).Count > 0), "the start's save was not pushed");

		// an administrator leaves a gift in the player's save on the server: 7 wheat and 2 gems
		JObject save = Pushes(host, uid).Last();
		save["user"]["adminGift"] = new JArray(new JObject { ["211"] = 7 }, new JObject { ["3"] = 2 });
		host.Server.HandlePost("data=" + JsonConvert.SerializeObject(new Dictionary<string, string>
		{
			{ "ctr", "sync" }, { "act", "push" }, { "uID", uid }, { "fk", "" }, { "data", save.ToString(Formatting.None) }
		}));

		// the game pops its save from the server: the gift goes to the stock, is saved, and its window shows it
		int wheat = Count(211), gems = Count(Stock.GEMS);
		SocialNetworkingManager.instance.LoadUserSaveFromServerWebRequest();
		Assert.True(host.Run(300, () => WindowManager.instance.IsWindowOpen(WindowUtility.adminGiftWindow)), "the admin gift window did not open");
		Assert.Equal(wheat + 7, Count(211));
		Assert.Equal(gems + 2, Count(Stock.GEMS));
		Assert.Equal(wheat + 7, (int)JObject.Parse(PlayerPrefs.GetString("User"))["stock"]["211"]);
		AdminGiftWindow window = OpenWindow<AdminGiftWindow>(WindowUtility.adminGiftWindow);
		Assert.Equal(new[] { "x7", "x2" }, window.GetComponentsInChildren<GuestActionRewardItem>()
			.Select(card => Field<UILabel>(card, "rewardCountLabel").text));

		window.CloseWithSound();
		host.Run(2, null);
		Assert.Empty(window.GetComponentsInChildren<GuestActionRewardItem>(true));
		Assert.Equal(wheat + 7, Count(211));
	}

	[Fact]
	public void BuildingSaleOffer_OpensItsWindow_ShowsTheActionsItems_UnpaidBuyGrantsNothing()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		// the scene lists action 5 among the building sales; it unlocks at level 5
		SalesManager.Instance.sidsForBuildingActions.Add("5");
		Stock.instance.Add(Stock.EXP, 200);
		host.Run(60, null);
		WindowManager.instance.ClearQueue();

		WindowManager.instance.helper.OpenActionWindow("5");
		host.Run(5, null);
		BuildingSaleWindow window = OpenWindow<BuildingSaleWindow>(WindowUtility.buildingSaleWindow);
		// its two items (30 gems, 50 energy) and its bonus (300 coins), on sale for the action's time
		Assert.Equal(3, window.GetComponentsInChildren<UIPromoItem>().Length);
		Assert.True(Field<UIButton>(window, "buyButton").isEnabled);

		// bought for real money: the store answers unpaid, so nothing is granted
		Dictionary<int, int> before = StockNow();
		window.BuyAction();
		host.Run(30, null);
		Assert.Null(IAPNative.Instance.CurrentOrderData);
		Assert.Equal(before, StockNow());
		Assert.False(SalesManager.Instance._actionsArchive["5"].buyed);
		window.CloseWindow();
	}

	/// <summary>The saves a device pushed (sync/push data), in order.</summary>
	static List<JObject> Pushes(GameHost host, string uid)
	{
		lock (host.Server.Received)
			return host.Server.Received.Where(r => r.ContainsKey("ctr") && r["ctr"] == "sync" && r["act"] == "push" && r["uID"] == uid)
				.Select(r => JObject.Parse(r["data"])).ToList();
	}
}
