using System.Collections.Generic;
using System.Linq;
using Host;
using IAPSystem.IapTypes;
using NativeBilling;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bank: packs of coins and gems sold for real money, from the booted island; and a promo
/// paid through the same store.</summary>
public class BankTests
{
	[Fact]
	public void CoinPack_FromTheHudsCoinsButton_IsSavedAsTheOrderWhileTheStoreAsks_UnpaidGrantsNothing()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		PressHud(OpenWindowFromPanel.OpenBankCoins);
		host.Run(5, null);
		BankItem[] packs = OpenWindow<BankWindow>(WindowUtility.bankWindow).GetComponentsInChildren<BankItem>();
		// the coins tab: the bank table's coin packs in their order; the store gave no prices, so the default text
		Assert.Equal(new[] { "278", "279" }, packs.Select(p => p.GetSid()));
		Assert.Equal(("1000", "1.99$"), (Field<UILabel>(packs[0], "countLabel").text, Field<UILabel>(packs[0], "priceLabel").text));

		Dictionary<int, int> before = StockNow();
		int from = host.Server.Received.Count;
		packs[0].BuyIapWithReward();

		// the game was saved with the order just before the store was asked: a coin pack, its sid, its product
		JObject order = (JObject)JObject.Parse(PlayerPrefs.GetString("User"))["CurrentOrderData"];
		Assert.Equal(("Coins", "278", IapCoinsTypes.Coins2.IapName, 0),
			((string)order["type"], (string)order["pos"], (string)order["marketId"], (int)order["bonus"]));
		// the store answered unpaid: the order is dropped, nothing goes to the server's order check, nothing is
		// granted; the bank, an offer window, closed for the payment
		host.Run(30, null);
		Assert.Null(IAPNative.Instance.CurrentOrderData);
		lock (host.Server.Received)
			Assert.DoesNotContain(host.Server.Received.Skip(from), r => r.ContainsKey("ctr") && r["ctr"] == "orders");
		Assert.Equal(before, StockNow());
		Assert.False(WindowManager.instance.IsWindowOpen(WindowUtility.bankWindow));
	}

	[Fact]
	public void CoinPack_PaidByTheTest_IsCheckedByTheServerWithTheStoresToken_RewardedWithItsCoins_ThenConsumed()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		PressHud(OpenWindowFromPanel.OpenBankCoins);
		host.Run(5, null);
		BankItem pack = OpenWindow<BankWindow>(WindowUtility.bankWindow).GetComponentsInChildren<BankItem>()[0];
		int coins = Count(Stock.COINS), from = host.Server.Received.Count;
		BillingService.MarkPaid(IapCoinsTypes.Coins2.IapName);
		pack.BuyIapWithReward();

		Assert.True(PurchaseTests.Until(host, () => PurchaseTests.Requests(host, "orders", from).Any(r => r["act"] == "localserverconsume")),
			"the paid order was not checked, rewarded and consumed");
		List<Dictionary<string, string>> orders = PurchaseTests.Requests(host, "orders", from);
		Assert.Equal(new[] { "checkorder", "getorders", "localserverconsume" }, orders.Select(r => r["act"]));
		JObject purchase = (JObject)JObject.Parse(WebRequestPost.DecodeBaseString(orders[0]["data"]))["PurchaseData"];
		Assert.Equal((IapCoinsTypes.Coins2.IapName, "token." + purchase["OrderId"]), ((string)purchase["ProductId"], (string)purchase["PurchaseToken"]));
		// pack 278's 1000 coins, once
		Assert.Equal(coins + 1000, Count(Stock.COINS));
	}

	/// <summary>A promo goes through the same store and order check; its reward and the offer's end are its own.</summary>
	[Fact]
	public void Promo_PaidByTheTest_IsRewardedWithItsItemsAndBonus_TheOfferIsBought()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		Stock.instance.Add(Stock.EXP, 200);
		host.Run(60, null);
		WindowManager.instance.ClearQueue();
		TopPanelBridge.UIPanel.GetSalesPresenter().SaleScrollItems.Single().OnClick();
		host.Run(5, null);
		PromoWindow promo = OpenWindow<PromoWindow>(WindowUtility.promoWindow);
		Dictionary<int, int> expected = StockNow();
		int from = host.Server.Received.Count;
		BillingService.MarkPaid(IapActionsTypes.Actions5.IapName);
		promo.BuyAction();

		Assert.True(PurchaseTests.Until(host, () => PurchaseTests.Requests(host, "orders", from).Any(r => r["act"] == "localserverconsume")),
			"the paid order was not checked, rewarded and consumed");
		// offer 5's items (30 gems, 50 energy) and its bonus (300 coins); the offer is bought and leaves the panel
		expected[Stock.COINS] += 300;
		expected[Stock.GEMS] += 30;
		expected[Stock.FANTASY] += 50;
		Assert.Equal(expected, StockNow());
		Assert.True(SalesManager.Instance._actionsArchive["5"].buyed);
		Assert.Empty(SalesManager.Instance._offers);
	}
}
