using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Host;
using IAPSystem;
using IAPSystem.IapTypes;
using NativeBilling;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The big sale: an offer of bundles sold for real money, from the sales panel of the booted
/// island through the device's billing to the server's order check and the reward.</summary>
public class PurchaseTests
{
	[Fact]
	public void BigSale_ShowsInTheSalesPanelAtItsLevel_OpensItsWindow_UnpaidBundleIsRefusedByTheStore_GrantsNothing()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		Assert.DoesNotContain("3_bigsale", SalesManager.Instance._offers.Keys);
		BigsaleItem[] bundles = OpenBigSaleFromThePanel(host);
		// sale 3's three bundles, each bought by its number in the sale
		Assert.Equal(new[] { "bigsale/3/items/0/items", "bigsale/3/items/1/items", "bigsale/3/items/2/items" }, bundles.Select(b => b.GetPath()));
		Assert.Equal(IapBigSalesTypes.BigSale10.IapName, bundles[1].GetIapType().IapName);

		Dictionary<int, int> before = StockNow();
		int from = host.Server.Received.Count;
		bundles[1].BuyIapWithReward();
		// the store is ready, so the manager waits for its answer; the store answers unpaid
		Assert.NotNull(IapEventListener.PurchaseFailed);
		host.Run(30, null);
		Assert.Null(IapEventListener.PurchaseFailed);
		Assert.Empty(Requests(host, "orders", from));
		Assert.Empty(Requests(host, "user", from).Where(r => r["act"] == "report"));
		Assert.Equal(before, StockNow());
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.bigsaleWindow));
	}

	[Fact]
	public void BigSaleBundle_PaidByTheTest_IsCheckedByTheServer_RewardedWithThatBundle_ThenConsumed()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		BigsaleItem[] bundles = OpenBigSaleFromThePanel(host);
		int gems = Count(Stock.GEMS), from = host.Server.Received.Count;
		BillingService.MarkPaid(bundles[1].GetIapType().IapName);
		bundles[1].BuyIapWithReward();

		Assert.True(Until(host, () => Requests(host, "orders", from).Any(r => r["act"] == "localserverconsume") && Count(Stock.GEMS) != gems),
			"the paid order was not checked, rewarded and consumed");
		List<Dictionary<string, string>> orders = Requests(host, "orders", from);
		Assert.Equal(new[] { "checkorder", "getorders", "localserverconsume" }, orders.Select(r => r["act"]));
		JObject purchase = (JObject)JObject.Parse(WebRequestPost.DecodeBaseString(orders[0]["data"]))["PurchaseData"];
		JObject payload = JObject.Parse((string)purchase["DeveloperPayload"]);
		Assert.Equal(("10_bigsale", "Bigsales", "3", "1"),
			((string)purchase["ProductId"], (string)payload["type"], (string)payload["pos"], (string)payload["subpos"]));
		// the second bundle's 300 gems, once; the consumed order is the one checked
		Assert.Equal(gems + 300, Count(Stock.GEMS));
		JObject consumed = JObject.Parse(WebRequestPost.DecodeBaseString(orders[2]["data"]));
		Assert.Equal((string)purchase["OrderId"], (string)consumed["ConsumeData"][0]["OrderId"]);
	}

	/// <summary>The player reaches level 6, closes the level-up windows and the calendar the level opens two seconds
	/// later, and taps the big sale on the sales panel.</summary>
	static BigsaleItem[] OpenBigSaleFromThePanel(GameHost host)
	{
		ReachLevelSix(host);
		WindowManager.instance.ClearQueue();
		SaleScrollItem offer = TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Single(i => i.actType == "bigsale");
		Assert.Equal("3", offer.sid);
		offer.OnClick();
		host.Run(5, null);
		return OpenWindow<BigsaleWindow>(WindowUtility.bigsaleWindow).GetComponentsInChildren<BigsaleItem>();
	}

	internal static List<Dictionary<string, string>> Requests(GameHost host, string ctr, int from)
	{
		lock (host.Server.Received)
			return host.Server.Received.Skip(from).Where(r => r.ContainsKey("ctr") && r["ctr"] == ctr).ToList();
	}

	/// <summary>Runs frames, giving the server's answers (on other threads) time to come, until the condition holds.</summary>
	internal static bool Until(GameHost host, Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			host.Run(1, null);
			Thread.Sleep(10);
		}
		return done();
	}
}
