/*
 * Drives two kinds of timed sale badges. SaleBankItem shows a gem icon with a countdown to an
 * absolute end time and pulses its tween. It opens the purchase window on click and asks the sales
 * presenter to remove it once that time passes. SaleScrollItem is the entry made for each offer in
 * PromoWindow's strip: Initialize sets its id and type, and Start looks up that type's duration
 * and icon and starts a per-second countdown. Its OnClick opens the matching window or switches an
 * open PromoWindow to this offer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TimeExtensions;
using UnityEngine;

/// <summary>
/// Sale Bank item.
/// </summary>
public class SaleBankItem : MonoBehaviour, ISortable
{
	[SerializeField] private UISprite back;
	[SerializeField] private UISprite itemSprite;
	[SerializeField] private UI2DSprite itemSprite2D;
	[SerializeField] private UILabel timeLabel;
	[SerializeField] private TweenScale tween;

	[HideInInspector] public int numberInScroll;

	/// <summary>
	/// Absolute Unix time at which the badge expires; SetNewBankTime can move it while Tick runs,
	/// since the loop rereads it on every pass.
	/// </summary>
	private int endTime;

	[HideInInspector]
	public int SortOrder { get; set; }

	private void Start()
	{
		itemSprite2D.sprite2D = SpriteManager.instance.GetShopSpriteByName("Gem5");
		back.spriteName = "SaleGlow";
		StartCoroutine(Tick());
		Pulse();
	}

	public void SetNewBankTime(int newTime)
	{
		endTime = newTime;
	}

	private IEnumerator Tick()
	{
		// If endTime was never set it is 0, so the loop ends at once and the badge is deleted.
		while (endTime > UnixTime.instance.GetNowTime())
		{
			timeLabel.text = TimeConverter.timeToString(endTime - UnixTime.instance.GetNowTime());
			yield return new WaitForSeconds(1);
		}

		TopPanelBridge.UIPanel.GetSalesPresenter().DeleteSaleBankItem(this);
	}

	private void OnPress(bool isDown)
	{
		// While the interface is hidden the press is ignored; otherwise camera toggling follows
		// the press state.
		if (InterfaceManager.instance.isHide)
			return;

		AppManager.instance.EnableDisableCamera(isDown, false, false);
	}

	private void Pulse()
	{
		if (tween)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void RepeatPulse()
	{
		// The int overload of Random.Range excludes the maximum, so the next pulse comes 5 to 9
		// seconds later.
		var wait = UnityEngine.Random.Range(5, 10);
		Invoke("Pulse", wait);
	}

	public void OnClick()
	{
		SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
	}
}

/// <summary>
/// Sale scroll item.
/// </summary>
public class SaleScrollItem : MonoBehaviour, ISortable
{
	[SerializeField] private UISprite mainBack;
	[SerializeField] private UI2DSprite itemSprite;
	[SerializeField] private UILabel label;

	/// <summary>
	/// Position in PromoWindow's strip, counted from 1.
	/// </summary>
	public int numberInScroll;
	public string sid;
	public string actType;
	/// <summary>
	/// Seconds left. Start sets this only when _offers holds "&lt;sid&gt;_&lt;actType&gt;";
	/// otherwise it stays 0 and Tick removes the item at once.
	/// </summary>
	public int leftTime;

	private int materialSid;

	private ActionType _actionType;
	private bool needShowTime;
	private bool timeToString;

	public int SortOrder { get; set; }

	public void Initialize(string sid, string type)
	{
		actType = type;
		this.sid = sid;
	}

	private void Start()
	{
		label.text = Lang.localeDictionary["flash:1382952379793"];
		label.alignment = NGUIText.Alignment.Center;

		int duration = 0;

		// The types "sales" and "bigsale" read their own tables; any other type is treated as a
		// promo, whose first item key picks the icon below.
		if (actType == "sales")
		{
			var sale = SalesManager.Instance.GetSale(sid);
			duration = sale.duration;
			_actionType = sale.type;
		}
		else if (actType == "bigsale")
		{
			duration = SalesManager.Instance.GetBigsale(sid).duration;
			_actionType = ActionType.Bigsale;
		}
		else
		{
			var sale = SalesManager.Instance.GetPromo(sid);
			duration = (int)sale.duration;
			_actionType = sale.type;

			if (sale.items != null)
			{
				materialSid = sale.items.Keys.FirstOrDefault();
			}
		}

		if (SalesManager.Instance._offers.ContainsKey(sid + "_" + actType))
		{
			leftTime = SalesManager.Instance._offers[sid + "_" + actType].startTime + duration.HoursToSeconds() - UnixTime.instance.GetNowTime();
		}

		switch (_actionType.ToString())
		{
			case "Promo":
			case "Unique":
			case "Premium":
				mainBack.spriteName = "SaleLabel";
				needShowTime = true;
				// The label is left-aligned when less than 24 hours remain and centred otherwise.
				label.alignment = leftTime.ToHours() >= 24 ? NGUIText.Alignment.Center : NGUIText.Alignment.Left;
				break;
			case "Sales":
				needShowTime = true;
				mainBack.spriteName = "SalesSaleBack";
				itemSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("SaleIco_00");
				break;
		}

		// Keys 2 to 5 use fixed sprites, and any other nonzero key uses its own sprite. A key of 0
		// keeps the icon set above; that covers promos without items and the sales and bigsale
		// types.
		switch (materialSid)
		{
			case 2:
				itemSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("Coin6");
				break;
			case 3:
				itemSprite.sprite2D = SpriteManager.instance.GetShopSpriteByName("Gem6");
				break;
			case 4:
				itemSprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("DU_fantasy_pot_20");
				break;
			case 5:
				itemSprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("JamJar"); 
				break;
			default:
				if (materialSid != 0)
					itemSprite.sprite2D = SpriteManager.instance.GetSprite(materialSid);
				break;
		}

		SpriteManager.MakeSpritePerfect(itemSprite, 74, 74);

		if (NeedTimer())
		{
			StartCoroutine(Tick());
		}
		else
		{
			label.text = Lang.localeDictionary["flash:1382952379793"];
		}
	}

	private bool NeedTimer()
	{
		// Only the sid "1" shows static text without a countdown.
		switch (sid)
		{
			case "1": return false;
			default: return true;
		}
	}

	/// <summary>
	/// Метод, вызываемый при нажатии на кнопку одного из sales-итемов. Инициализирует окно соответствующей акции.
	/// </summary>
	public void OnClick()
	{
		SoundManager.Instance.PlaySingle("Click");

		Hashtable additionalInfo = new Hashtable
		{
			{ "promoId", sid },
			{ "type", actType }
		};

		switch (_actionType.ToString())
		{
			case "Promo":
			case "Unique":

				// If any window is queued, an open PromoWindow is switched in place; nothing
				// happens while that window is absent or still animating. After the switch, every
				// strip item returns to normal scale and this one grows to 1.2. With no queued
				// window, a new promo window is queued instead.
				if (WindowManager.instance.WindowsQueue.Count > 0)
				{
					PromoWindow curWindow = WindowManager.instance.GetWindow(WindowUtility.promoWindow) as PromoWindow;
					if (!curWindow)
						return;
					if (!curWindow.canOpenScale)
					{
						return;
					}
					curWindow.UpdateWindow(sid);
					foreach (var item in curWindow.tempSales)
					{
						if (item != null)
							item.transform.localScale = Vector3.one;
					}

					iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
				}
				else
				{
					WindowManager.instance.AddWindowToQueue(WindowUtility.promoWindow, WindowPriority.Normal, additionalInfo);
				}

				break;

			case "Premium":
				WindowManager.instance.AddWindowToQueue(WindowUtility.premiumSaleWindow, WindowPriority.Normal, additionalInfo);
				break;

			case "Sales":
				// Sales windows receive the sale data and its archive entry instead of the id
				// table.
				additionalInfo = new Hashtable
				{
					{ "saleData", SalesManager.Instance.GetSale(sid) }, 
					{
						"saleSave", SalesManager.Instance._salesArchive[sid]
					}
				};

				WindowManager.instance.AddWindowToQueue(WindowUtility.salesWindow, WindowPriority.Normal, additionalInfo);
				break;

			case "Bigsale":
				WindowManager.instance.AddWindowToQueue(WindowUtility.bigsaleWindow, WindowPriority.Normal, new Hashtable { { "saleId", sid } });
				break;
		}
	}

	private IEnumerator Tick()
	{
		// Counts down locally, one second per pass; at zero the presenter removes this item.
		while (leftTime > 0)
		{
			if (needShowTime)
			{
				label.text = timeToString ? TimeConverter.timeToString(leftTime) : TimeConverter.timeToDays(leftTime);
			}

			leftTime--;

			yield return new WaitForSeconds(1);
		}

		TopPanelBridge.UIPanel.GetSalesPresenter().DeleteSaleScrollItem(this);
	}

	private void OnPress(bool isDown)
	{
		if (InterfaceManager.instance.isHide)
			return;

		AppManager.instance.EnableDisableCamera(isDown, false, false);
	}

	private void RefreshTime()
	{
		int duration = 0;

		if (actType == "sales")
		{
			var sale = SalesManager.Instance.GetSale(sid);
			duration = sale.duration;
		}
		else if (actType == "bigsale")
		{
			duration = SalesManager.Instance.GetBigsale(sid).duration;
		}
		else
		{
			var sale = SalesManager.Instance.GetPromo(sid);
			duration = (int) sale.duration;
		}

		// Recomputed after a server sync as start time plus duration minus now, with the same type
		// lookup as Start.
		leftTime = SalesManager.Instance._offers[sid + "_" + actType].startTime + duration.HoursToSeconds() - UnixTime.instance.GetNowTime();
	}

	private void OnEnable()
	{
		UnixTime.OnServerTimeSync += RefreshTime;
	}

	private void OnDisable()
	{
		UnixTime.OnServerTimeSync -= RefreshTime;
	}
}
