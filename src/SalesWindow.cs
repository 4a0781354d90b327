/*
 * Shows a sale offer as a pooled, paged horizontal scroll of sale items and lets the player buy
 * them with in-game currency. OpenWindow passes the sale data to Initialize, which builds the pool
 * once through InitScroll and afterwards only refills it. InitializePool fills the containers in
 * order from the first sale item. UpdatePool(direction) shifts the page index by 4 and moves one
 * container from one end to the other, so a few containers can show a longer list.
 * _indexFirstFriendItem is shared by scrolling, arrow visibility and refills, and BuyItem redraws
 * a bought item so its buy limit shows.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

public class SalesWindow : Window
{
	[SerializeField]
	private UIScrollView _gridScrollView;
	private SharpScroll _sharpScroll;

	public UINewPool _uiObjectsPool;
	[SerializeField]
	private UICenterOnChild _centerOnChild;

	/// <summary>
	/// Index of the first sale item on the current page; it changes in steps of 4 and
	/// InitializePool resets it to 0.
	/// </summary>
	private int _indexFirstFriendItem;

	[SerializeField]
	private UIScrollArrows _uiScrollArrows;

	private bool isAlreadyInit;

	private GameDataModel.SaleData _saleData;
	private SalesSaleItem _saleSave;

	[SerializeField]
	private UI2DSprite persSprite;

	/// <summary>
	/// Kept so CloseWindow can unload the same asset it loaded.
	/// </summary>
	private Sprite loadedSprite;

	[SerializeField]
	private UILabel titleLabel;

	void Start()
	{
		titleLabel.text = Lang.localeDictionary["flash:1505140301777"];
	}

	public void Initialize(GameDataModel.SaleData saleData, SalesSaleItem saleSave)
	{
		if (saleData == null)
		{
			return;
		}
		// The portrait is reloaded on every call, even when the data is the same as before.
		LoadSprite(saleData.image);
		// A reference equal to the data already shown skips the rebuild and keeps the current
		// scroll state.
		if (saleData == _saleData)
		{
			return;
		}
		_saleData = saleData;
		_saleSave = saleSave;
		if (!isAlreadyInit)
		{
			FirstInit();
		}
		else
		{
			UpdatePool();
		}
	}

	private void UpdatePool()
	{
		grid.GetComponent<UIGrid>().Reposition();
		InitializePool();
	}

	private void FirstInit()
	{
		InitScroll();
		isAlreadyInit = true;
	}

	/// <summary>
	/// Runs once: it creates the containers and hooks the scroll events, then draws the first page.
	/// </summary>
	private void InitScroll()
	{
		_uiObjectsPool.CreatePool<SalesScrollContainer>(grid);
		_uiObjectsPool.SetExtremeObjects();
		_centerOnChild.Recenter();

		_sharpScroll = _gridScrollView.GetComponent<SharpScroll>();
		if (_sharpScroll != null)
		{
			_sharpScroll.InitializeScroll();
			_sharpScroll.OnScrollAction += UpdatePool;
		}

		_gridScrollView.onDragStarted += ToolTipManager.instance.HideToolTip;

		DrawFriendItemsGrid();
		var tmp = _uiObjectsPool.GetLast<SalesScrollContainer>();
	}

	private void DrawFriendItemsGrid()
	{
		UIGrid grid = this.grid.GetComponent<UIGrid>();
		InitializePool();

		grid.Reposition();

		_gridScrollView.ResetPosition();
	}

	/// <summary>
	/// tmp is the running sale-item index across all containers. With 6 items, 4 slots per
	/// container and 3 containers: container 0 shows items 0 to 3, container 1 shows items 4 and 5
	/// plus 2 blank slots (tmp ends at 8), and container 2 is hidden because 8 is not less than 6.
	/// </summary>
	private void InitializePool()
	{
		UIGrid grid = this.grid.GetComponent<UIGrid>();
		_indexFirstFriendItem = 0;
		int tmp = 0;
		_uiObjectsPool.ResetElementsOrder();

		for (int i = 0; i < _uiObjectsPool.Count; i++)
		{
			SalesScrollContainer scrollItem = _uiObjectsPool[i] as SalesScrollContainer;

			if (tmp >= _saleData.saleItems.Length)
			{
				NGUITools.SetActive(scrollItem.gameObject, false);
				continue;
			}
			else
			{
				NGUITools.SetActive(scrollItem.gameObject, true);
			}

			for (int j = 0; j < scrollItem.saleScrollItems.Length; j++)
			{
				if (tmp < _saleData.saleItems.Length)
				{
					scrollItem.saleScrollItems[j].gameObject.SetActive(true);
					InitializeUiItem(scrollItem.saleScrollItems[j], tmp);
				}
				else
				{
					scrollItem.saleScrollItems[j].ResetToBlank();
				}
				tmp++;
			}
		}

		// Pages are rebuilt after the containers change and then reset, so the view goes back to
		// the first page.
		_sharpScroll.UpdatePages();
		_sharpScroll.SetToDefault(-1);

		grid.Reposition();

		UpdateUIArrows();
	}

	/// <summary>
	/// Recycles containers at the edges of the pool. With 10 items at index 0, Next makes it 4; 4 +
	/// 4 &lt; 10 holds, so if there is no page after the active one, the first container moves one
	/// cell right of the last and shows items 8 to 11, with 10 and 11 blank.
	/// </summary>
	public void UpdatePool(SharpScroll.ScrollDirection direction)
	{
		SalesScrollContainer firstItem = _uiObjectsPool.GetFirst<SalesScrollContainer>();
		SalesScrollContainer lastItem = _uiObjectsPool.GetLast<SalesScrollContainer>();

		if (direction.Equals(SharpScroll.ScrollDirection.Previous))
		{
			_indexFirstFriendItem = _indexFirstFriendItem - 4;
			// Another page to the left exists only if the page before the new index starts at 0 or
			// later.
			bool hasLeftItems = (_indexFirstFriendItem - 4 >= 0);

			// Recycling happens only at the end of the page list, when no page node exists before
			// the active one.
			if (_sharpScroll.ActiveNode.Previous == null && hasLeftItems)
			{
				// change position
				Vector3 pos = lastItem.transform.localPosition;
				// Placing the container one cell width left of the first keeps the grid spacing
				// even.
				pos.x = firstItem.transform.localPosition.x - grid.GetComponent<UIGrid>().cellWidth;
				lastItem.transform.localPosition = pos;

				for (var i = 0; i < lastItem.saleScrollItems.Length; i++)
				{
					int id = _indexFirstFriendItem - 4 + i;
					if (id < _saleData.saleItems.Length)
					{
						lastItem.saleScrollItems[i].gameObject.SetActive(true);
						InitializeUiItem(lastItem.saleScrollItems[i], id);
					}
					else
					{
						lastItem.saleScrollItems[i].ResetToBlank();
					}
				}

				// The pool's ends are updated after the move, so the next GetFirst and GetLast
				// calls return the right containers.
				_uiObjectsPool.UpdateLastElement();
				_sharpScroll.UpdatePages();
			}
		}

		if (direction.Equals(SharpScroll.ScrollDirection.Next))
		{
			_indexFirstFriendItem = _indexFirstFriendItem + 4;
			bool hasFreeFriendsViewItems = _indexFirstFriendItem + 4 < _saleData.saleItems.Length;

			if (_sharpScroll.ActiveNode.Next == null && hasFreeFriendsViewItems)
			{
				// change position
				Vector3 pos = firstItem.transform.localPosition;
				pos.x = lastItem.transform.localPosition.x + grid.GetComponent<UIGrid>().cellWidth;
				firstItem.transform.localPosition = pos;

				for (var i = 0; i < firstItem.saleScrollItems.Length; i++)
				{
					var id = _indexFirstFriendItem + 4 + i;
					if (id < _saleData.saleItems.Length)
					{
						firstItem.saleScrollItems[i].gameObject.SetActive(true);
						InitializeUiItem(firstItem.saleScrollItems[i], id);
					}
					else
					{
						firstItem.saleScrollItems[i].ResetToBlank();
					}
				}
				_uiObjectsPool.UpdateFirstElement();
				_sharpScroll.UpdatePages();
			}
		}
		UpdateUIArrows();
	}

	/// <summary>
	/// Indexes past the end leave the item as it is. The full price comes from the shop entry's
	/// first instance or, if there is none, from the material's first price entry, and is
	/// multiplied by the pack count: a unit price of 10 with count 3 shows 30. Items with neither
	/// entry are blanked.
	/// </summary>
	private void InitializeUiItem(UISaleItem item, int index)
	{
		if (index > _saleData.saleItems.Length - 1)
		{
			return;
		}
		var saleItem = _saleData.saleItems[index];
		var shopItem = GameData.GetModel<GameDataModel.ShopDataModel>().GetShopItemData(saleItem.sid);
		var material = GameData.GetModel<GameDataModel.MaterialsDataModel>().GetMaterial(saleItem.sid);

		if (shopItem == null && material == null)
		{
			item.ResetToBlank();
			return;
		}

		int sid = saleItem.sid;
		string title = Lang.GetTitle(sid);
		int priceCount = saleItem.price;
		int priceSid = saleItem.priceSid;
		int priceCurrency = shopItem != null ? shopItem.Instance[0].BuyCurrency : material.Price.Keys.First();
		int count = saleItem.count;
		int priceDefault = shopItem != null ? shopItem.Instance[0].BuyPrice : material.Price.Values.First();
		priceDefault *= count;

		Sprite sprite = SpriteManager.instance.GetSprite(sid);
		Sprite priceSprite = SpriteManager.instance.GetSprite(priceSid);
		Sprite priceCurrencySprite = SpriteManager.instance.GetSprite(priceCurrency);

		// Buying is allowed while the saved purchase count for this sid is below the item's
		// maxCount.
		bool canBuy = _saleSave.CurrentBuyCount(sid) < saleItem.maxCount;

		item.Initialization(BuyItem, sid, title, priceDefault, priceSid, priceCount, count, sprite, priceSprite, priceCurrencySprite, canBuy);
	}

	#region ui buttons

	public void OnScrollNext()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");

		_sharpScroll.ScrollManual(SharpScroll.ScrollDirection.Next);
		_centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);
	}

	public void OnScrollPrevious()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");

		_sharpScroll.ScrollManual(SharpScroll.ScrollDirection.Previous);
		_centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);
	}
	#endregion //ui buttons

	/// <summary>
	/// Previous shows on any page after the first; Next shows while items remain after the 4 on the
	/// current page.
	/// </summary>
	private void UpdateUIArrows()
	{
		_uiScrollArrows.PreviousButton.gameObject.SetActive(_indexFirstFriendItem > 0);

		_uiScrollArrows.NextButton.gameObject.SetActive(_indexFirstFriendItem + 4 < _saleData.saleItems.Length);
	}

	/// <summary>
	/// The first sale item with a matching sid is used, and its index is needed later to redraw the
	/// bought item.
	/// </summary>
	void BuyItem(UISaleItem item)
	{
		GameDataModel.SaleItem saleItem = null;
		int index = 0;
		for (int i = 0; i < _saleData.saleItems.Length; i++)
		{
			if (_saleData.saleItems[i].sid == item.sid)
			{
				saleItem = _saleData.saleItems[i];
				index = i;
				break;
			}
		}
		if (saleItem == null)
		{
			return;
		}
		int priceSid = saleItem.priceSid;
		int priceCount = saleItem.price;
		if (!Stock.IsCurrency(priceSid))
		{
			// if not currency
			return;
		}
		// When the player has too little currency, nothing is taken. For priceSid 2, 3 and 5 the
		// purchase window opens; other currencies just return.
		if (Stock.instance.GetMaterialCount(priceSid) < priceCount)
		{
			switch (priceSid)
			{
				case 2:
					WindowManager.instance.helper.OpenPurchaseWindow(2, WindowPriority.Normal);
					break;
				case 3:
					WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal);
					break;
				case 5:
					WindowManager.instance.helper.OpenPurchaseWindow(5, WindowPriority.Normal);
					break;
			}
			return;
		}

		// The price is taken before the purchase is recorded and the goods are added.
		Stock.instance.Take(priceSid, priceCount);

		_saleSave.AddCount(item.sid, 1);

		Stock.instance.Add(saleItem.sid, saleItem.count);

		MakeFly(saleItem.sid, item.transform.position);

		// Redrawing the item refreshes canBuy now that the purchase count has changed.
		InitializeUiItem(item, index);
	}

	/// <summary>
	/// Spawns one collected-item effect at the button position, in the over-depth layer.
	/// </summary>
	private void MakeFly(int rewardId, Vector3 pos)
	{
		int TypeFlyMoney = 1;
		Vector3 scaleFinalInBank = new Vector3(1.6f, 1.6f, 1.6f);
		OverDepthItems.instance.SetActive(true);

		for (int i = 0; i < TypeFlyMoney; i++)
		{
			GameObject go = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
			go.transform.position = pos;
			go.transform.localScale = scaleFinalInBank;
			// Range with ints excludes 15, so the value is from -15 to 14; 0 is turned into 1, so
			// the value is never zero.
			int randomSmallInt = UnityEngine.Random.Range(-15, 15);
			if (randomSmallInt == 0)
				randomSmallInt = 1;
			go.GetComponent<CollectedItem>().sid = rewardId;
			go.GetComponent<CollectedItem>().achievement = true;
			NGUITools.SetActive(go.GetComponent<CollectedItem>().shine, true);
			go.GetComponent<CollectedItem>().StartCoroutine(go.GetComponent<CollectedItem>().boom(true, Vector3.zero, 2.5f, randomSmallInt));
			OverDepthItems.instance.LastObjectSpawned(go);
		}
	}

	private void LoadSprite(string spritePath)
	{
		if (string.IsNullOrEmpty(spritePath))
		{
			spritePath = "Actions/Seeker_of_adventures";
		}
		// An empty path falls back to a default name, and every path is loaded under
		// BigSprites/Actions/.
		loadedSprite = Resources.Load<Sprite>("BigSprites/Actions/" + spritePath);
		persSprite.sprite2D = loadedSprite;
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);

		// A missing key gives null from the Hashtable, and the as cast gives null for a wrong
		// type; both close the window.
		var saleData = contentParams["saleData"] as GameDataModel.SaleData;
		var saleSave = contentParams["saleSave"] as SalesSaleItem;

		if(saleData == null)
		{
			CloseWindow();
			return;
		}

		Initialize(saleData, saleSave);

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		persSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);

		ClearObjects();
		base.CloseWindow(CascadeClose);
		// Restores full scale if the opening ScaleFrom tween left the window smaller than 1.
		if (transform.localScale.x < 1f)
		{
			transform.localScale = Vector3.one;
		}
	}
}
