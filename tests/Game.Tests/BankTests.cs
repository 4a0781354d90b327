using System.Collections.Generic;
using System.Linq;
using Host;
using IAPSystem.IapTypes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bank (jobs 16-17): packs of coins and gems sold for real money, from the booted island.</summary>
public class BankTests
{
	[Fact]
	public void CoinPack_FromTheHudsCoinsButton_IsSavedAsTheOrderWhileTheStoreAsks_UnpaidGrantsNothing()
	{
		GameHost host = IslandBoot.Settle(IslandBoot.Boot());
		UnityEngine.Object.FindObjectOfType<ButtonManager>().OpenWindow(OpenWindowFromPanel.OpenBankCoins);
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
}
