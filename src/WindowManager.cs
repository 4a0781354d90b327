/*
 * Keeps a priority-ordered queue of UI windows for the scene and opens only the entry at its head.
 * AddWindowToQueue finds or creates the window instance, inserts it by priority, lets the queued
 * windows react, and opens the head when WindowErrorsController says so. Closing runs through the
 * static Window.OnCloseWindow event into OnWindowClose and then RemoveWindowFromQueue, which opens
 * the next head or raises OnCloseLastWindow; SetInterfaceFull listens to that event and restores
 * the full interface. Start creates every collection, so queue calls made before it runs find them
 * null. WindowQueueObject is the queue entry, and WindowUtility holds the prefab name strings used
 * as lookup keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;

public class WindowManager : MonoBehaviour
{	
	/// <summary>
	/// Cached on first access by a scene search; stays null if no WindowManager exists.
	/// </summary>
	private static WindowManager _instance;
	public static WindowManager instance{
		get{
			if(_instance == null)
			{ 
				_instance = FindObjectOfType<WindowManager>(); 
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Filled in the inspector; Start keys each prefab by its GameObject name, so two prefabs with
	/// the same name make Dictionary.Add throw.
	/// </summary>
	public List<GameObject> windowsPrefabs;
	public Dictionary<string, GameObject> windows;
	/// <summary>
	/// One instance per window name, created lazily by GetWindow and reused on later requests.
	/// </summary>
	public Dictionary<string, Window> windowsInstances;

	public delegate void openFirstWindow(Window wnd);
	public delegate void closeLastWindow();

	public static event openFirstWindow OnOpenFirstWindow;
	public static event closeLastWindow OnCloseLastWindow; 
	/// <summary>
	/// One-shot callback: the next RemoveWindowFromQueue(int) invokes it and then clears it,
	/// whether or not the id is found.
	/// </summary>
	public event Action OnCurrentWindowClose;

    public WindowManagerHelper helper;

	void Start()
	{
		// FindObjectOfType returns null when the scene has no UIRoot, and the .gameObject access
		// then throws.
		root = FindObjectOfType<UIRoot>().gameObject;
		windowsQueue = new List<WindowQueueObject>();
		windowsInstances = new Dictionary<string, Window>();
		windows = new Dictionary<string, GameObject>();
		foreach(var window in windowsPrefabs)
		{
			windows.Add(window.name, window);
		}
		lastWindowId = 0;
		Window.OnCloseWindow += OnWindowClose;
		OnCloseLastWindow += SetInterfaceFull;
	    helper = new WindowManagerHelper();
	}

	/// <summary>
	/// Delegate equality compares both target and method, so a handler counts only when the same
	/// method is bound to the same object.
	/// </summary>
	public static bool IsEventHandlerRegistered(openFirstWindow searchDel){
		if(OnOpenFirstWindow != null && searchDel != null)
		{
			foreach(var handler in OnOpenFirstWindow.GetInvocationList())
			{
				if(!(handler is openFirstWindow))
					continue;
				if(handler == searchDel)
					return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Waits 0.05 seconds of scaled time before clearing the queue, so it must be started as a
	/// coroutine.
	/// </summary>
	public IEnumerator DelayedClose()
	{
		yield return new WaitForSeconds(0.05f);
		ClearQueue();
	}
	
	/// <summary>
	/// Index 0 is the head, the window that is currently open.
	/// </summary>
	List<WindowQueueObject> windowsQueue;
	
	
	/// <summary>
	/// Only ever incremented, so each queue entry gets a distinct Id within this manager's
	/// lifetime.
	/// </summary>
	int lastWindowId;
	
	GameObject root;
	
	public void AddWindowToQueue(string windowName, WindowPriority priority, Hashtable contentParams = null)
	{
		bool windowIsOnFirst = false;
		Window newWindow = GetWindow(windowName);		
		// The queue is left unchanged when the window is rejected.
		if(!WindowErrorsController.IsWindowCorrect(newWindow)) return;
		// Captured before CheckWindowsQueue may replace the list, and the priority branches below
		// index with this count.
		var currentWindowsCount = windowsQueue.Count;
		WindowQueueObject newWindowObject = new WindowQueueObject(lastWindowId, windowName, priority, newWindow, contentParams);
			
		lastWindowId ++;
		windowsQueue = WindowErrorsController.CheckWindowsQueue(windowsQueue);
		
		if (currentWindowsCount == 0)
		{
			windowsQueue.Add (newWindowObject);
			windowIsOnFirst = true;
			if(OnOpenFirstWindow != null)
				OnOpenFirstWindow(newWindow);
		}
		else 
		{
			// Priorities are compared by enum value, and a greater value moves toward the front.
			// An entry is inserted before the first entry with a lower priority, so equal
			// priorities keep arrival order. Example with values [3, 2, 1] and a new 2: at i=0,
			// 2>3 is false; at i=1, 2>2 is false; at i=2, 2>1 is true, so it is inserted at 2.
			switch (priority) 
			{
				case WindowPriority.EndOfQueue:
					windowsQueue.Add (newWindowObject);
					break;
				// Low starts scanning at index 1, so it never displaces the open head; with a
				// single queued window it is simply appended.
				case WindowPriority.Low:
					if (currentWindowsCount > 1) 
					{
						for (int i = 1; i < currentWindowsCount; i++) 
						{
							if (priority > windowsQueue[i].Priority) 
							{
								windowsQueue.Insert (i, newWindowObject);
								break;
							}
							
							if (i + 1 == currentWindowsCount) 
							{
								windowsQueue.Add (newWindowObject);
								break;
							}
						}
					} 
					else
					{
						windowsQueue.Add (newWindowObject);
					}
					break;
				// Normal and High scan from index 0 and can land in front of the open head, but
				// windowIsOnFirst stays false, so NeedOpenWindow decides whether the head is
				// reopened.
				case WindowPriority.Normal:
				case WindowPriority.High:
					for(int i = 0; i < currentWindowsCount; i++)
					{
						if(priority > windowsQueue[i].Priority)
						{
							windowsQueue.Insert(i, newWindowObject);
							break;
						}
						
						if(i + 1 == currentWindowsCount)
						{
							windowsQueue.Add (newWindowObject);
							break;
						}
					}
					break;
				case WindowPriority.OverOtherWindows:
					// Always becomes the new head and is flagged so that it gets opened.
					windowsQueue.Insert(0, newWindowObject);
					windowIsOnFirst = true;
					break;
			}
		}
		
		if(currentWindowsCount >= 1){
			// Iterates a copy because a reaction may change the queue; the copy also holds the new
			// entry, and CanReact filters which entries are notified.
			foreach(var window in windowsQueue.ToList().Where(WindowErrorsController.CanReact)){
				window.Window.ReactOnOtherWindowOpend(newWindow);
			}
		}

        if (WindowErrorsController.NeedOpenWindow(this.windowsInstances, windowIsOnFirst))
            OpenWindowFromQueue();
	}

	public void AddToQueueWithDelay(string windowName, WindowPriority priority, Hashtable contentParams = null, float delay = 0)
	{
		// Runs on this MonoBehaviour, so the coroutine stops if this object is disabled or
		// destroyed before the delay ends.
		StartCoroutine(AddWindowWithDelay(windowName, priority, contentParams, delay));
	}

	IEnumerator AddWindowWithDelay(string windowName, WindowPriority priority, Hashtable contentParams = null, float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		AddWindowToQueue(windowName, priority, contentParams);
	}
	
	void OpenWindowFromQueue()
	{  
		// Requires a non-empty queue, because First() throws on an empty list.
		WindowQueueObject newTopWindow = windowsQueue.First();
		if(WindowErrorsController.CanOpenWindow(newTopWindow))
		{
			InterfaceManager Im = InterfaceManager.instance;
			if(Im != null)
				Im.SwitchInterface(newTopWindow.Window.interfaceState, true);
			// Depth offset grows with queue length, so with 3 queued windows the head gets 30.
			newTopWindow.Window.SetDepthModificator(windowsQueue.Count * 10);
			WindowErrorsController.SafeOpenWindow(newTopWindow);
		}
		else
			RemoveWindowFromQueue(newTopWindow.Id);
	}
	 
	public void RemoveWindowFromQueue(int id)
	{
		if (OnCurrentWindowClose != null)
		{
			OnCurrentWindowClose();
			OnCurrentWindowClose = null;
		}

		// Ids are unique, so the loop stops after the first match.
		for(int i = 0; i < windowsQueue.Count; i ++)
		{
			if(windowsQueue[i].Id == id)
			{
				windowsQueue.RemoveAt(i);
			    // Called after the removal, so FlyAway sees the shortened queue and acts only once
			    // it is empty.
			    FlyAway();
				if (windowsQueue.Count <= 0)
				{
					if(OnCloseLastWindow != null)
						OnCloseLastWindow();
				}
				else if (WindowErrorsController.NeedOpenWindow(windowsInstances, false))
				{
					OpenWindowFromQueue();
				}
				else
				{
					// The head stays in place without being reopened, but the interface is
					// switched back to the state that window asks for.
					InterfaceManager Im = InterfaceManager.instance;
					if(Im != null)
						Im.SwitchInterface(windowsQueue.First().Window.interfaceState, true);
				}
				break;
			}
		}

	}

	public void RemoveWindowFromQueue(string windowName, bool allFoundWindows = false)
	{
		// Iterates a snapshot because each removal mutates the live list.
		foreach(var window in windowsQueue.ToList())
		{
			if(window.Name == windowName)
			{
			    RemoveWindowFromQueue(window.Id);
				if(!allFoundWindows) return;
			}
		}
	}
	
	public void ClearQueue()
	{
		int count = windowsQueue.Count;
		// Walks from the back, so if closing a window removes its entry, the lower indices still
		// point at valid items.
		for(int i = count - 1; i >= 0; i --)
		{
			windowsQueue[i].Window.CloseWindow(false);
		}
		if(windowsQueue.Count <= 0 && OnCloseLastWindow != null){
			OnCloseLastWindow();
		}
	}	
	
	public void CloseActionWindows()
	{
		for(int i = windowsQueue.Count-1; i >= 0; i --)
		{
			Type t = windowsQueue[i].Window.GetType();
			// Reads the attribute from the runtime type, so subclasses of a window class are
			// checked by their own attributes.
			if (Attribute.IsDefined(t, typeof(IAPAttribute)))
			{
				IAPAttribute attr = Attribute.GetCustomAttribute (t, typeof(IAPAttribute)) as IAPAttribute;
				if(attr != null && attr.IsActionWindow){
					windowsQueue[i].Window.CloseWindow(false);
				}
			}
		}
	}

	public void OnWindowClose(Window wnd, bool CascadeClose = false)
	{
		if(!CascadeClose)
		{
			RemoveWindowFromQueue(wnd.WindowId);
		}
		else
		{
			// Cascade mode: closeToPriority becomes the closed window's priority once its entry is
			// reached. Every following entry with that same priority is then closed until the
			// first entry with a different priority, and only while the priority's integer value
			// is below 5. Entries ahead of the closed window are never touched.
			WindowPriority closeToPriority = WindowPriority.Count;
			// Snapshot, because CloseWindow and RemoveWindowFromQueue change the live queue during
			// the loop.
			var tempCont = windowsQueue.ToList();
			foreach(var wqo in tempCont)
			{
				if((int)closeToPriority < 5)
				{
					if(wqo.Priority == closeToPriority)
						wqo.Window.CloseWindow(false);
					else
						break;
				}
				if(wqo.Id == wnd.WindowId)
				{
					closeToPriority = wqo.Priority;
					RemoveWindowFromQueue(wnd.WindowId);
				}
			}
		}
	}

	/// <summary>
	/// Lookup only: unlike GetWindow, it never instantiates, and it returns null for names that
	/// have no instance.
	/// </summary>
	public Window GetWindowInstance(string windowName)
	{
		Window wndInst = null;
		if(windowsInstances.TryGetValue(windowName, out wndInst))
		{
			return wndInst;
		}
		
		return wndInst;
	}
	
	public Window GetWindow(string windowName)
	{
		Window wndInst = null;
		
		if(windowsInstances.TryGetValue(windowName, out wndInst))
		{
			return wndInst;
		}
		
		GameObject wndPrefab = null;
		// TryGetValue leaves the prefab null for an unknown name, and the method returns null
		// whenever IsPrefabNotNull rejects it.
		windows.TryGetValue(windowName, out wndPrefab);
		if(!WindowErrorsController.IsPrefabNotNull(wndPrefab)) return null;
		
		// Prefabs must be stored inactive, so a new instance stays hidden until the window itself
		// is opened.
		if(wndPrefab.activeSelf)
			throw new Exception(wndPrefab.name + " Error: need to deactivate prefab!");
			
		// Each new instance is parented under the UIRoot found in Start.
		var wndInstObj = NGUITools.AddChild(root, wndPrefab);		
		wndInst = WindowErrorsController.GetScript(wndInstObj);
		windowsInstances.Add(windowName, wndInst);
		return wndInst;
	}

	public bool IsWindowInQueue(string windowName)
	{
		return windowsQueue.Any((window) => { return window.Name == windowName; });
	}

	public T GetWindow<T>(string windowName) where T : Window
	{
		Window wndInst = GetWindow(windowName);
		return wndInst as T;
	}

	public bool IsWindowOpen(string windowName)
	{
		Window wnd = null;
		if(windowsInstances.TryGetValue(windowName, out wnd))
		{
			// False both for names never instantiated and for instances that sit inactive in the
			// hierarchy.
			return wnd.gameObject.activeInHierarchy;
		}
		return false;
	}

	/// <summary>
	/// Returns the live list, so callers that modify it bypass the ordering and events above.
	/// </summary>
	public List<WindowQueueObject> WindowsQueue
	{
		get{
			return windowsQueue;
		}
	}
	
	public bool IsQueueEmpty()
	{
		return windowsQueue.Count <= 0;
	}

	public void UpdateWindowInstances()
	{
		// Unity's Object bool conversion is false for destroyed objects, so this drops stale
		// instances and the next GetWindow re-creates them from the prefab.
		var destroyedWindows = windowsInstances.Where(windowInstance => !windowInstance.Value).Select(windowInstance => windowInstance.Key).ToList();
		foreach(var windowName in destroyedWindows)
		{
			windowsInstances.Remove(windowName);
		}
	}

    [ContextMenu("Update Windows List")]
    public void GetAllWindowsPrefabs()
    {
    }

	/// <summary>
	/// Subscribed to OnCloseLastWindow in Start; does nothing when no WorldManager exists. In the
	/// teach phase it restores Full only while UIButton.canBeClicked is set, and otherwise only
	/// when the app is not in replace mode.
	/// </summary>
	void SetInterfaceFull()
	{
		if (WorldManager.instance != null)
        {
			if (WorldManager.instance.IsTeachPhase)
			{
                if (UIButton.canBeClicked)
                {
                    InterfaceManager im = InterfaceManager.instance;
                    if (im != null)
                        im.SwitchInterface(InterfaceState.Full, true);
                }
			}
			else
			{
				if(!AppManager.instance.replaceMode)
				{
					InterfaceManager im = InterfaceManager.instance;
					if(im != null)
						im.SwitchInterface(InterfaceState.Full, true);
				}
			}
		}
	}

    void FlyAway()
    {
        // Runs only when no window is queued and the over-depth container holds items; each child
        // must carry a CollectedItem component.
        if(IsQueueEmpty() && OverDepthItems.instance.CheckIfOverdepthContaints())
            foreach (Transform child in OverDepthItems.instance.transform)
            {
                child.gameObject.GetComponent<CollectedItem>().FlyAway();
            }
    }
}

/// <summary>
/// A queue entry; Id and Name are fixed at construction, while Priority can be changed afterwards.
/// </summary>
public class WindowQueueObject
{
    private readonly int id;
    private readonly string name;

    /// <summary>
    /// Leaves Name, Window and the parameters at their defaults, so only Id is meaningful.
    /// </summary>
    public WindowQueueObject(int id)
    {
        this.id = id;
    }

    public WindowQueueObject(int id, string name, WindowPriority priority, Window window, Hashtable contentParams)
    {
        this.id = id;
        this.name = name;
        Priority = priority;
        Window = window;
        ContentParams = contentParams;
    }

    public int Id
    {
        get { return id; }
    }

    public string Name
    {
        get { return name; }
    }

    public WindowPriority Priority { get; set; }

    public Window Window { get; private set; }

    public Hashtable ContentParams { get; private set; }
}

/// <summary>
/// Window name strings that match the prefab GameObject names used as keys in
/// WindowManager.windows.
/// </summary>
public class WindowUtility
{
	public static string adminGiftWindow = "AdminGiftWindow";
	public static string bankWindow = "BankWindow";
	public static string barterWindow = "BarterWindow";
	public static string calendarWindow = "CalendarWindow";
	public static string cheaterWindow = "CheaterWindow";
	public static string chooseLangWindow = "ChooseLangWindow";
	public static string collectionWindow = "CollectionWindow";
	public static string confirmWindow = "ConfirmWindow";
	public static string constructWindow = "ConstructWindow";
	public static string choosePersonageWindow = "ChoosePersonageWindow";
	public static string touchBlockerWindow = "TouchBlockerWindow";
	public static string everydayBonusWindow = "EverydayBonusWindow";
	/// <summary>
	/// Shares its value with workerFeedWindow, so both fields resolve to the same prefab.
	/// </summary>
	public static string feedWorkerWindow = "WorkerFeedWindow";
	public static string feedManageWindow = "FeedManageWindow";
	public static string gameSyncWindow = "GameSyncWindow";
	public static string getGuestRewardWindow = "GetGuestRewardWindow";
	public static string guestActionRewardWindow = "GuestActionRewardWindow";
	public static string holdWindow = "HoldWindow";
	public static string hutUpgradeWindow = "HutUpgradeWindow";
	public static string levelUpWindow = "LevelUpWindow";
	public static string loginNoticeWindow = "LoginNoticeWindow";
	public static string noInternetWindow = "NoInternetWindow";
	public static string openZoneWindow = "OpenZoneWindow";
	public static string productFieldWindow = "ProductFieldWindow";
	public static string productionWindow = "ProductionWindow";
	public static string promotionWindow = "PromotionWindow";
	public static string purchaseWindow = "PurchaseWindow";
	public static string pushSettingsWindow = "PushSettingsWindow";
	public static string questRewardWindow = "QuestRewardWindow";
	public static string questWindow = "QuestWindow";
	public static string questDialogWindow = "QuestDialogWindow";
	public static string quitWindow = "QuitWindow";
	public static string rateWindow = "RateWindow";
	public static string settingsWindow = "SettingsWindow";
	public static string shopWindow = "ShopWindow";
	public static string simpleWindow = "SimpleWindow";
	public static string speedWindow = "SpeedWindow";
	public static string speedWindowField = "SpeedWindowField";
	public static string speedWindowAnimal = "SpeedWindowAnimal";
	public static string speedWindowExtended = "SpeedWindowExtended";
	public static string stockWindow = "StockWindow";
	public static string tipsWindow = "TipsWindow";
	public static string travelLoadWindow = "TravelLoadWindow";
	public static string travelWindow = "TravelWindow";
	public static string tutorialWindow = "TutorialWindow";
	public static string updateNewsWindow = "UpdateNewsWindow";
	public static string waitToLoadWindow = "WaitToLoadWindow";
	public static string warningDeleteWindow = "WarningDeleteWindow";
	public static string watchAddWindow = "WatchAddWindow";
	public static string workerFeedWindow = "WorkerFeedWindow";
	public static string ordersWindow = "OrdersWindow";
	public static string helpWindow = "HelpWindow";
	public static string stockSellWindow = "StockSellWindow";
	public static string createAnimalWindow = "CreateAnimalWindow";
	public static string bearWindowHelpWindow = "BearWindowHelpWindow";
	public static string bearsWindow = "BearsWindow";
	public static string bearWindow = "BearWindow";
	public static string miningWindow = "MiningWindow";
	public static string territoryBlockWindow = "TerritoryBlockWindow";
	public static string pinataWindow = "PinataWindow";
	public static string resourcesFromFriendsWindow = "ResourcesFromFriendsWindow";
	public static string friendsViralWindow = "FriendsViralWindow";
	public static string salesWindow = "SalesWindow";
	public static string retentionWindow = "RetentionWindow";
	public static string mggalaxyGameOver = "MGGalaxyGameover";
	public static string mggalaxyHelpWindow = "MGGalaxyHelpWindow";
	public static string mggalaxyShopWindow = "MGGalaxyShopWindow";
	public static string premiumSaleWindow = "PremiumSaleWindow";
	public static string promoWindow = "PromoWindow";
	public static string bigsaleWindow = "BigsaleWindow";
	public static string buildingSaleWindow = "BuildingSaleWindow";
	public static string miraWindow = "MiraWindow";
	public static string salesSetsWindow = "SalesSetsWindow";
	public static string questSkipWindow = "QuestSkipWindow";
	public static string dailyQuestWindow = "DailyQuestWindow";
	public static string questWindowChapter = "QuestWindowChapter";
	public static string territoryHelpWindow = "TerritoryHelpWindow";
	public static string treasureFlightWindow = "TreasureFlightWindow";
	public static string valuablesShopWindow = "ValuablesShopWindow";
    public static string worldWindow = "WorldWindow";
    /// <summary>
    /// The field name differs from the prefab name it points to.
    /// </summary>
    public static string shipWindow = "ExpeditionWindow";
    public static string shipReplaceWindow = "ShipReplaceWindow";
}
