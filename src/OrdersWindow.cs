/*
 * Runs the orders window: it builds one OrderItem slot per model slot, keeps one slot selected,
 * and fills the detail panel for it (description, requirement rows, rewards, character picture,
 * complete and cancel buttons). OpenWindow stores the OrdersModel from contentParams and then
 * calls Initialization, which subscribes to Timer ticks and starts a coroutine. That coroutine
 * rebuilds the slots one frame later, hooks the static Stock and OrderItem events and selects a
 * slot through updateItems. Completing an order swaps materials for rewards, reinitializes the
 * slot through the model and replays its fall and appear animations. CloseWindow removes every
 * handler that was added.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class OrdersWindow : Window
{
	[SerializeField]
	private GameObject _MainWindowObject;

	[SerializeField]
	private UILabel _Title;

	[SerializeField]
	private UISprite _RewardBack;

	[SerializeField]
	private UILabel _RequiredLabel;

	[SerializeField]
	private UILabel _RequiredLevelLabel;

	[SerializeField]
	private UIGrid _OrderItemsGrid;
	
	[SerializeField]
	private UI2DSprite _QuestPicture;

	[SerializeField]
	private UIButton _CompleteButton;

	[SerializeField]
	private UILabel _CompleteLabel;

	[SerializeField]
	private UILabel _RewardLabel;

	[SerializeField]
	private UILabel _DescriptionLabel;

	[SerializeField]
	private UIButton _CancelButton;

	[SerializeField]
	private GameObject _RequireGrid;

	[SerializeField]
	private GameObject _RequirePrefab;

	[SerializeField]
	private GameObject _OrderItemPrefab;

	[SerializeField]
	private UILabel _CoinsRewardCountLabel;

	[SerializeField]
	private UILabel _ExpRewardCountLabel;

	[SerializeField]
	string ActiveBtnSprite;

	[SerializeField]
	string InActiveBtnSprite;

	[SerializeField]
	UISprite CompleteButtonSprite;

	/// <summary>
	/// Holds the sprite loaded by UpdatePersonage so ClearSprite can unload it before the next
	/// load.
	/// </summary>
	Sprite loadedPersonageSprite;

	OrdersModel Model;

	/// <summary>
	/// Slot shown in the detail panel; Tick, UpdateBack and the update methods all read it.
	/// </summary>
	OrderItem _selectedItem;

	/// <summary>
	/// Order index of the last accepted selection, -1 until the first one; updateItems uses it to
	/// reselect the same slot after the slots are rebuilt.
	/// </summary>
	int _lastItemOrder = -1;

	List<OrderItem> orderItems;

	List<OrderRequireItem> requireItems;

	/// <summary>
	/// Handle of the running requirement rebuild, kept so a new selection can stop it before
	/// starting another.
	/// </summary>
	Coroutine UpdateRequireCoroutine;

	protected override void Initialization()
	{
		Timer.OnTick += Tick;
		// Only the tick handler is hooked here; the other subscriptions wait for the coroutine
		// below.
		StartCoroutine(initOrderItems());
	}

	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the coroutine waits for that point
	/// before adding the new slots and calling Reposition, which would otherwise still count the
	/// old children.
	/// </summary>
	IEnumerator initOrderItems()
	{
		foreach (Transform child in _OrderItemsGrid.gameObject.transform)
		{
			Destroy(child.gameObject);
		}

		yield return new WaitForEndOfFrame();

		Stock.OnStockUpdate += UpdateSelectOrder;
		OrderItem.OnClickAction += onItemSelect;
		OrderItem.RequestNewOrderVO += onReloadComplete;

		orderItems = new List<OrderItem>();

		// One slot per model slot, e.g. currentMaxItems 4 gives 4 slots; updateItems then indexes
		// Model.OrderItemsVOs by slot index.
		for (int i = 0; i < Model.currentMaxItems; i++)
		{
			var go = NGUITools.AddChild(_OrderItemsGrid.gameObject, _OrderItemPrefab);
			var item = go.GetComponent<OrderItem>();

			orderItems.Add(item);
		}

		_OrderItemsGrid.Reposition();

		SetLocales();
		updateItems();
		Model.CallChangeEvent();
	}

	/// <summary>
	/// Reruns selection on the current slot when stock changes, so the material state and the
	/// complete button follow the new stock.
	/// </summary>
	void UpdateSelectOrder()
	{
		onItemSelect(_selectedItem);
	}

	void SetLocales()
	{
		_Title.text = Lang.GetTitle(Model.Sid);
		_RequiredLabel.text = Lang.localeDictionary["flash:1505815785707"];
		_RewardLabel.text = Lang.localeDictionary["flash:1382952380000"];
		_CompleteLabel.text = Lang.localeDictionary["flash:1505815889642"];
	}

	/// <summary>
	/// Has three cases: locked slot, inactive slot and active slot. A locked slot resets the panel
	/// and returns before _selectedItem changes, so the previous selection, and its reward
	/// counters, stay in place.
	/// </summary>
	void onItemSelect(OrderItem item)
	{
		if (!item.OrderVO.isOpen)
		{
			_RequiredLevelLabel.enabled = true;
			// A locked slot shows the level needed to open it; updateItems opens slot i
			// once userLevel reaches i + 1.
			_RequiredLevelLabel.text = Locale.Concat ("flash:1382952380233") + " " + (item.OrderVO.order + 1).ToString();
			_CancelButton.gameObject.SetActive(false);
			_RewardLabel.gameObject.SetActive(false);
			_RequireGrid.gameObject.SetActive(false);
			_DescriptionLabel.gameObject.SetActive(false);
			_CompleteButton.gameObject.SetActive(false);
			UpdateBack();
			ClearSprite();
			UpdatePersonage(0);
			UpdateRewardCounter();
			return;
		}
		else
		{
			// An inactive slot also hides both reward counter groups and blanks the required
			// label; Tick then writes the waiting text into _RequiredLevelLabel.
			if (item.OrderVO.state == OrderState.inactive)
			{
				_RequiredLevelLabel.enabled = true;
				_RewardBack.enabled = false;
				_RequiredLabel.text = string.Empty;
				_CancelButton.gameObject.SetActive(false);
				_RewardLabel.gameObject.SetActive(false);
				_RequireGrid.gameObject.SetActive(false);
				_DescriptionLabel.gameObject.SetActive(false);
				_CompleteButton.gameObject.SetActive(false);
				_CoinsRewardCountLabel.gameObject.transform.parent.gameObject.SetActive(false);
				_ExpRewardCountLabel.gameObject.transform.parent.gameObject.SetActive(false);
				ClearSprite();
				UpdateBack();
				UpdatePersonage(0);
				UpdateRewardCounter();
			}
			else
			{
				_RewardBack.enabled = true;
				_CancelButton.gameObject.SetActive(true);
				_RewardLabel.gameObject.SetActive(true);
				_RequireGrid.gameObject.SetActive(true);
				_DescriptionLabel.gameObject.SetActive(true);
				_CompleteButton.gameObject.SetActive(true);

				_RequiredLabel.text = Lang.localeDictionary["flash:1505815785707"];
				_CoinsRewardCountLabel.gameObject.transform.parent.gameObject.SetActive(true);
				_ExpRewardCountLabel.gameObject.transform.parent.gameObject.SetActive(true);
				UpdateBack();
				_RequiredLevelLabel.enabled = false;
			}
		}

		_selectedItem = item;
		_lastItemOrder = _selectedItem.OrderVO.order;
		updateSelectedItemView();
		UpdateRewardCounter();
	}

	/// <summary>
	/// On each timer tick, shows the waiting text while the selected slot still has time left and
	/// hides the label once LeftTime reaches 0.
	/// </summary>
	void Tick()
	{
		if (_selectedItem != null)
		{
			if (_selectedItem.LeftTime > 0)
			{
				_RequiredLevelLabel.text = Lang.localeDictionary["flash:1513350743193"];
			}
			else
			{
				_RequiredLevelLabel.enabled = false;
			}
		}
	}

	/// <summary>
	/// Handler for a slot asking for a new order: the model refills it, it is shown as completed,
	/// then InitAnim brings it back with a state worked out from stock.
	/// </summary>
	void onReloadComplete(OrderItem item)
	{
		Model.reinitItem(item);
		item.OrderVO.state = OrderState.active_completed;
		item.updateItemToState();

		StartCoroutine(InitAnim(item));
	}

	public void updateSelectedItemView()
	{
		// The key is built from the character id, e.g. characterID 3 reads "personages:3:message".
		_DescriptionLabel.text = Lang.localeDictionary["personages:" + _selectedItem.OrderVO.characterID.ToString() + ":message"];

		// Stopping the previous rebuild keeps two coroutines from adding rows to the same grid.
		if (UpdateRequireCoroutine != null)
			StopCoroutine(UpdateRequireCoroutine);
		
		UpdateRequireCoroutine = StartCoroutine(UpdateRequireTab(_selectedItem.OrderVO.requireList));
		UpdateRewardCounter();
		UpdateQuestCharacterPic();
		UpdateCompleteButton();
		UpdateBack();
	}

	/// <summary>
	/// Matches slots by order index rather than by reference, tinting the selected slot's three
	/// backings and resetting all the others to white.
	/// </summary>
	void UpdateBack()
	{
		foreach (OrderItem item in orderItems)
		{
			if ((_selectedItem != null) && (item.OrderVO != null) && (item.OrderVO.order == _selectedItem.OrderVO.order))
			{
				item.wholeBacking.color = Colors.HexToColor("FEFFA5FF");
				item.tornBacking.color = Colors.HexToColor("FEFFA5FF");
				item.tornBacking2.color = Colors.HexToColor("FEFFA5FF");
			}
			else
			{
				item.wholeBacking.color = Color.white;
				item.tornBacking.color = Color.white;
				item.tornBacking2.color = Color.white;
			}
		}
	}

	void UpdateRewardCounter()
	{
		_CoinsRewardCountLabel.text = _selectedItem.OrderVO.coinsReward.ToString();
		_ExpRewardCountLabel.text = _selectedItem.OrderVO.expReward.ToString();
	}

	/// <summary>
	/// Only the two active states are re-evaluated: the current stock decides have or no material,
	/// the result is written back to the VO and the slot redraws. Every other state hides the
	/// button sprite and the cancel button.
	/// </summary>
	void UpdateCompleteButton()
	{
		if (_selectedItem.OrderVO.state == OrderState.active_no_material || _selectedItem.OrderVO.state == OrderState.active_have_material)
		{
			CompleteButtonSprite.gameObject.SetActive(true);
			if (Stock.instance.CheckMaterial(_selectedItem.OrderVO.getRequireList()))
			{
				_selectedItem.OrderVO.state = OrderState.active_have_material;
				CompleteButtonSprite.spriteName = ActiveBtnSprite;
				_CompleteButton.normalSprite = ActiveBtnSprite;
				_selectedItem.updateItemToState();
			}
			else
			{
				_selectedItem.OrderVO.state = OrderState.active_no_material;

				CompleteButtonSprite.spriteName = InActiveBtnSprite;
				CompleteButtonSprite.SetDimensions(148, 54);
				_CompleteLabel.SetDimensions(148, 54);

				_CompleteButton.normalSprite = InActiveBtnSprite;
				_CancelButton.gameObject.SetActive(true);
				_selectedItem.updateItemToState();
			}
		}
		else
		{
			CompleteButtonSprite.gameObject.SetActive(false);
			_CancelButton.gameObject.SetActive(false);
		}
	}

	void UpdateQuestCharacterPic()
	{
		ClearSprite();
		if (_selectedItem.OrderVO.state == OrderState.inactive)
		{
			UpdatePersonage(0);
		}
		else
		{
			UpdatePersonage(_selectedItem.OrderVO.characterID);
		}
	}

	public void OnOrderCompleteClick()
	{
		// Materials are checked again at click time, since stock may have changed after the button
		// was last updated.
		if (Stock.instance.CheckMaterial(_selectedItem.OrderVO.getRequireList()))
		{
			QuestManager.instance.CheckAction("trades", "done", Model.Sid, 1, 0.5f);

			Stock.instance.TakeAll(_selectedItem.OrderVO.getRequireList());
			Stock.instance.AddAll(_selectedItem.OrderVO.getReward());

			TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(_selectedItem.OrderVO.getReward()), transform.position, true, 2));

			StartCoroutine(startRewardAnim(_selectedItem.OrderVO.getReward()));

			// Rewards and requirements are all read before Model.reinitItem runs on the slot.
			Model.reinitItem(_selectedItem);

			_selectedItem.OrderVO.state = OrderState.active_completed;
			_selectedItem.updateItemToState();
			_selectedItem.StartFallAnim();

			UpdateBack();

			StartCoroutine(InitAnim(_selectedItem));

			GameServicesManager.instance.ReportLeaderboardScore(LeaderboardType.Order, 1);
		}
		else
		{
			// Without the materials, the requirement rows are outlined instead.
			foreach (OrderRequireItem orderItem in requireItems)
				orderItem.MakeItemOutline();
		}
	}

	/// <summary>
	/// Waits 0.3 s, plays the appear animation, waits another 0.4 s, then sets the state from
	/// stock. It reselects the slot only if it is still the selected one, so the panel shows its
	/// new order.
	/// </summary>
	IEnumerator InitAnim(OrderItem item){
		yield return new WaitForSeconds(0.3f);
		item.StartAppearAnim();
		
		yield return new WaitForSeconds(0.4f);
		
		if(Stock.instance.CheckMaterial(item.OrderVO.getRequireList())){
			item.OrderVO.state = OrderState.active_have_material;
		}else{
			item.OrderVO.state = OrderState.active_no_material;
		}
		
		item.updateItemToState();
		
		if(_selectedItem.OrderVO.order == item.OrderVO.order){
			onItemSelect(item);
		}
	}
	
	/// <summary>
	/// Sends one flying icon per 10 units, rounded up, with a random 0.03 to 0.1 s gap between
	/// icons. For example, a value of 25 gives Ceiling(2.5) = 3 icons, 10 gives 1 and 0 gives none.
	/// </summary>
	private IEnumerator startRewardAnim(Dictionary<int, int> items)
	{
		double count = 1;
		foreach (KeyValuePair<int, int> entry in items)
		{
			count = Math.Ceiling(entry.Value / 10f);
			if (count < 0)
				count = 1;

			for (int i = 0; i < count; i++)
			{
				MakeFly(entry.Key, _CompleteButton.transform);

				yield return new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.1f));
			}
		}
	}

	/// <summary>
	/// count is fixed at 1, so each call spawns one icon under OverDepthItems at the given
	/// transform's position, scaled by 1.6.
	/// </summary>
	void MakeFly(int rewardId, Transform parentTrans)
	{
		int count = 1;
		Vector3 randScale = new Vector3(1.6f, 1.6f, 1.6f);
		OverDepthItems.instance.SetActive(true);

		for (int j = 0; j < count; j++)
		{
			var obj = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
			obj.transform.position = parentTrans.position;

			obj.transform.localScale = randScale;

			// Random.Range with ints excludes the maximum, so this yields 0 or 1, which is mapped
			// to +1 or -1 and passed to boom as a direction sign.
			int negOrPos = UnityEngine.Random.Range(0, 2);
			Vector3 endPosition = new Vector3(170, -230, 0);

			if (negOrPos == 0)
				negOrPos = 1;
			else
				negOrPos = -1;

			obj.GetComponent<CollectedItem>().sid = rewardId;
			obj.GetComponent<CollectedItem>().achievement = true;
			NGUITools.SetActive(obj.GetComponent<CollectedItem>().shine, true);
			CollectedItem collectibleBonus = obj.GetComponent<CollectedItem>();
			collectibleBonus.StartCoroutine(collectibleBonus.boom(true, endPosition, 2.5f, negOrPos));

			OverDepthItems.instance.LastObjectSpawned(obj);
		}
	}

	/// <summary>
	/// Old rows are removed with DestroyImmediate so they are gone before the grid repositions. The
	/// list is replaced before the 0.2 s wait, so during that wait a failed complete click has no
	/// rows to outline.
	/// </summary>
	IEnumerator UpdateRequireTab(List<OrderRequireVO> requireList)
	{
		if (requireItems != null)
		{
			foreach (OrderRequireItem item in requireItems)
			{
				DestroyImmediate(item.gameObject);
			}
		}
		
		requireItems = new List<OrderRequireItem>();

		yield return new WaitForSeconds(0.2f);

		foreach (OrderRequireVO orderRequire in requireList)
		{
			GameObject obj = NGUITools.AddChild(_RequireGrid, _RequirePrefab);
			OrderRequireItem item = obj.GetComponent<OrderRequireItem>();
			item.Initialization(orderRequire.sid, orderRequire.count);
			requireItems.Add(item);
		}

		_RequireGrid.GetComponent<UIGrid>().Reposition();
		// Clearing the handle tells updateSelectedItemView there is nothing left to stop.
		UpdateRequireCoroutine = null;
	}

    IEnumerator UpdateRequireTabWithoutDelete(List<OrderRequireVO> requireList)
    {
        foreach (Transform child in _RequireGrid.transform)
        {
            var item = child.GetComponent<OrderRequireItem>();
            requireItems = new List<OrderRequireItem>();

            yield return new WaitForSeconds(0.2f);

            foreach (OrderRequireVO orderRequire in requireList)
            {
                item.Initialization(orderRequire.sid, orderRequire.count);
                requireItems.Add(item);
            }
        }
        _RequireGrid.GetComponent<UIGrid>().Reposition();
    }

	/// <summary>
	/// Assigns each slot its index as order and opens it once the user level exceeds that index;
	/// e.g. userLevel 3 opens slots 0, 1 and 2 and locks slot 3 onward. Active slots get their
	/// material state from stock before the slot view is initialized.
	/// </summary>
	void updateItems()
	{
		for (int i = 0; i < orderItems.Count; i++)
		{
			Model.OrderItemsVOs[i].order = i;

			if (Model.OrderItemsVOs[i].order > (UserManager.instance.userLevel - 1))
			{
				Model.OrderItemsVOs[i].isOpen = false;
			}
			else
			{
				Model.OrderItemsVOs[i].isOpen = true;
			}
			
			if (Model.OrderItemsVOs[i].state == OrderState.active_no_material ||
				Model.OrderItemsVOs[i].state == OrderState.active_have_material)
			{
				if (Stock.instance.CheckMaterial(Model.OrderItemsVOs[i].getRequireList()))
				{
					Model.OrderItemsVOs[i].state = OrderState.active_have_material;
				}
				else
				{
					Model.OrderItemsVOs[i].state = OrderState.active_no_material;
				}
			}

			orderItems[i].Initialization(Model.OrderItemsVOs[i]);

			// On the first pass, with no earlier selection, the first slot in active_no_material
			// is selected. After a selection sets _lastItemOrder, only the slot with that order
			// matches.
			if (_lastItemOrder == -1 && (_selectedItem == null) && Model.OrderItemsVOs[i].state == OrderState.active_no_material)
			{
				onItemSelect(orderItems[i]);
			}
			else if (orderItems[i].OrderVO.order == _lastItemOrder)
			{
				onItemSelect(orderItems[i]);
			}


			// Slots left completed replay the fall animation and come back through InitAnim.
			if (orderItems[i].OrderVO.state == OrderState.active_completed)
			{
				orderItems[i].updateItemToState();
				orderItems[i].StartFallAnim();

				UpdateBack();

				StartCoroutine(InitAnim(orderItems[i]));
			}
		}

		// If no slot was selected, slot 0 is selected as a fallback.
		if (_selectedItem == null)
		{
			onItemSelect(orderItems[0]);
		}
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		// Model has to be set before Initialization, because the slot count and every VO come from
		// it.
		Model = (OrdersModel) contentParams["model"];
		base.OpenWindow(id, contentParams);
		Initialization();
		ScaleAnimation(_MainWindowObject);
	}

	/// <summary>
	/// Restores full scale if the window is still shrunk, then removes the four handlers added in
	/// Initialization and initOrderItems, unloads the picture and tells the model it changed.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		if (transform.localScale.x < 1)
			transform.localScale = Vector3.one;

		OrderItem.OnClickAction -= onItemSelect;
		OrderItem.RequestNewOrderVO -= onReloadComplete;

		Stock.OnStockUpdate -= UpdateSelectOrder;
		Timer.OnTick -= Tick;

		ClearSprite();
		base.CloseWindow(CascadeClose);
		Model.CallChangeEvent();
	}

	void ClearSprite()
	{
		// The UI reference is dropped before the asset is unloaded.
		_QuestPicture.sprite2D = null;
		Resources.UnloadAsset(loadedPersonageSprite);
	}

	/// <summary>
	/// Loads the picture by id, e.g. 7 gives "BigSprites/Quests/QuestPic_7"; locked and inactive
	/// slots pass 0. Each call overwrites loadedPersonageSprite, which is why callers run
	/// ClearSprite first.
	/// </summary>
	public void UpdatePersonage(int personageID)
	{
		string path = "BigSprites/Quests/QuestPic_" + personageID;
		loadedPersonageSprite = Resources.Load<Sprite>(path);
		_QuestPicture.sprite2D = loadedPersonageSprite;
	}

	/// <summary>
	/// Puts the order into cooldown: reloadCompleteTime becomes now plus reloadTime, e.g. 1000 +
	/// 600 = 1600. The panel is then refreshed and the model notified.
	/// </summary>
	public void OnCancelOrderClick()
	{
		_selectedItem.OrderVO.state = OrderState.inactive;
		_selectedItem.OrderVO.reloadCompleteTime = UnixTime.instance.GetNowTime() + _selectedItem.OrderVO.reloadTime;
		_RequiredLabel.text = Lang.localeDictionary["flash:1505983688226"];
		_selectedItem.updateItemToState();
		onItemSelect(_selectedItem);
		_selectedItem.StartFallAnim();
		Model.CallChangeEvent();
	}
}
