/*
 * Shows one material a barter wants and lets the player buy the shortfall with gems. Init stores
 * the sid and count, takes the unit price from the material data, and calls CheckButtonState,
 * which sets buyAllPrice. BuyItem then checks the gem balance and asks for confirmation on large
 * sums, and ConfirmedBuy charges the gems and adds the material.
 */
using UnityEngine;
using System.Linq;

public class BarterWantItem : MonoBehaviour
{
	public UILabel titleLabel;
	public UI2DSprite itemSprite;
	public UILabel countLabel;
	public GameObject button;
	public UILabel buttonLabel;
	public TweenScale btnSubstrate;
	public TweenScale searchButtonSubstrate;
	private int buyAllPrice = 0;
	private int buyOnePrice = 0;
	private int sid;
	private int count;

	public void Init (int sid, int count)
	{
		this.sid = sid;
		this.count = count;
		GameDataModel.MaterialsData material = GameData.GetModel<GameDataModel.MaterialsDataModel>().GetMaterial(sid);
		titleLabel.text = Lang.GetTitle(sid);
		// The unit price is the key of the first Price entry; First throws if Price is empty.
		buyOnePrice = material.Price.First().Key;
		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		SpriteManager.MakeSpritePerfect(itemSprite, 120, 120);
		itemSprite.GetComponent<ClickTipOnCollider>().Initialization(transform.parent.parent.parent.gameObject, sid, true, true, null);
		CheckButtonState();
	}

	/// <summary>
	/// The buy button appears only when stock is short, and its price covers the missing part
	/// alone. Example: count 5, 3 in stock, price 3 shows 6.
	/// </summary>
	private void CheckButtonState()
	{
		countLabel.text = 'x' + count.ToString();
		if (count > Stock.instance.GetMaterialCount(sid))
		{
			NGUITools.SetActive(button, true);
			buyAllPrice = (count - Stock.instance.GetMaterialCount(sid)) * buyOnePrice;
			buttonLabel.text = (buyAllPrice).ToString();
		}
		else
		{
			NGUITools.SetActive(button, false);
		}
	}
	
	public void BuyItem()
	{
		SoundManager.Instance.PlaySingle("Click");
		// With too few gems the gem purchase window opens instead. Above 1000 gems the purchase
		// waits for the confirm window to call ConfirmedBuy.
		if (Stock.instance.GetMaterialCount(ResourceType.Gems) < buyAllPrice)
		{
			WindowManager.instance.helper.OpenPurchaseWindow(ResourceType.Gems);
			return;
		}
		if (buyAllPrice > 1000)
		{
			WindowManager.instance.helper.OpenConfirmWindow(ResourceType.Gems, buyAllPrice, this.ConfirmedBuy);
		}
		else
		{
			this.ConfirmedBuy();
		}
	}

	public void ConfirmedBuy()
	{
		// The statistic count and the added amount are both the shortfall against current stock;
		// the second is read after the gems are charged.
		StatData stat = new StatData()
		{
			StatType = StatisticType.objects, 
			Controller = "stock", 
			Action = "buy", 
			CountStat = count - Stock.instance.GetMaterialCount(sid), 
			Sid = sid.ToString()
		};
		PurchaseTip.InitHint(button.transform, (-buyAllPrice));
		Stock.instance.Take(ResourceType.Gems, buyAllPrice, stat);
		Stock.instance.Add(sid, (count - Stock.instance.GetMaterialCount(sid)));
	}

	public void onSearch()
	{
		Others.FindManager.Find(sid); 
	}

}
