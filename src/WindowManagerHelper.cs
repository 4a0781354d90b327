/*
 * Builds string-keyed Hashtable parameters and queues game windows through WindowManager:
 * purchase, bank, simple message, stock, confirm, speed-up, hold, zone and sale windows. Texts
 * come from Lang.localeDictionary or Lang.GetTitle, a few sids get fixed views and messages, and
 * sids 2 and 3 are routed to the bank. OpenPurchaseWindow and OpenSimpleWindow build a table only
 * when none is passed and otherwise use the caller's as given. OpenSimpleAndPurchaseWindows queues
 * a simple window, adds the stock window when productors are in stock, and hands SimpleWindow the
 * sid and priority for its purchase step.
 */
using System.Collections;
using System.Collections.Generic;
using GameDataModel;

public class WindowManagerHelper {

    private StorageDataModel _gameData;
    public const int NOT_OPEN_CONFIRM_5 = 1000;
    /// <summary>
    /// Fetches the StorageDataModel on first use and keeps it in _gameData for later calls.
    /// </summary>
    private StorageDataModel gameData
    {
        get
        {
            return _gameData = ((_gameData == null) ? (GameData.GetModel<GameDataModel.StorageDataModel>()) : _gameData);
        }
    }

    #region METHODS
    /// <summary>
    /// Sids 5, 4, 180, 100 and 109 get fixed view names and messages; any other sid falls back to
    /// its MaterialsData entry.
    /// </summary>
    public void OpenPurchaseWindow(int sid, WindowPriority priority = WindowPriority.Normal, Hashtable table = null)
	{
		if (table == null)
		{
			table = new Hashtable();

			switch (sid)
			{
			case 5:
				table.Add("view", "jam");
                table.Add("title", Lang.GetTitle(5));
				table.Add("message", Lang.localeDictionary["flash:1521712018607"]);
				break;
			case 4:
                table.Add("view", "fantasy");
                table.Add("title", Lang.GetTitle(4));
				table.Add("message", Lang.localeDictionary["flash:1526478478542"]);
				
				// The extra message is added only when the stock count is zero or below.
				if(Stock.instance.GetMaterialCount(4) <= 0)
					table.Add("additionalMessage", Lang.localeDictionary["flash:1501770764839"]);
				break;
			case 180:
                table.Add("view", "guestfantasy");
                table.Add("title", Lang.GetTitle(180));
                table.Add("message", Lang.localeDictionary["flash:1526479575559"]);
				
				if(Stock.instance.GetMaterialCount(180) <= 0)
					table.Add("additionalMessage", Lang.localeDictionary["flash:1382952379907"]);
				break;
            case 100:
                table.Add("view", "water");
                table.Add("title", Lang.GetTitle(100));
                table.Add("message", Lang.localeDictionary["flash:1477932332732"]);
                break;
			case 109:
				table.Add("view", "leika");
				table.Add("title", Lang.GetTitle(109));
				table.Add("message", Lang.localeDictionary["flash:1477932332732"]);
				break;
			default:
				MaterialsData material = GameData.GetModel<GameDataModel.MaterialsDataModel>().GetMaterial(sid);
				// The material's Title is a locale key, resolved here; Preview is the view identifier.
				table.Add("view", material.Preview);
				table.Add("title", Lang.localeDictionary[material.Title]);
				break;
			}
		}

		// Runs whether or not the table was built here; sids 2 and 3 match no case above, so a
		// built table already holds material view and title before the currency key is added.
		switch (sid)
		{
		case 2:
		case 3:
			string currency = sid == 2 ? "Coins" : "Gems";
			table.Add("currency", currency);
			// Pending windows are dropped before the bank window is queued with the caller's
			// priority.
			WindowManager.instance.ClearQueue();
			WindowManager.instance.AddWindowToQueue(WindowUtility.bankWindow, priority, table);
			break;
		default:
			// A purchase window already queued is not queued again, and the new table is then
			// discarded.
			if (!WindowManager.instance.IsWindowInQueue(WindowUtility.purchaseWindow))
			{
				WindowManager.instance.AddWindowToQueue(WindowUtility.purchaseWindow, priority, table);
			}
			break;
		}
	}

