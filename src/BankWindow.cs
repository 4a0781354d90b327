using System.Collections;
using System.Linq;
using GameDataModel;
using UnityEngine;

/// <summary>
/// The bank: the packs of coins or of gems sold for real money (BankItemDataModel, with a running bank sale's
/// extra from BankManager), a tab for each currency. A pack is bought through the store (BankItem).
/// </summary>
[IAP]
public class BankWindow : Window
{
	[SerializeField] private GameObject mainWindowObject;
	[SerializeField] private GameObject bankItemPrefab;
	[SerializeField] private UILabel titleLabel;

	/// <summary>
	/// The callers ask for "Coins" or "Gems" in "currency"; a call without it (a galaxy booster, bought with
	/// gems) opens the gems tab.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		if (contentParams != null && contentParams["currency"] as string == "Coins")
		{
			ShowCoins();
		}
		else
		{
			ShowGems();
		}
		iTween.ScaleFrom(mainWindowObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public void ShowCoins()
	{
		ShowTab("Coins", Stock.COINS);
	}

	/// <summary>
	/// Gem packs are the bank's "Reals" offers.
	/// </summary>
	public void ShowGems()
	{
		ShowTab("Reals", Stock.GEMS);
	}

	private void ShowTab(string type, int currencySid)
	{
		ClearObjects();
		titleLabel.text = Lang.GetTitle(currencySid);
		foreach (BankItemData offer in GameData.GetModel<BankItemDataModel>()._BankItemData.Where(o => o.Type == type).OrderBy(o => o.Order))
		{
			GameObject item = NGUITools.AddChild(grid, bankItemPrefab);
			objectsToClear.Add(item);
			item.GetComponent<BankItem>().Initialization(BankManager.instance.GetBankItemData(offer.Sid));
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		// Restores full scale if the window closes during the open tween.
		if (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}
		ClearObjects();
		base.CloseWindow(CascadeClose);
	}
}
