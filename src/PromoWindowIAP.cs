/*
 * Adapts one promo offer to the IAP system. It holds the offer's price string and id, maps the
 * price to a fixed store product type, and builds the "actions/<id>" paths the purchase flow
 * reads. UpdateData must run before any other call, since every method reads the fields it sets.
 */
using System;
using CustomLogger;
using IAPSystem;
using IAPSystem.IapTypes;

public class PromoWindowIAP : IIapItem, IIapBonus
{

	private string _price;
	private string _saleId;

	public PromoWindowIAP()
	{
	}

	public void UpdateData(string price, string saleId)
	{
		_price = price;
		_saleId = saleId;
	}

	public string GetPriceText()
	{
		return IapProductStoreExtension.GetSimpleCostPrice(this);
	}

	public IapType GetIapType()
	{
		var iapType = new IapType();
		// Only the price strings "1", "2", "3", "5", "10", "15" and "20" map to a product. "5"
		// yields Actions5; anything else, such as "4" or "5.0", throws
		// ArgumentOutOfRangeException.
		switch (_price)
		{
			case "1":
				iapType = IapActionsTypes.Actions1;
				break;
			case "2":
				iapType = IapActionsTypes.Actions2;
				break;
			case "3":
				iapType = IapActionsTypes.Actions3;
				break;
			case "5":
				iapType = IapActionsTypes.Actions5;
				break;
			case "10":
				iapType = IapActionsTypes.Actions10;
				break;
			case "15":
				iapType = IapActionsTypes.Actions15;
				break;
			case "20":
				iapType = IapActionsTypes.Actions20;
				break;
			default:
				throw new ArgumentOutOfRangeException(
					"Данная цена отсутствует. Эту ошибку надо исправить.");
		}
		return iapType;
	}

	public string GetPath()
	{
		// For id "a" this returns "actions/a/items"; GetSidPath returns "actions/a".
		var path = "actions/" + _saleId + "/items";
		return path;
	}


	public string GetSidPath()
	{
		var sidPath = "actions/" + _saleId;
		return sidPath;
	}

	public string GetSid()
	{
		return _saleId;
	}


	public bool IsBonusLvlNow()
	{
		var isBonus = SalesManager.Instance.HaveAdditionalBonus(_saleId);
		return isBonus;
	}

	public void BuyIapWithReward()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Passes itself as the item so the purchase can query its paths and bonus state.
		IAPNative.Instance.TryBuy(GetIapType().IapName, this);
	}

	public void CreateUnitTest()
	{
		// Logs the id, paths, product and bonus state; GetIapType throws here too for a price it
		// does not map.
		DebugLogger.Log(this, "Action ID: " + _saleId, LogColor.Cyan, LogPriority.Low);
		DebugLogger.Log(this, "SidPath: " + GetSidPath(), LogColor.Green, LogPriority.Low);
		DebugLogger.Log(this, "Path: " + GetPath(), LogColor.Yellow, LogPriority.Low);
		DebugLogger.Log(this, GetIapType().IapName + " - IapType of Action with price: " + _price, LogColor.Orange, LogPriority.Low);
		DebugLogger.Log(this, "Contains bonus? " + IsBonusLvlNow(), LogColor.Magenta, LogPriority.Low);
	}
}
