/*
 * Passive view of the sell window that only writes values it is given into NGUI labels, the icon
 * sprite and button states. It keeps no quantities of its own, so whatever drives it decides the
 * taken count, the total price and which step buttons are allowed.
 */
using UnityEngine;

public class StockSellWindowView : MonoBehaviour
{
	[SerializeField] private UILabel itemNameLabel;
	[SerializeField] private UILabel itemCountOnStockLabel;
	[SerializeField] private UILabel takenCountLabel;
	[SerializeField] private UILabel totalPriceLabel;
	[SerializeField] private UI2DSprite itemIco;
	[SerializeField] private UIButton sellBtn;
	[SerializeField] private UIButton returnTenBtn;
	[SerializeField] private UIButton returnOneBtn;
	[SerializeField] private UIButton takeTenBtn;
	[SerializeField] private UIButton takeOneBtn;

	[SerializeField] private UILabel sellLabel;
	[SerializeField] private UILabel forAllLabel;

	private void Start()
	{
		SetLocales();
	}

	public void Initialize(Sprite ico, int itemCountOnStock, string itemName)
	{
		// A missing icon is only logged; the null sprite is still assigned.
		if(ico == null)
		{
			CustomLogger.DebugLogger.Log("SockWinodwView! ico is null");
		}

		itemIco.sprite2D = ico;
		itemCountOnStockLabel.text = "x" + itemCountOnStock;

		// itemName is a locale key and must exist in Lang.localeDictionary.
		itemNameLabel.text = Lang.localeDictionary[itemName];
	}

	private void SetLocales()
	{
		sellLabel.text = Lang.localeDictionary["flash:1497427948146"];
		forAllLabel.text = Lang.localeDictionary["flash:1507126876563"];
	}

	/// <summary>
	/// Each flag directly enables or disables its button, so the caller decides whether taking or
	/// returning one or ten more is allowed.
	/// </summary>
	public void CheckButtons(bool returnTen, bool returnOne, bool takeTen, bool takeOne)
	{
		returnTenBtn.isEnabled = returnTen;
		returnOneBtn.isEnabled = returnOne;
		takeTenBtn.isEnabled = takeTen;
		takeOneBtn.isEnabled = takeOne;
	}

	public void UpdateTotalPrice(int totalPrice)
	{
		totalPriceLabel.text = totalPrice.ToString();
	}

	public void UpdateTakenCount(int takenCount)
	{
		takenCountLabel.text = "x" + takenCount;
		// Selling is possible only once at least one item has been taken.
		sellBtn.isEnabled = takenCount > 0;
	}

	public void PlaySellAnim(int takeMoneyCount)
	{
		UIEffectGenerator.PlayEffectDropMaterials(sellBtn.gameObject, 2, takeMoneyCount);
	}
}
