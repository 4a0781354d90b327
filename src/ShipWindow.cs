/*
 * Shows two grids of draggable items, one for the stock and one for the ship hold, and moves
 * counts between Stock and the scene's shipSidAndCount as items are dropped. Two dictionaries map
 * each sid to its grid object, so counts can be updated in place, and a whole-stack move carries
 * the object from one map to the other. OpenWindow runs Initialization, which syncs both grids
 * with the data. The add methods keep backPackValue, quest progress and the capacity label in
 * step. CloseWindow saves the click counter and undoes any highlight made through OnHelp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SaveManagerNamespace;
using GameDataModel;

public class ShipWindow : Window
{
	/// <summary>
	/// These colliders are disabled on every close and come back on only through
	/// EnableCloseColliders.
	/// </summary>
	public Collider[] closeColliders;
	public TweenPosition shipTween, stockTween;
	public GameObject shipItemPrefab;
	
	/// <summary>
	/// draggedObject must point at the item being moved before either add method or ReturnItem
	/// runs, since they read, re-tag and reposition it.
	/// </summary>
	public GameObject draggedObject, stockDropContainer, shipDropContainer, greenArrows;
	
	public UILabel shipTitleLabel, stockTitleLabel, flyLabel, shipCapacityLabel, aleartLabel, upgradeButtonLabel;
	public GameObject upgradeButton;
	
	public UIScrollView shipScroll, stockScroll;
	public GameObject unloadButtonObj;

	public UIGrid shipGrid, stockGrid;
	
	/// <summary>
	/// Each sid maps to the one object showing it in that grid; whole-stack moves transfer the
	/// object between the two maps instead of creating a new one.
	/// </summary>
	private Dictionary<int, GameObject> stockSidAndGo = new Dictionary<int, GameObject>();
	private Dictionary<int, GameObject> shipSidAndGo = new Dictionary<int, GameObject>();

	/// <summary>
	/// Set by Highlight and cleared in CloseWindow, which puts back oldSortOrder.
	/// </summary>
	private ShipItem highlightedStockItem;
	private int oldSortOrder = -1;

	/// <summary>
	/// Counts travel-button clicks; it is loaded from prefs in Initialization and written back in
	/// CloseWindow.
	/// </summary>
	public int clickCount;
	
	void Start()
	{
		// Custom sorting, switched on while an item is highlighted, goes through
		// Helper.SortUIGrid.
		stockGrid.onCustomSort = Helper.SortUIGrid;
		
		//Locale
		shipTitleLabel.text = Lang.localeDictionary["flash:1408027518943"];
		stockTitleLabel.text = Lang.localeDictionary["flash:1382952379767"];
		upgradeButtonLabel.text = Lang.localeDictionary["flash:1393580216438"];
		aleartLabel.text = Lang.localeDictionary["flash:1418642098384"];
		flyLabel.text = Lang.localeDictionary["flash:1382952380219"];
	}

	public void Initialization(bool needButonShine = false)
	{
		// Copies the saved level into the static BackPack field before recomputing, so the limit
		// matches the user's stored level.
		BackPack.packLevel = UserControllerManager.instance.backPackLevel;
		BackPack.RefreshCapacity();
		shipCapacityLabel.text = Stock.instance.backPackValue + "/" + Stock.instance.backPackLimit;

		stockGrid.sorting = UIGrid.Sorting.Alphabetic;
		// The fly label's parent is hidden in the treasure island world and shown elsewhere.
		NGUITools.SetActive(flyLabel.transform.parent.gameObject, !WorldManager.instance.IsTreasureIslandWorld);

		//Initialize stock window
		foreach (KeyValuePair<int, int> sidAndCount in Stock.instance.GetStock(false))
		{
			// Currency sids are skipped in both worlds, so they never get a stock object.
			if (WorldManager.instance.IsTreasureIslandWorld)
			{
				if (Stock.IsCurrency(sidAndCount.Key))
				{
					continue;
				}
			}
			else
			{
				if (Stock.IsCurrency(sidAndCount.Key))
				{
					continue;
				}
			}

			// Existing objects are updated, or destroyed once their count is zero; new ones are
			// made only for nonzero counts, so reopening the window does not duplicate objects.
			if (stockSidAndGo.ContainsKey(sidAndCount.Key))
			{
				if (sidAndCount.Value == 0)
				{
					Destroy(stockSidAndGo[sidAndCount.Key]);
					stockSidAndGo.Remove(sidAndCount.Key);
				}
				else
				{
					GameObject go = stockSidAndGo[sidAndCount.Key];
					ShipItem si = go.GetComponent<ShipItem>();
					
					si.count = sidAndCount.Value;
					si.countLabel.text = sidAndCount.Value.ToString();
				}
			}
			else
			{
				if (sidAndCount.Value != 0)
				{
					GameObject go = NGUITools.AddChild(stockGrid.gameObject, shipItemPrefab);
					// The tag tells ReturnItem which container the item belongs back in.
					go.tag = "StockContainer";
					ShipItem si = go.GetComponent<ShipItem>();
					
					si.sid = sidAndCount.Key;
					si.count = sidAndCount.Value;
					
					stockSidAndGo.Add(sidAndCount.Key, go);
				}
			}
		}
		stockGrid.repositionNow = true;
		
		//Initialize ship window
		foreach (KeyValuePair<int, int> sidAndCount in SceneGameDataManager.instance.shipSidAndCount.GetDictionary(false))
		{
			// Zero counts are skipped before the lookup, so this loop does not remove ship
			// objects; removal happens in AddToStockFromShipHold.
			if (sidAndCount.Value == 0)
			{
				continue;
			}

			if (shipSidAndGo.ContainsKey(sidAndCount.Key))
			{
				if (sidAndCount.Value == 0)
				{
					Destroy(shipSidAndGo[sidAndCount.Key]);
					shipSidAndGo.Remove(sidAndCount.Key);
				}
				else
				{
					GameObject go = shipSidAndGo[sidAndCount.Key];
					ShipItem si = go.GetComponent<ShipItem>();
					
					si.count = sidAndCount.Value;
					si.countLabel.text = sidAndCount.Value.ToString();
				}
			}
			else
			{
				if (sidAndCount.Value != 0)
				{
					GameObject go = NGUITools.AddChild(shipGrid.gameObject, shipItemPrefab);
					go.tag = "ShipContainer";
					ShipItem si = go.GetComponent<ShipItem>();
					
					si.sid = sidAndCount.Key;
					si.count = sidAndCount.Value;
					
					shipSidAndGo.Add(sidAndCount.Key, go);
				}
			}
		}
		shipGrid.repositionNow = true;
		
		// The alert label is shown only while the hold grid has no children.
		if (shipGrid.GetChildList().Count == 0)
		{
			NGUITools.SetActive(aleartLabel.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(aleartLabel.gameObject, false);
		}
		
		// Scrolling turns on only past six items; e.g. seven stock entries enable the stock
		// scroll, six leave it off.
		if (stockGrid.GetChildList().Count > 6)
		{
			stockScroll.enabled = true;
		}
		else
		{
			stockScroll.enabled = false;
		}

		if (shipGrid.GetChildList().Count > 6)
		{
			shipScroll.enabled = true;
		}
		else
		{
			shipScroll.enabled = false;
		}

		// The cast assumes the prefs value is stored as an int.
		clickCount = (int)PrefsManager.GetObj(PrefsTypes.NeedShineCount);
	}
	
	public void ArrowsOn()
	{
		NGUITools.SetActive(greenArrows, true);
		// The arrows pop in from zero scale with an elastic ease over 0.8 seconds.
		iTween.ScaleFrom(greenArrows, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutElastic, "time", .8f));
	}
	
	/// <summary>
	/// Moves count of sid from the stock into the hold. It raises shipSidAndCount and backPackValue
	/// by count, reports two load quest actions, takes the amount from the stock, and then updates
	/// the grid objects and the capacity label.
	/// </summary>
	public void AddToShipHoldFromStock(int sid, int count)
	{
		if (SceneGameDataManager.instance.shipSidAndCount.ContainsKey(sid))
		{
			if (Stock.instance.backPackValue + count > Stock.instance.backPackLimit)
			{
				SceneGameDataManager.instance.shipSidAndCount[sid] += count;
				Stock.instance.backPackValue += count;

			}
			else
			{
				SceneGameDataManager.instance.shipSidAndCount[sid] += count;
				Stock.instance.backPackValue += count;
			}
		}
		else
		{
			SceneGameDataManager.instance.shipSidAndCount.Add(sid, count);
			Stock.instance.backPackValue += count;

		}
		
		QuestManager.instance.CheckAction("user", "load", 816, count, 0);
		QuestManager.instance.CheckAction("user", "load", sid, count, 0);
		
		// The stock is reduced after the hold update, so the GetStock reads below see what is
		// left; e.g. stock 5, drag 3 leaves 2.
		Stock.instance.Take(sid, count, null);
		
		ShipItem si = draggedObject.GetComponent<ShipItem>();
		
		if (shipSidAndGo.ContainsKey(sid))
		{
			ShipItem siForStock = shipSidAndGo[sid].GetComponent<ShipItem>();
			
			// If stock remains, the dragged object keeps showing the rest and snaps back to the
			// stock container; if not, the stock object is destroyed and the ship object alone
			// shows the new hold total.
			if(Stock.instance.GetStock(false)[sid] > 0)
			{
				siForStock.count = SceneGameDataManager.instance.shipSidAndCount[sid];
				siForStock.countLabel.text = SceneGameDataManager.instance.shipSidAndCount[sid].ToString();
				
				si.count = Stock.instance.GetStock(false)[sid];
				si.countLabel.text = Stock.instance.GetStock(false)[sid].ToString();
				
				draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(stockDropContainer);
				shipGrid.repositionNow = true;
			}
			else
			{
				Destroy(stockSidAndGo[sid]);
				stockSidAndGo.Remove(sid);
				
				siForStock.count = SceneGameDataManager.instance.shipSidAndCount[sid];
				siForStock.countLabel.text = SceneGameDataManager.instance.shipSidAndCount[sid].ToString();
				
				shipGrid.repositionNow = true;
			}
		}
		else
		{
			// With no ship object yet, a partial move creates one. Moving the whole stack instead
			// moves the dragged object from the stock map to the ship map and re-tags it; e.g.
			// dragging all 4 of a sid turns that object into the hold entry showing 4.
			if (Stock.instance.GetStock(false)[sid] > 0)
			{
				GameObject go = NGUITools.AddChild(shipGrid.gameObject, shipItemPrefab);
				go.tag = "ShipContainer";
				ShipItem siForShip = go.GetComponent<ShipItem>();
				
				siForShip.sid = sid;
				siForShip.count = SceneGameDataManager.instance.shipSidAndCount[sid];
				
				shipSidAndGo.Add(sid, go);
				
				si.count = Stock.instance.GetStock(false)[sid];
				si.countLabel.text = Stock.instance.GetStock(false)[sid].ToString();
				
				draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(stockDropContainer);
				shipGrid.repositionNow = true;
			}
			else
			{
				stockSidAndGo.Remove(sid);
				shipSidAndGo.Add(sid, draggedObject);

				si.count = SceneGameDataManager.instance.shipSidAndCount[sid];
				si.countLabel.text = SceneGameDataManager.instance.shipSidAndCount[sid].ToString();

				draggedObject.tag = "ShipContainer";
			}
		}

		if (aleartLabel.gameObject.activeInHierarchy)
		{
			NGUITools.SetActive(aleartLabel.gameObject, false);
		}

		if (stockGrid.GetChildList().Count > 6)
		{
			stockScroll.enabled = true;
		}
		else
		{
			stockScroll.enabled = false;
		}

		if(shipGrid.GetChildList().Count > 6)
		{
			shipScroll.enabled = true;
		}
		else
		{
			shipScroll.enabled = false;
		}
		
		shipCapacityLabel.text = Stock.instance.backPackValue + "/" + Stock.instance.backPackLimit;
	}
	
	/// <summary>
	/// Reverse of AddToShipHoldFromStock. It adds to the stock, reports two unload quest actions
	/// and lowers the hold count, then keeps or removes grid objects depending on what is left in
	/// the hold.
	/// </summary>
	public void AddToStockFromShipHold(int sid, int count)
	{
		Stock.instance.Add(sid, count);
		
		QuestManager.instance.CheckAction("user", "unload", sid, count, 0);
		QuestManager.instance.CheckAction("user", "unload", 789, count, 0);
		
		// The hold count never goes below zero; e.g. a hold of 3 unloaded by 3 becomes 0, and the
		// ship object is removed further down.
		if (SceneGameDataManager.instance.shipSidAndCount[sid] - count <= 0)
		{
			SceneGameDataManager.instance.shipSidAndCount[sid] = 0;
			Stock.instance.backPackValue -= count;
		}
		else
		{
			SceneGameDataManager.instance.shipSidAndCount[sid] -= count;
			Stock.instance.backPackValue -= count;
		}


		if (stockSidAndGo.ContainsKey(sid))
		{
			// A partial unload keeps the dragged ship object, sends it back to the ship container
			// and refreshes the existing stock object; a full unload destroys the ship object.
			if(SceneGameDataManager.instance.shipSidAndCount[sid] > 0)
			{
				stockSidAndGo[sid].GetComponent<ShipItem>().count = Stock.instance.GetStock(false)[sid];
				stockSidAndGo[sid].GetComponent<ShipItem>().countLabel.text = Stock.instance.GetStock(false)[sid].ToString();
				
				draggedObject.GetComponent<ShipItem>().count = SceneGameDataManager.instance.shipSidAndCount[sid];
				draggedObject.GetComponent<ShipItem>().countLabel.text = SceneGameDataManager.instance.shipSidAndCount[sid].ToString();
				
				draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(shipDropContainer);
				stockGrid.repositionNow = true;
			}
			else
			{
				Destroy(shipSidAndGo[sid]);
				shipSidAndGo.Remove(sid);
				
				stockSidAndGo[sid].GetComponent<ShipItem>().count = Stock.instance.GetStock(false)[sid];
				stockSidAndGo[sid].GetComponent<ShipItem>().countLabel.text = Stock.instance.GetStock(false)[sid].ToString();
				
				stockGrid.repositionNow = true;
			}
		}
		else
		{
			MaterialsDataModel materials = GameData.GetModel<MaterialsDataModel>();

			if(SceneGameDataManager.instance.shipSidAndCount[sid] > 0)
			{
				GameObject go = NGUITools.AddChild(stockGrid.gameObject, shipItemPrefab);
				go.tag = "StockContainer";

				// Outside the treasure island world, a material whose Mtype is 4 gets no stock
				// object, so the new one is destroyed and never registered.
				if (materials.Contains(sid) && materials.GetMaterial(sid).Mtype == 4 && !WorldManager.instance.IsTreasureIslandWorld)
				{
					Destroy(go);
				}
				else
				{
					ShipItem siForStock = go.GetComponent<ShipItem>();
					
					siForStock.sid = sid;
					siForStock.count = Stock.instance.GetStock(false)[sid];

					stockSidAndGo.Add(sid, go);	
				}

				draggedObject.GetComponent<ShipItem>().count = SceneGameDataManager.instance.shipSidAndCount[sid];
				draggedObject.GetComponent<ShipItem>().countLabel.text = SceneGameDataManager.instance.shipSidAndCount[sid].ToString();
				
				draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(shipDropContainer);
				stockGrid.repositionNow = true;
			}
			else
			{
				// A full unload drops the ship object for such materials. For any other sid, the
				// dragged object moves into the stock map, is re-tagged and snaps into the stock
				// container.
				if (materials.Contains(sid) && materials.GetMaterial(sid).Mtype == 4 && !WorldManager.instance.IsTreasureIslandWorld)
				{
					Destroy(shipSidAndGo[sid]);
					shipSidAndGo.Remove(sid);
					
					stockGrid.repositionNow = true;
				}
				else
				{
					shipSidAndGo.Remove(sid);
					stockSidAndGo.Add(sid, draggedObject);

					draggedObject.GetComponent<ShipItem>().count = Stock.instance.GetStock(false)[sid];
					draggedObject.GetComponent<ShipItem>().countLabel.text = Stock.instance.GetStock(false)[sid].ToString();

					draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(stockDropContainer);
					draggedObject.tag = "StockContainer";
					
					stockGrid.repositionNow = true;
				}
			}
		}

		if (shipGrid.GetChildList().Count == 0)
		{
			NGUITools.SetActive(aleartLabel.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(aleartLabel.gameObject, false);
		}

		if (stockGrid.GetChildList().Count > 6)
		{
			stockScroll.enabled = true;
		}
		else
		{
			stockScroll.enabled = false;
		}
		
		if(shipGrid.GetChildList().Count > 6)
		{
			shipScroll.enabled = true;
		}
		else
		{
			shipScroll.enabled = false;
		}
		
		shipCapacityLabel.text = Stock.instance.backPackValue + "/" + Stock.instance.backPackLimit;
	}
	
	public void OpenUpgradeWindow()
	{
		SoundManager.Instance.PlaySingle("Click");
		upgradeButton.GetComponent<TweenScale>().enabled = false;
		
		Hashtable contentParams = new Hashtable();
		
		// The upgrade window gets its level table from the same storage entry that RefreshCapacity
		// reads, and calls BackPack.UpgradeBackPack on upgrade.
		DevelData backPackLevels = new DecorJsonParserHelper(GameData.instance.jsonData["storage"]["765"]).GetDevelFromJson();
		
		contentParams.Add("data", backPackLevels);
		contentParams.Add("isBackPack", true);
		contentParams.Add("onUpgrade", (System.Action)BackPack.UpgradeBackPack);
		WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.OverOtherWindows, contentParams);
	}
	
	public void OpenTravelWindow()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Each travel click raises the counter that CloseWindow saves.
		clickCount++;
		CloseWindow();
		WindowManager.instance.AddWindowToQueue(WindowUtility.travelWindow, WindowPriority.Normal, null);
	}
	
	public void ReturnItem()
	{
		// The tag picks the container: ship items return to the ship drop container, stock items
		// to the stock one.
		if (draggedObject.tag == "ShipContainer")
		{
			draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(shipDropContainer);
			stockGrid.repositionNow = true;
		}
		else
		{
			draggedObject.GetComponent<ShipDragDropItem>().SetToContainer(stockDropContainer);
			shipGrid.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Removes only the map entry; the object itself stays in the grid.
	/// </summary>
	public void RemoveFromStockSidAndGo(int sid)
	{
		if (stockSidAndGo.ContainsKey(sid))
		{
			stockSidAndGo.Remove(sid);
		}
	}
	
	public void EnableCloseColliders ()
	{
		foreach (Collider coll in closeColliders)
		{
			coll.enabled = true;
		}
	}
	
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id, contentParams);
		// needButtonShine falls back to false when absent; a present value must be a bool or the
		// cast throws.
		if (contentParams != null && contentParams.ContainsKey("needButtonShine"))
		{
			Initialization((bool) contentParams["needButtonShine"]);
		}
		else
		{
			Initialization(false);
		}
		
		// Both panels restart their slide-in tweens from the beginning on every open.
		shipTween.ResetToBeginning();
		stockTween.ResetToBeginning();
		
		shipTween.PlayForward();
		stockTween.PlayForward();
		
		// The upgrade button hides once the level reaches the number of entries in the devel obj
		// list, or in the treasure island world; e.g. with three entries it hides at level 3, and
		// the unload button moves to the center.
		if (UserControllerManager.instance.backPackLevel >= GameData.instance.jsonData["storage"]["765"]["devel"]["obj"].Count || WorldManager.instance.IsTreasureIslandWorld)
		{
			NGUITools.SetActive(upgradeButton, false);
			unloadButtonObj.transform.localPosition = new Vector3(0, -312, 0);
		}
		else
		{
			NGUITools.SetActive(upgradeButton, true);
			unloadButtonObj.transform.localPosition = new Vector3(104.1f, -312, 0);
		}
		
		// Removes any iTween component on the window object.
		Destroy(GetComponent<iTween>());
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		// The click count is saved here so the next Initialization can read it back.
		PrefsManager.SetObj(PrefsTypes.NeedShineCount, clickCount);
		// Undoes a highlight: alphabetic stock sorting comes back, the glow is hidden and the
		// saved sort order is put back.
		if (highlightedStockItem != null)
		{
			stockGrid.sorting = UIGrid.Sorting.Alphabetic;
			highlightedStockItem.glowControl.IsVisible = false;
			highlightedStockItem.SortOrder = oldSortOrder;
			highlightedStockItem = null;
		}

		if (WorldManager.instance.IsTreasureIslandWorld)
		{
			PowderController.instance.UpdateCounterLabel();
		}

		NGUITools.SetActive(greenArrows, false);
		
		foreach (Collider coll in closeColliders)
		{
			coll.enabled = false;
		}
	}
	
	/// <summary>
	/// Sums every hold count, so entries left at zero by unloading still count as empty.
	/// </summary>
	public bool IsHoldEmpty()
	{
		int totalCount = 0;
		foreach (int key in SceneGameDataManager.instance.shipSidAndCount.Keys)
		{
			totalCount += SceneGameDataManager.instance.shipSidAndCount[key];
		}
		
		if (totalCount == 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// loadToShip picks the side to search: true looks in the stock map, false in the ship map. The
	/// entry with the target sid is then highlighted.
	/// </summary>
	public void OnHelp(int tarSid, bool loadToShip)
	{
		Dictionary<int, GameObject> tmpPair;
		
		if (!loadToShip)
		{
			tmpPair = shipSidAndGo;
		}
		else
		{
			tmpPair = stockSidAndGo;
		}

		foreach (KeyValuePair<int, GameObject> sidAndGo in tmpPair)
		{
			ShipItem item = sidAndGo.Value.GetComponent<ShipItem>();
			if (item != null)
			{
				if (sidAndGo.Key == tarSid)
				{
					StartCoroutine(Highlight(item, loadToShip));
					break;
				}
			}
		}
	}

	public IEnumerator Highlight(ShipItem item, bool loadToship)
	{

		// Highlighting begins after a 0.01 second delay rather than in the calling frame.
		yield return new WaitForSeconds(.01f);

			highlightedStockItem = item;
			oldSortOrder = highlightedStockItem.SortOrder;
			// The item's order is set to 0, and its old value is kept for CloseWindow to put back.
			highlightedStockItem.SortOrder = 0;

		if(loadToship)
		{
			// Only the grid on the chosen side switches to custom sorting and scrolls back to its
			// start.
			stockGrid.sorting = UIGrid.Sorting.Custom;
			stockGrid.repositionNow = true;
			
			stockScroll.ResetPosition();
		}
		else
		{
			shipGrid.sorting = UIGrid.Sorting.Custom;
			shipGrid.repositionNow = true;
			
			shipScroll.ResetPosition();
		}
			highlightedStockItem.glowControl.IsVisible = true;
	}

	public void MoveAllToStock()
	{
		SoundManager.Instance.PlaySingle("Click");
		
		// The hold is copied first, so the loop never enumerates a collection that
		// AddToStockFromShipHold changes while it runs.
		Dictionary<int, int> localdict = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> kvp in SceneGameDataManager.instance.shipSidAndCount.GetDictionary(false))
		{
			localdict.Add(kvp.Key, kvp.Value);
		}
		
		foreach (KeyValuePair<int, int> sidAndCount in localdict)
		{
			if (sidAndCount.Value >0)
			{
				GameObject it = null;
				// draggedObject is pointed at each ship object in turn because
				// AddToStockFromShipHold reads it; it stays null when the sid has no ship object.
				shipSidAndGo.TryGetValue(sidAndCount.Key, out it);
				draggedObject = it;
				AddToStockFromShipHold(sidAndCount.Key, sidAndCount.Value);
			}
		}
	}
}
