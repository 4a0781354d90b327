/*
 * Shows one slot of the stock grid, either empty with sid -1 or filled from a StockWindowItemData.
 * A filled slot shows a single Place, Sell or Use button according to OnClick. The button handlers
 * run the command objects created in Start, so Start must have run before any of them is clicked.
 * After a sell or use, UpdateStockItemCommand refreshes this slot or the whole page.
 */
using UnityEngine;

public class StockWindowItem : MonoBehaviour
{
	[SerializeField]
	private GameObject emptyState;

	[SerializeField]
	private GameObject unemptyState;

	[SerializeField]
	private UILabel name;

	[SerializeField]
	private UILabel count;

	[SerializeField]
	private UI2DSprite ico;

	[SerializeField]
	private UILabel price;

	[SerializeField]
	private GameObject placeBtn;

	[SerializeField]
	private GameObject sellBtn;

	[SerializeField]
	private GameObject useBtn;

	[SerializeField]
	private UILabel placeLabel;

	[SerializeField]
	private UILabel sellLabel;

	[SerializeField]
	private UILabel useLabel;

	[SerializeField]
	private GameObject highlight;

	[SerializeField]
	[ReadOnlyInInspector]
	private int sid;

	private StockWindowItemData _itemData;

	private PlaceStockItemCommand _placeItemCommand;
	private SellStockItemCommand _sellItemCommand;
	private UseStockItemCommand _useItemCommand;
	private UpdateStockItemCommand _updateItemCommand;

	public int ItemSid
	{
		get { return sid; }
	}

	private void Start()
	{
		_placeItemCommand = new PlaceStockItemCommand();
		_sellItemCommand = new SellStockItemCommand();
		_useItemCommand = new UseStockItemCommand();
		_updateItemCommand = new UpdateStockItemCommand();
	}

	public void Initialize(StockWindowItemData itemData)
	{
		var isEmpty = itemData == null;
		// A null itemData returns early and leaves _itemData as it was; only sid becomes -1.
		sid = isEmpty ? -1 : itemData.Id;

		ChangeState(!isEmpty);
		ChangeHighlightStatus(false);

		if (isEmpty)
		{
			CustomLogger.DebugLogger.Log("StockWindowItem! itemData is null, DON`T WORRY", CustomLogger.LogColor.Magenta);
			return;
		}

		_itemData = itemData;
		// All buttons are hidden first so that a reused slot never shows a button left over from
		// its previous item.
		DisableAllBtns();

		name.text = Lang.localeDictionary[itemData.Name];
		count.text = "x" + itemData.Count;

		var dencryptedPrice = XOREncryptor.DencryptValue(itemData.Price, itemData.XORKey);
		// Non-material items carry -1 and free items carry 0, and the price label is hidden for
		// both.
		if(dencryptedPrice > 0)
		{
			price.text = dencryptedPrice.ToString();
			NGUITools.SetActive(price.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(price.gameObject, false);
		}

		ActivateBtn(itemData.OnClick);

		if(itemData.Sprite == null)
		{
			CustomLogger.DebugLogger.Log("StockWindowItem! Sprite is null, sid: " + itemData.Id);
		}

		ico.sprite2D = itemData.Sprite;
	}

	public void SetDefaultState()
	{
		ChangeHighlightStatus(false);
		ChangeState(false);
		sid = -1;
	}

	public void Highlight()
	{
		ChangeHighlightStatus(true);
	}

	private void ChangeHighlightStatus(bool isActive)
	{
		NGUITools.SetActive(highlight, isActive);
	}

	private void ChangeState(bool isActive)
	{
		NGUITools.SetActive(unemptyState, isActive);
		NGUITools.SetActive(emptyState, !isActive);
	}

	private void DisableAllBtns()
	{
		NGUITools.SetActive(placeBtn, false);
		NGUITools.SetActive(sellBtn, false);
		NGUITools.SetActive(useBtn, false);
	}

	private void ActivateBtn(StockWindowItemOnClickAction onClickAction)
	{
		switch(onClickAction)
		{
			case StockWindowItemOnClickAction.Place:
				NGUITools.SetActive(placeBtn, true);
				placeLabel.text = Lang.localeDictionary["flash:1382952380210"];
				break;
			case StockWindowItemOnClickAction.Sell:
				NGUITools.SetActive(sellBtn, true);
				sellLabel.text = Lang.localeDictionary["flash:1497427948146"];
				break;
			case StockWindowItemOnClickAction.Use:
				NGUITools.SetActive(useBtn, true);
				useLabel.text = Lang.localeDictionary["flash:1512401582110"];
				break;
		}
	}

	public void Place()
	{
		_placeItemCommand.Execute(_itemData.Id);
	}

	public void Sell()
	{
		// The slot is updated only after the sell window closes, through the close callback.
		_sellItemCommand.Execute(_itemData.Id, () =>
		{
			_updateItemCommand.Execute(this);
		});
	}

	public void Use()
	{
		_useItemCommand.Execute(_itemData.Id);

		// Use changes stock at once, so the slot is updated immediately afterwards.
		_updateItemCommand.Execute(this);
	}
}
