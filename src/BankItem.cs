using System;
using System.Linq;
using GameDataModel;
using IAPSystem;
using IAPSystem.IapTypes;
using UnityEngine;

/// <summary>
/// One pack of the bank: the coins or gems it gives (and the extra while a bank sale covers its currency), its
/// picture and its store price. Its buy button pays for it with real money; the reward comes with the order
/// (BankRewardModel, by the pack's sid).
/// </summary>
public class BankItem : MonoBehaviour, IIapItem, IIapBonus
{
	[SerializeField] private UILabel countLabel;
	[SerializeField] private UILabel extraLabel;
	[SerializeField] private UILabel priceLabel;
	[SerializeField] private UI2DSprite itemSprite;

	private BankItemData _data;

	public void Initialization(BankItemData data)
	{
		_data = data;
		// A pack gives one currency, its first price entry.
		countLabel.text = data.Price.First().Value.ToString();
		bool bonus = IsBonusLvlNow();
		NGUITools.SetActive(extraLabel.gameObject, bonus);
		if (bonus)
		{
			extraLabel.text = "+" + data.Extra;
		}
		priceLabel.text = IAPNative.Instance.GetProductLocalizedPriceString(GetIapType().IapName);
		itemSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName(data.Preview);
	}

	/// <summary>
	/// The store product of the pack's Android price: coin packs are "Coins", gem packs "Reals". A price with no
	/// product throws ArgumentOutOfRangeException, like the other offers.
	/// </summary>
	public IapType GetIapType()
	{
		string price = _data.SocialPrice["Android"].ToString();
		if (_data.Type == "Coins")
		{
			switch (price)
			{
				case "2": return IapCoinsTypes.Coins2;
				case "6": return IapCoinsTypes.Coins6;
				case "9": return IapCoinsTypes.Coins9;
				case "20": return IapCoinsTypes.Coins20;
				case "49": return IapCoinsTypes.Coins49;
				case "101": return IapCoinsTypes.Coins101;
			}
		}
		else
		{
			switch (price)
			{
				case "3": return IapGemsTypes.Gems3;
				case "5": return IapGemsTypes.Gems5;
				case "10": return IapGemsTypes.Gems10;
				case "20": return IapGemsTypes.Gems20;
				case "50": return IapGemsTypes.Gems50;
				case "100": return IapGemsTypes.Gems100;
			}
		}
		throw new ArgumentOutOfRangeException("price", _data.Type + " " + price);
	}

	public string GetSid()
	{
		return _data.Sid.ToString();
	}

	/// <summary>
	/// While a bank sale covers this currency the order asks for the extra (BankManager gives the sale's extra).
	/// </summary>
	public bool IsBonusLvlNow()
	{
		return BankManager.instance.ContainsSale(_data.Type);
	}

	public void BuyIapWithReward()
	{
		SoundManager.Instance.PlaySingle("Click");
		IAPNative.Instance.TryBuy(GetIapType().IapName, this);
	}
}
