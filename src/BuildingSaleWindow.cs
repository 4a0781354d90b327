using System.Collections;
using TimeExtensions;
using UnityEngine;

/// <summary>
/// The offer of an action the scene lists in SalesManager.sidsForBuildingActions (an action selling
/// buildings): WindowManagerHelper.OpenActionWindow queues it with the action's id under "promoId", in place of
/// the promo window. It shows the action's items and extras, the time the offer has left and its store price,
/// and buys the action for real money as the promo window does; it closes when the offer runs out.
/// </summary>
[IAP]
public class BuildingSaleWindow : Window
{
	[SerializeField] private GameObject itemsPrefab;
	[SerializeField] private UIButton buyButton;
	[SerializeField] private UILabel leftTimeLabel;
	[SerializeField] private UILabel buyButtonLabel;

	private PromoWindowIAP _iap;
	private int _leftTime;

	private void Initialization(string saleId)
	{
		GameDataModel.ActionData offerData = SalesManager.Instance.GetPromo(saleId);
		_iap = new PromoWindowIAP();
		_iap.UpdateData(offerData.socialPlatformPrice["Android"].ToString(), saleId);
		buyButtonLabel.text = IAPNative.Instance.GetProductLocalizedPriceString(_iap.GetIapType().IapName);

		// The offer runs for its duration in hours from the start its archive entry keeps.
		_leftTime = SalesManager.Instance._actionsArchive[saleId].startTime + ((int) offerData.duration).HoursToSeconds() -
		            UnixTime.instance.GetNowTime();
		leftTimeLabel.text = TimeConverter.timeToDaysWithHours(_leftTime);
		buyButton.isEnabled = _leftTime > 0;

		foreach (var pair in offerData.items)
		{
			AddItem(pair.Key, pair.Value, false);
		}
		if (offerData.extra != null)
		{
			foreach (var pair in offerData.extra)
			{
				AddItem(pair.Key, pair.Value, true);
			}
		}
		grid.GetComponent<UIGrid>().Reposition();

		Timer.OnTick += Tick;
	}

	private void AddItem(int sid, int count, bool isBonus)
	{
		var child = NGUITools.AddChild(grid, itemsPrefab);
		objectsToClear.Add(child);
		child.GetComponent<UIPromoItem>().Initialize(sid, count, isBonus);
	}

	private void Tick()
	{
		if (_leftTime > 0)
		{
			_leftTime--;
			leftTimeLabel.text = TimeConverter.timeToDaysWithHours(_leftTime);
		}
		else
		{
			CloseWindow();
		}
	}

	/// <summary>
	/// The buy button.
	/// </summary>
	public void BuyAction()
	{
		_iap.BuyIapWithReward();
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		Initialization(contentParams["promoId"] as string);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		Timer.OnTick -= Tick;
		if (transform.localScale.x < 1)
			transform.localScale = Vector3.one;
		ClearObjects();
	}
}
