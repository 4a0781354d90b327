using System.Collections.Generic;
using GameDataModel;

/// <summary>
/// The bank's offers (BankItemDataModel) together with the bank sale that may be running: while
/// SalesManager reports a bank action, its items give their extra amount instead of the usual one.
/// Lazy singleton; Initialization runs once per loaded scene, before the sales are loaded.
/// </summary>
public class BankManager
{
	private static BankManager _instance;

	public static BankManager instance
	{
		get { return _instance ?? (_instance = new BankManager()); }
	}

	/// <summary>
	/// Items of the running bank sale by bank item sid; empty when there is none.
	/// </summary>
	private readonly Dictionary<int, ActionBankItem> _saleItems = new Dictionary<int, ActionBankItem>();

	public void Initialization()
	{
		// A new scene reloads the sales, which announce the bank action again.
		_saleItems.Clear();
		SalesManager.OnBankActionAdd -= OnBankActionAdd;
		SalesManager.OnBankActionAdd += OnBankActionAdd;
		SalesManager.OnBankActionRemove -= OnBankActionRemove;
		SalesManager.OnBankActionRemove += OnBankActionRemove;
	}

	/// <summary>
	/// The offer with this sid; during a sale of it, a copy carrying the sale's extra.
	/// </summary>
	public BankItemData GetBankItemData(int sid)
	{
		BankItemData data = GameData.GetModel<BankItemDataModel>().GetBankItem(sid);
		ActionBankItem saleItem;
		if (!_saleItems.TryGetValue(sid, out saleItem))
		{
			return data;
		}

		return new BankItemData
		{
			Sid = data.Sid,
			Description = data.Description,
			Extra = saleItem.Extra,
			Offertype = data.Offertype,
			Order = data.Order,
			Discount = data.Discount,
			Preview = data.Preview,
			Price = data.Price,
			SocialPrice = data.SocialPrice,
			Title = data.Title,
			Type = data.Type,
			View = data.View
		};
	}

	/// <summary>
	/// Whether the running sale covers an offer of this type ("Coins" or "Reals").
	/// </summary>
	public bool ContainsSale(string type)
	{
		if (_saleItems.Count == 0)
		{
			return false;
		}

		BankItemDataModel bankItems = GameData.GetModel<BankItemDataModel>();
		foreach (int sid in _saleItems.Keys)
		{
			if (bankItems.GetBankItem(sid).Type == type)
			{
				return true;
			}
		}
		return false;
	}

	private void OnBankActionAdd(List<ActionBankItem> items, int endTime)
	{
		_saleItems.Clear();
		foreach (ActionBankItem item in items)
		{
			_saleItems[item.Sid] = item;
		}
	}

	private void OnBankActionRemove()
	{
		_saleItems.Clear();
	}
}
