/*
 * Shows one promotional offer at a time: its reward items, its bonus items, a countdown and a buy
 * button priced through PromoWindowIAP. It also shows a horizontal strip of the other unbought
 * offers to switch between. OpenWindow runs Initialization, which builds the offer view with
 * GenerateWindow and the strip with GenerateSalesGrid. Later switches go through UpdateWindow,
 * which clears the item views and reruns GenerateWindow for the new id. The remaining seconds live
 * in _leftTime: Tick counts them down on Timer.OnTick, and RefreshTime recomputes them after a
 * server time sync.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TimeExtensions;
using UnityEngine;

[IAP]
public class PromoWindow : Window {
	#region Поля

	[SerializeField] private GameObject mainWindowObject;
	[SerializeField] private GameObject leftArrow;
	[SerializeField] private GameObject rightArrow;
	[SerializeField] private UIPanel scrollPanel;
	[SerializeField] private UIScrollView salesScroll;
	[SerializeField] private UIGrid itemsGrid;
	[SerializeField] private UIGrid salesGrid;
	[SerializeField] private UIButton buyButton;
	[SerializeField] private UILabel leftTimeLabel;
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel timeLabel;
	[SerializeField] private UILabel buyButtonLabel;
	[SerializeField] private UISprite saleGridBackground;
	[SerializeField] private UISprite backSprite;
	[SerializeField] private GameObject closeButton;
	[SerializeField] private GameObject saleScrollPrefab;
	[SerializeField] private GameObject itemsPrefab;

	/// <summary>
	/// Offer type taken from the open parameters; it is appended to a sale id after an underscore
	/// to form the key into SalesManager._offers.
	/// </summary>
	private string actType;

	/// <summary>
	/// Public so that SaleScrollItem.OnClick can reset the scale of every strip item after
	/// switching offers.
	/// </summary>
	public LinkedList<GameObject> tempSales;
	private PromoWindowIAP _iap;
	private List<GameObject> _salesList;
	/// <summary>
	/// Node of the offer currently shown; PrevNextPromo steps from it and UpdateWindow moves it to
	/// the clicked id.
	/// </summary>
	private LinkedListNode<GameObject> _curTemp;
	private GameObject _currentSale;

	/// <summary>
	/// Width that each reward item (200) and each bonus item (280) adds to the background sprite.
	/// </summary>
	private const int itemBackSize  = 200;
	private const int bonusitemBackSize  = 280;

	/// <summary>
	/// Clamp range for the background width computed in GenerateWindow.
	/// </summary>
	private const int maxBackSize = 1030;
	private const int minBackSize = 640;
	/// <summary>
	/// SaleScrollItem.OnClick refuses to switch offers while this is false; ScaleComplete sets it
	/// back to true after the open animation.
	/// </summary>
	[HideInInspector] public bool canOpenScale;
	
	private string _saleId;
	private string _price;
	/// <summary>
	/// Seconds until the offer ends; at zero or below the buy button is disabled and the next Tick
	/// closes the window.
	/// </summary>
	private int _leftTime;

	/// <summary>
	/// Number of strip items visible at once; with more items, SetScrollView fixes the clip width
	/// and shows the arrows.
	/// </summary>
	private int _maxItemsCount = 5;

	#endregion

	#region Запуск окна
	/// <summary>
	/// Измененный метод инициализации - используется для работы с одним Promo-окном
	/// </summary>
	private void Initialization(string saleId, string type)
	{
		// A new PromoWindowIAP is created on each open, and GenerateWindow fills it with a price
		// and id before the buy label reads from it. _saleId and actType must be set before both
		// generators run, because both read them.
		_iap = new PromoWindowIAP();
		canOpenScale = true;
		_salesList= new List<GameObject>();
		actType = type;
		_saleId = saleId;
		GenerateWindow();
		GenerateSalesGrid();
	}

	/// <summary>
	/// Измененный метод генерации окна - используется для обновления данных в Promo-окне, если их несколько
	/// </summary>
	private void GenerateWindow()
	{
		// Removing the handler first keeps a single subscription when UpdateWindow calls this
		// again for another offer; it is added back at the end.
		Timer.OnTick -= Tick;

		GameDataModel.ActionData offerData = SalesManager.Instance.GetPromo(_saleId);
		// The price stored under the "Android" key becomes the string that
		// PromoWindowIAP.GetIapType maps to a store product; a price it does not list throws when
		// the buy label is filled below.
		_price = offerData.socialPlatformPrice["Android"].ToString();
		_iap.UpdateData(_price, _saleId);
		int duration = (int) offerData.duration;
		
		// Remaining time is start plus duration (hours converted to seconds) minus now: start
		// 1000, converted duration 7200 and now 5000 give 3200 seconds.
		_leftTime = SalesManager.Instance._offers[_saleId + "_" + actType].startTime + duration.HoursToSeconds() -
		            UnixTime.instance.GetNowTime();
		leftTimeLabel.text = TimeConverter.timeToDaysWithHours(_leftTime);
		// An offer that has already expired opens with a disabled buy button.
		buyButton.isEnabled = _leftTime > 0;
		titleLabel.text = Lang.localeDictionary["flash:1382952379793"];
		timeLabel.text = Lang.localeDictionary["flash:1480445283203"];
		buyButtonLabel.text = IAPNative.Instance.GetProductLocalizedPriceString(_iap.GetIapType().IapName);

		var items = new Dictionary<int, int>();
		var bonuses = new Dictionary<int, int>();

		foreach (var kvp in offerData.items)
		{
			items.Add(kvp.Key, kvp.Value);
		}

		if (offerData.extra != null && offerData.extra.Count > 0)
		{
			foreach (var key in offerData.extra.Keys)
			{
				bonuses.Add(key, offerData.extra[key]);
			}
		}

		bool haveBonuses = false;
		// The width starts at 116 and grows per item. Two rewards and one bonus give 116 + 2·200 +
		// 280 = 796. One reward gives 316, raised to 640. Five rewards give 1116, cut to 1030.
		int currentWindowSize = 116;

		foreach (KeyValuePair<int, int> pair in items)
		{
			currentWindowSize += itemBackSize;
			var child = NGUITools.AddChild(itemsGrid.gameObject, itemsPrefab);

			// Added to objectsToClear, which UpdateWindow and CloseWindow empty through
			// ClearObjects, so the next offer starts with an empty grid.
			objectsToClear.Add(child);
			child.GetComponent<UIPromoItem>().Initialize(pair.Key, pair.Value, false);
		}
		foreach (KeyValuePair<int, int> bonus in bonuses)
		{ 
			currentWindowSize += bonusitemBackSize;
			haveBonuses = true;
			var child = NGUITools.AddChild(itemsGrid.gameObject, itemsPrefab);

			objectsToClear.Add(child);
			child.GetComponent<UIPromoItem>().Initialize(bonus.Key, bonus.Value, true);
		}

		// When bonuses are present the grid shifts 32 units left; otherwise it returns to x = 0,
		// so an offset from a previous offer does not carry over.
		if (haveBonuses)
		{
			itemsGrid.transform.localPosition = new Vector3(-32,	itemsGrid.transform.localPosition.y, itemsGrid.transform.localPosition.z);
		}
		else
		{
			itemsGrid.transform.localPosition = new Vector3(0, itemsGrid.transform.localPosition.y, itemsGrid.transform.localPosition.z);
		}

		if (currentWindowSize > maxBackSize)
			currentWindowSize = maxBackSize;

		if (currentWindowSize < minBackSize)
			currentWindowSize = minBackSize;

		backSprite.width = currentWindowSize;

		// Invoke calls the method by name, so renaming RepositionDelay breaks this silently.
		Invoke("RepositionDelay", 0.05f);
		Timer.OnTick += Tick;
	}

	/// <summary>
	/// На случай, если item-ов много - есть задержка в репозиции на 0.05с
	/// </summary>
	private void RepositionDelay()
	{
		// Runs 0.05 s after GenerateWindow so the newly added item children are in place before
		// the grid lays them out.
		itemsGrid.Reposition();
		itemsGrid.repositionNow = true;
	}

	#endregion

	#region Обновление окна

	/// <summary>
	/// Метод, используемый для стэкинга PromoScroll-окон.
	/// </summary>
	/// <param name="saleId">Айди, на который нажали в Скролл-лист</param>
	public void UpdateWindow(string saleId)
	{
		//Чинит багу, когда окно не показывается при повторном открытии
		if (gameObject.transform.localScale.x < 0.99f)
			gameObject.transform.localScale = Vector3.one;

		// Replays the grow-from-zero animation; ScaleComplete is scheduled just after the
		// animation's 0.7 s run ends.
		iTween.ScaleFrom(mainWindowObject, iTween.Hash("scale", Vector3.zero, "time", 0.7f));
		Invoke("ScaleComplete", 0.75f);

		_saleId = saleId;
		// Points _curTemp at the strip item with the clicked id so arrow navigation continues from
		// there; if no item matches, _curTemp keeps its old node.
		for (var node = tempSales.First; node != null; node = node.Next)
		{
			if (node.Value.GetComponent<SaleScrollItem>().sid == saleId)
			{
				_curTemp = node;
				break;
			}
		}
		ClearObjects();
		GenerateWindow();
	}

	private void ScaleComplete()
	{
		canOpenScale = true;
	}

	#endregion

	#region ScrollView

	/// <summary>
	/// Метод, генерирующий sales-скролл на окне.
	/// </summary>
	private void GenerateSalesGrid()
	{
		// Counts each sale that passes the Premium and bought filters and is handed to
		// InitNewScrollItem; the strip and its background are shown only when the count exceeds
		// one.
		int numberInScroll = 0;

		var allSales = SalesManager.Instance._actionsArchive;
		foreach (var sale in allSales)
		{
			//На случай, если где-то будут проскакивать Premium акции - они никогда не должны попадать в скролл
			if (SalesManager.Instance.GetPromo(sale.Key).type.Equals(ActionType.Premium)) continue;

			if (sale.Value.buyed) continue;

			// The pre-increment numbers the strip from 1.
			InitNewScrollItem(sale, ++numberInScroll);
		}

		if (numberInScroll > 1)
		{
			salesScroll.gameObject.transform.localScale = Vector3.one;
			saleGridBackground.gameObject.transform.localScale = Vector3.one;
		}
		else
		{
			salesScroll.gameObject.transform.localScale = Vector3.zero;
			saleGridBackground.gameObject.transform.localScale = Vector3.zero;
		}

		// Depends on _salesList, which InitNewScrollItem filled above.
		SetScrollView();
		// Runs as a coroutine so the layout waits for the end of the frame.
		StartCoroutine(GridReposition());

		// The linked list is built over the scroll items so PrevNextPromo can step around them.
		// _curTemp ends on the item matching _saleId, or on the first item if none matches.
		tempSales = new LinkedList<GameObject>(_salesList);
		_curTemp = tempSales.First;

		for (int i = 0; i < tempSales.Count; i++)
		{
			if (_curTemp.Value.GetComponent<SaleScrollItem>().sid != _saleId)
			{
				_curTemp = _curTemp.Next;
			}
			else
				break;
		}

		if (_curTemp == null)
			_curTemp = tempSales.First;
	}

	/// <summary>
	/// Проброшенный метод генерации Scroll-итемов, только под кастомное окно
	/// </summary>
	private void InitNewScrollItem(KeyValuePair<string, SalesItem> sale, int numberInScroll)
	{
		// Skips offers with no _offers entry for this window's actType and offers whose time has
		// run out, so only live offers get a strip item and enter _salesList.
		if (sale.Value.buyed)
			return;

		var offerData = SalesManager.Instance.GetPromo(sale.Key);
		var duration = (int) offerData.duration;

		if (!SalesManager.Instance._offers.ContainsKey(sale.Key + "_" + actType))
			return;

		int leftTime = SalesManager.Instance._offers[sale.Key + "_" + actType].startTime + duration.HoursToSeconds() -
		               UnixTime.instance.GetNowTime();
		if (leftTime <= 0)
		{
			return;
		}
		var newItem = NGUITools.AddChild(salesGrid.gameObject, saleScrollPrefab);
		_salesList.Add(newItem);

		var scrollItem = newItem.GetComponent<SaleScrollItem>();

		scrollItem.Initialize(sale.Key, sale.Value.type);
		scrollItem.numberInScroll = numberInScroll;
		numberInScroll++;

		// The item for the offer being opened is enlarged to 1.2 to mark it as current.
		if (scrollItem.sid == _saleId)
			iTween.ScaleTo(newItem, new Vector3(1.2f, 1.2f, 1f), 0.5f);
	}

	/// <summary>
	/// Метод, подготавливающий и расставляющий стрелочки в наличии скролл-итемов
	/// </summary>
	private void SetScrollView()
	{
		// 30 is extra clip width added to the grid width. With cellWidth 120, three items give a
		// background 360 wide and a clip 390 wide. Seven items give a background of 500 and a clip
		// of 120·5 + 30 = 630, and the arrows appear so the rest can be scrolled.
		float height = 30f;
		float _x = scrollPanel.baseClipRegion.x;
		float _y = scrollPanel.baseClipRegion.y;
		float _height = scrollPanel.baseClipRegion.w;

		if (_salesList.Count > _maxItemsCount)
		{
			saleGridBackground.SetDimensions(500, 120);
			NGUITools.SetActive(leftArrow, true);
			NGUITools.SetActive(rightArrow, true);

			scrollPanel.baseClipRegion = new Vector4(_x, _y, salesGrid.cellWidth * _maxItemsCount + height, _height);
		}
		else
		{
			saleGridBackground.SetDimensions(120 * _salesList.Count, 120);
			NGUITools.SetActive(leftArrow, false);
			NGUITools.SetActive(rightArrow, false);

			scrollPanel.baseClipRegion = new Vector4(_x, _y, salesGrid.cellWidth * _salesList.Count + height, _height);
		}
	}

	/// <summary>
	/// Метод, позволяющий менять акцию взад-вперед по кругу.
	/// </summary>
	/// <param name="direction">-1 - вперед, иначе - назад.</param>
	public void PrevNextPromo(int direction)
	{
		// With one item or none there is nothing to step to. Direction -1 moves to the next node
		// and wraps from last to first; any other value moves back and wraps from first to last.
		// With items A, B, C and C current, -1 selects A.
		if (_salesList.Count <= 1)
			return;

		if (direction == -1)
		{
			if (_curTemp.Next == null)
			{
				_curTemp = tempSales.First;
			}
			else
			{
				_curTemp = _curTemp.Next;
			}
		}
		else
		{
			if (_curTemp.Previous == null)
			{
				_curTemp = tempSales.Last;
			}
			else
			{
				_curTemp = _curTemp.Previous;
			}
		}

		// Selection goes through the item's own OnClick, which calls UpdateWindow for promo offers
		// and so redraws this window.
		_currentSale = _curTemp.Value;
		_currentSale.GetComponent<SaleScrollItem>().OnClick();
	}

	/// <summary>
	/// Репозиция scroll'а - центруется на текущий итем
	/// </summary>
	public override IEnumerator GridReposition()
	{
		// Waits for the end of the frame so strip items added this frame are laid out before the
		// scroll view resets.
		yield return new WaitForEndOfFrame();
		salesGrid.Reposition();
		salesScroll.ResetPosition();
	}

	#endregion

	#region Общее

	/// <summary>
	/// Таймер, работает производит обратный отсчет.
	/// </summary>
	private void Tick()
	{
		// Called once per Timer tick and subtracts one second each time. At zero it shows the
		// expiry text, disables buying, unsubscribes itself and closes the window.
		if (_leftTime > 0)
		{
			_leftTime--;

			leftTimeLabel.text = TimeConverter.timeToDaysWithHours(_leftTime);
		}
		else
		{
			leftTimeLabel.text = Lang.localeDictionary["flash:1482152354746"];
			buyButton.isEnabled = false;
			Timer.OnTick -= Tick;
			CloseWindow();
		}
	}

	/// <summary>
	/// Метод, вызываемый при нажатии на кнопку.
	/// </summary>
	public void BuyAction()
	{
		// The purchase runs through PromoWindowIAP with the price and id from the last
		// GenerateWindow.
		_iap.BuyIapWithReward();
	}

	#endregion

	#region Overrided Methods
	/// <summary>
	/// contentParams must carry "promoId" and "type" strings; the base call receives null instead
	/// of the table.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		Initialization(contentParams["promoId"] as string, contentParams["type"] as string);
		iTween.ScaleFrom(mainWindowObject, iTween.Hash("scale", Vector3.zero, "time", 0.7f));
	}

	/// <summary>
	/// Unsubscribes the countdown, resets the scale for the next open, and destroys the item views
	/// and the strip; tempSales is rebuilt only by GenerateSalesGrid on the next open.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		Timer.OnTick -= Tick;
		gameObject.transform.localScale = Vector3.one;
		ClearObjects();
		ClearSalesItems();
		tempSales.Clear();
	}
	#endregion
	#region Clear methods
	/// <summary>
	/// Destroys every strip item made by InitNewScrollItem and empties the list so a reopen starts
	/// fresh.
	/// </summary>
	private void ClearSalesItems()
	{
		foreach (GameObject sale in _salesList)
		{
			Destroy(sale);
		}

		_salesList.Clear();
	}
	#endregion

	/// <summary>
	/// Recomputes _leftTime after a server time sync, using the same formula as GenerateWindow; the
	/// label catches up on the next Tick.
	/// </summary>
	private void RefreshTime()
	{
		var sale = SalesManager.Instance.GetPromo(_saleId);
		int duration = (int)sale.duration;
		_leftTime = SalesManager.Instance._offers[_saleId + "_" + actType].startTime + duration.HoursToSeconds() -
					UnixTime.instance.GetNowTime();
	}

	/// <summary>
	/// The handler is subscribed only while the window is enabled, so a disabled window ignores
	/// syncs.
	/// </summary>
	private void OnEnable()
	{
		UnixTime.OnServerTimeSync += RefreshTime;
	}
	private void OnDisable()
	{
		UnixTime.OnServerTimeSync -= RefreshTime;
	}
}