	/// <summary>
	/// Returns at once if a simple window is queued, even with a supplied table. windowType is read
	/// only for sids without a case of their own; cases that call Clear replace the generic title,
	/// the others keep it and add a message, and an unlisted windowType leaves only the title.
	/// </summary>
	public void OpenSimpleWindow(int sid = 0, WindowPriority priority = WindowPriority.Normal, Hashtable table = null, SimpleWindowType windowType = SimpleWindowType.Default)
	{
		if (WindowManager.instance.IsWindowInQueue(WindowUtility.simpleWindow))
			return;
		if (table == null)
		{
			table = new Hashtable();
			table.Add("title", Lang.localeDictionary["flash:1494509097677"]);
			switch (sid)
			{
			case 5:
				table.Add("message", Lang.localeDictionary["flash:1477932856873"]);
				break;
			case 4:
				table.Add("message", Lang.localeDictionary["storage:4:description"]);
				break;
			case 2:
				table.Add("message", Lang.localeDictionary["flash:1382952379746"]);
				break;
			case 3:
				table.Add ("message", Lang.localeDictionary["flash:1382952379749"]);
				break;
            case 180:
                table.Add("message", Lang.localeDictionary["flash:1382952379907"]);
                break;
            case 100:
                table.Add("message", Lang.localeDictionary["flash:1477932332732"]);
                break;
			default:
				if (windowType == SimpleWindowType.Default)
                { 
                    // A sid known to storage gets its title appended after a space; an unknown sid
                    // gets the bare generic message.
                    if (gameData.Contains(sid))
                    {
                        table.Add("message", Lang.localeDictionary["flash:1477932342555"] + " " + gameData.GetData(sid).Title);
                    }
                    else
                    {
                        table.Add("message", Lang.localeDictionary["flash:1477932342555"]);
                    }
                }
				else
				{
                    // This local model shadows the cached gameData property inside the block.
                    StorageDataModel gameData = GameData.GetModel<GameDataModel.StorageDataModel>();
					switch (windowType)
					{
					case SimpleWindowType.BirdsHelp:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1404809873565"]);
						table.Add("message", Lang.localeDictionary["quests:353:missions:1:description"]);
						break;
					case SimpleWindowType.Territory:
						table.Add("message", Lang.localeDictionary["flash:1382952379745"]);
						break;
					case SimpleWindowType.LevelCraft:
					case SimpleWindowType.LevelPlant:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1477577124581"]);
						table.Add("message", windowType == SimpleWindowType.LevelCraft ? Lang.localeDictionary["flash:1477577350619"] : Lang.localeDictionary["flash:1477577134068"]);
						// incomeSprite is set here only for sids known to storage, while the Shop
						// case sets it for any sid.
						if (gameData.Contains(sid))
						{
							table.Add("incomeSprite", sid.ToString());
						}
						break;
					case SimpleWindowType.Gift:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1478015746994"]);
						break;
					case SimpleWindowType.Stock:
						table.Add("message", Lang.localeDictionary["flash:1478013075052"]);
						break;
					case SimpleWindowType.Shop:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1382952379765"]);
						table.Add("message", Lang.localeDictionary["flash:1382952379970"]);
						table.Add("incomeSprite", sid.ToString());
						break;
					case SimpleWindowType.Update:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1476959403791"]);
						break;
					case SimpleWindowType.WindowError:
						table.Add("message", Lang.localeDictionary["flash:1482768979666"]);
						break;
					case SimpleWindowType.ClearCache:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1482426293195"]);
						break;
					case SimpleWindowType.Reload:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1482426349314"]);
						break;
					case SimpleWindowType.MessageCallback:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message",  Lang.localeDictionary["flash:1484123078428"]);
						break;
					case SimpleWindowType.MessageDelay:
						table.Add("message", Lang.localeDictionary["flash:1484125452692"]);
						break;
					case SimpleWindowType.WrongMail:
						table.Add("message", Lang.localeDictionary["flash:1484125322612"]);
						break;
					case SimpleWindowType.InventoryIsFull:
						table.Add("message", Lang.localeDictionary["flash:1484153386071"]);
						break;
					case SimpleWindowType.Error:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1484122989406"]);
						break;
					case SimpleWindowType.NotFound:
						table.Clear ();
						table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
						table.Add("message", Lang.localeDictionary["flash:1507732688227"]);
						break;
					}
				}
				break;
			
			}//switch
		}
		WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, priority, table);
	}

	/// <summary>
	/// WindowPriority.Count stands for no priority given: it becomes Normal on an empty queue,
	/// otherwise OverOtherWindows for sids 2 and 3 and High for the rest.
	/// </summary>
	public void OpenSimpleAndPurchaseWindows(int sid = 0, WindowPriority simplePriority = WindowPriority.Count)
	{	
		if (simplePriority == WindowPriority.Count)
		{
			if (WindowManager.instance.IsQueueEmpty())
				simplePriority = WindowPriority.Normal;
			else
			{
				if (sid == 2 || sid == 3)
					simplePriority = WindowPriority.OverOtherWindows;
				else
					simplePriority = WindowPriority.High;
			}
		}
		// Stays OverOtherWindows unless some productor is in stock, which lowers it to High.
		WindowPriority purchasePriority = WindowPriority.OverOtherWindows;

		// all resources
		OpenSimpleWindow(sid, simplePriority);

		// productors
		List<int> productorsArray = new List<int>();
		if(GameData.GetModel<GameDataModel.MaterialProductorsDataModels>().Contains(sid)){
			productorsArray = GameData.GetModel<GameDataModel.MaterialProductorsDataModels>().GetMaterialProductors(sid).Productors;
		}

		foreach(int productorSid in productorsArray)
		{
			// For each productor held in stock, the stock window is queued at High unless it is
			// already open.
			if(Stock.instance.CheckMaterial(productorSid))
			{
				if(!WindowManager.instance.IsWindowOpen(WindowUtility.stockWindow))
				{
					WindowManager.instance.AddWindowToQueue(WindowUtility.stockWindow, WindowPriority.High);
				}
				
				StockWindowController window = WindowManager.instance.GetWindow<StockWindowController>(WindowUtility.stockWindow);
				purchasePriority = WindowPriority.High;
			}
		}

		// Called even when OpenSimpleWindow returned early because a simple window was already
		// queued, so the existing SimpleWindow instance gets these parameters.
		SimpleWindow.instance.SetPurchaseActionParams(sid, purchasePriority);
	}

	/// <summary>
	/// Queued above other windows; the delegate is stored as given, null included.
	/// </summary>
	public void OpenConfirmWindow(int sid = 3, int count = 1, ConfirmWindow.ConfirmWindowDelegate confirmDelegate = null)
	{
		Hashtable table = new Hashtable();
		table.Add("sid", sid);
		table.Add("count", count);
		table.Add("delegate", confirmDelegate);

		WindowManager.instance.AddWindowToQueue(WindowUtility.confirmWindow, WindowPriority.OverOtherWindows, table);
	}


	/// <summary>
	/// Start and finish times are passed to the speed window unchanged.
	/// </summary>
	public void OpenSpeedWindow(int startTime, int finishTime)
	{
		Hashtable table = new Hashtable();
		table.Add("startTime", startTime);
		table.Add("finishTime", finishTime);
		WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindow, WindowPriority.Normal, table);
	}

    /// <summary>
    /// Same as OpenSpeedWindow on the extended window, plus an optional onSpeedUp callback stored
    /// even when null.
    /// </summary>
    public void OpenSpeedWindowExtended(int startTime, int finishTime, System.Action onSpeedUp = null)
    {
        Hashtable table = new Hashtable();
        table.Add("startTime", startTime);
        table.Add("finishTime", finishTime);
        table.Add("onSpeedUp", onSpeedUp);
        WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindowExtended, WindowPriority.Normal, table);
    }

    /// <summary>
    /// Queues a hold window with one localized OK button and the sid as a string spriteId (0 gives
    /// "0"). The callback is attached only after queuing, to whatever GetWindow returns at that
    /// point.
    /// </summary>
    public void CreateHoldWindow(string title ,string message, HoldWindow.closeDelegate del, int sid = 0)
	{
		ButtonHoldWindow[] buttons = new ButtonHoldWindow[1];
		buttons[0] = new ButtonHoldWindow(Lang.localeDictionary["flash:1382952380242"], SimpleArgs.button.OK);

		Hashtable table = new Hashtable();
		table.Add("title", title);
		table.Add("message", message);
		table.Add("buttons", buttons);
		table.Add("spriteId", sid.ToString());

		WindowManager.instance.AddWindowToQueue(WindowUtility.holdWindow, WindowPriority.Normal, table);

		HoldWindow window = WindowManager.instance.GetWindow(WindowUtility.holdWindow) as HoldWindow;
		window.AddCallback(del);
	}

	/// <summary>
	/// Like the currency branch of OpenPurchaseWindow, but always above other windows and with only
	/// the currency key.
	/// </summary>
	public void OpenBankWindowFull(string currency)
	{
		Hashtable table = new Hashtable();
		table.Add("currency", currency);
		WindowManager.instance.ClearQueue();
		WindowManager.instance.AddWindowToQueue(WindowUtility.bankWindow, WindowPriority.OverOtherWindows, table);
	}

    /// <summary>
    /// The first required zone that exists in ZonesDataModel but is missing from
    /// zonesDataIdAndWorld queues a simple window with this zone's title and ends the call.
    /// Requirements unknown to the model are skipped. If none blocks, the open-zone window gets the
    /// sid as a string.
    /// </summary>
    public void OpenZoneWindow(int clickedZoneSid)
    {
		GameDataModel.ZoneData zone = GameData.GetModel<GameDataModel.ZonesDataModel>().GetZone(clickedZoneSid);
        
		foreach (KeyValuePair<int, int> kvp in zone.require)
		{
			if (GameData.GetModel<GameDataModel.ZonesDataModel>().Contains(kvp.Key))
			{
                if (WorldManager.instance.zonesDataIdAndWorld.ContainsKey(kvp.Key))
                {
                    continue;
                }
                else
                {
                    var stitle = zone.Title;
					var tempTable = new Hashtable();
					tempTable.Add("title", stitle);
					tempTable.Add("message", Lang.localeDictionary["flash:1382952380332"]);
					Hashtable tableSimple = tempTable;
                    WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, WindowPriority.Normal, tableSimple);
                    return;
                }
			}
		}
        
		var temp = new Hashtable();
		temp.Add("zoneSid", clickedZoneSid.ToString());
		Hashtable table = temp;
        WindowManager.instance.AddWindowToQueue(WindowUtility.openZoneWindow, WindowPriority.Normal, table);
    }

    /// <summary>
    /// Building sales close an open promo window and queue the building sale window, and premium
    /// promos queue the premium sale window. Other promos are queued only on an empty queue. With
    /// windows pending, the promo window is updated in place instead, and only if canOpenScale is
    /// set.
    /// </summary>
    public void OpenActionWindow(string actionId)
    {
        SalesItem sales = SalesManager.Instance._actionsArchive[actionId];
        
		var tmpTable = new Hashtable();
		tmpTable.Add("promoId", sales.sid);
		tmpTable.Add("type", sales.type);
		Hashtable table = tmpTable;
		if (SalesManager.Instance.sidsForBuildingActions.Contains(sales.sid))
		{
			if (WindowManager.instance.IsWindowOpen(WindowUtility.promoWindow))
			{
				WindowManager.instance.GetWindow(WindowUtility.promoWindow).CloseWindow(false);
			}
			WindowManager.instance.AddWindowToQueue(WindowUtility.buildingSaleWindow, WindowPriority.High, table);
		}
		else
		{
			if (SalesManager.Instance.GetPromo(sales.sid).type == ActionType.Premium)
			{
				WindowManager.instance.AddWindowToQueue(WindowUtility.premiumSaleWindow, WindowPriority.High, table);
			}
			else
			{
				PromoWindow window = WindowManager.instance.GetWindow(WindowUtility.promoWindow) as PromoWindow;

				if (WindowManager.instance.WindowsQueue.Count > 0)
				{
					if (!window.canOpenScale)
						return;
					
					window.UpdateWindow(sales.sid);
					// After the update each item in tempSales is reset to unit scale; null entries
					// are skipped.
					foreach (var obj in window.tempSales)
					{
						if (obj != null)
							obj.transform.localScale = UnityEngine.Vector3.one;
					}
					return;
				}
				
				WindowManager.instance.AddWindowToQueue(WindowUtility.promoWindow, WindowPriority.Normal, table);
			}
		}
	}
    #endregion
}
