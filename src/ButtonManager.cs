/*
 * Routes panel button presses to the window, purchase or manager call that each
 * OpenWindowFromPanel value stands for. OpenWindow is the single entry point: it drops the press
 * while the window queue holds anything, plays the click sound, and switches to a private opener.
 * Each opener either queues a window with WindowManager, opens a purchase window for one resource
 * type through its helper, or calls another manager singleton.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour
{
	GameObject openWindow;
	
	/// <summary>
	/// Each read-only property returns one fixed OpenWindowFromPanel value, so a caller can get the
	/// value by property name and pass it to OpenWindow.
	/// </summary>
	public OpenWindowFromPanel openShop
	{
		get{ return OpenWindowFromPanel.OpenShop; }
	}
	public OpenWindowFromPanel openCloseSettingsWindow
	{
		get{ return OpenWindowFromPanel.OpenCloseSettingsWindow; }
	}
	public OpenWindowFromPanel openStock
	{
		get{ return OpenWindowFromPanel.OpenStock; }
	}
	public OpenWindowFromPanel openMap
	{
		get{ return OpenWindowFromPanel.OpenMap; }
	}
	public OpenWindowFromPanel openCollectionWindow
	{
		get{ return OpenWindowFromPanel.OpenCollectionWindow; }
	}
	public OpenWindowFromPanel openBankCoins
	{
		get{ return OpenWindowFromPanel.OpenBankCoins; }
	}
	public OpenWindowFromPanel openBankGems
	{
		get{ return OpenWindowFromPanel.OpenBankGems; }
	}
	public OpenWindowFromPanel openWorkerPurchase
	{
		get{ return OpenWindowFromPanel.OpenWorkerPurchase; }
	}
	public OpenWindowFromPanel openJamPurchase
	{
		get{ return OpenWindowFromPanel.OpenJamPurchase; }
	}
	public OpenWindowFromPanel openEnergyPurchase
	{
		get{ return OpenWindowFromPanel.OpenEnergyPurchase; }
	}
	public OpenWindowFromPanel switchFriendPanel
	{
		get{ return OpenWindowFromPanel.SwitchFriendPanel; }
	}
	public OpenWindowFromPanel openwQuest
	{
		get{ return OpenWindowFromPanel.OpenQuest; }
	}
	public OpenWindowFromPanel openPinataWindow
	{
		get{ return OpenWindowFromPanel.OpenPinataWindow; }
	}
	public OpenWindowFromPanel openRetentionWindow
	{
		get{ return OpenWindowFromPanel.OpenRetentionWindow; }
	}
	
	/// <summary>
	/// Purchase windows open through the helper call, not through AddWindowToQueue.
	/// </summary>
	private void OpenBankCoins()
	{
		WindowManager.instance.helper.OpenPurchaseWindow(ResourceType.Coins);
	}
	
	private void OpenBankGems()
	{
		WindowManager.instance.helper.OpenPurchaseWindow(ResourceType.Gems);
	}
	
	private void OpenJamPurchase()
	{
		WindowManager.instance.helper.OpenPurchaseWindow(ResourceType.Exp);
	}
	
	private void OpenPinataWindow()
	{
		// With no pinata manager instance, the press does nothing beyond the click sound.
		if (PinataGameManager.instance != null)
		{
			PinataGameManager.instance.OpenPinataWindow();
		}
	}
	
	private void OpenRetentionWindow()
	{
		if (RetentionManager.instance != null)
		{
			RetentionManager.instance.OpenRetentionWindow();
		}
	}
	
	private void OpenEnergyPurchase()
	{
		WindowManager.instance.helper.OpenPurchaseWindow(ResourceType.Energy);
	}
	
	private void SwitchFriendPanel()
	{
		InterfaceManager.instance.SwitchFriendPanel();
	}
	
	/// <summary>
	/// Windows queued here use Normal priority; only the settings window uses High.
	/// </summary>
	private void OpenCollectionWindow()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.collectionWindow, WindowPriority.Normal);
	}
	
	private void OpenMap()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.travelWindow, WindowPriority.Normal);
	}
	
	/// <summary>
	/// Public, so it can be called directly, which skips OpenWindow's queue check and click sound.
	/// </summary>
	public void OpenCloseSettingsWindow()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.settingsWindow, WindowPriority.High);
	}
	
	private void OpenStock()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.stockWindow, WindowPriority.Normal);
	}
	
	private void OpenShop()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.shopWindow, WindowPriority.Normal);
	}	
	
	private void OpenQuestWindow()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.questWindow, WindowPriority.Normal);
	}
	
	/// <summary>
	/// Goes straight to WorkersController with no queue check or sound.
	/// </summary>
	public void StopResourcesCollecting()
	{
		Personages.WorkersController.StopResourcesCollecting();
	}
	
	public void OpenWindow(OpenWindowFromPanel openWindow)
	{
		// Any window already queued blocks every new open, settings included, so presses made
		// while a window is pending are dropped silently.
		if (!WindowManager.instance.IsQueueEmpty())
		{
			return;
		}
		SoundManager.Instance.PlaySingle("Click");
		// A value without a case, such as OpenWorkerPurchase, reaches default, and only the click
		// sound plays.
		switch (openWindow)
		{
			case OpenWindowFromPanel.OpenShop: OpenShop();
				break;
			case OpenWindowFromPanel.OpenCloseSettingsWindow: OpenCloseSettingsWindow();
				break;
			case OpenWindowFromPanel.OpenStock: OpenStock();
				break;
			case OpenWindowFromPanel.OpenMap: OpenMap();
				break;
			case OpenWindowFromPanel.OpenCollectionWindow: OpenCollectionWindow();
				break;
			case OpenWindowFromPanel.OpenBankCoins: OpenBankCoins();
				break;
			case OpenWindowFromPanel.OpenBankGems: OpenBankGems();
				break;
			case OpenWindowFromPanel.OpenEnergyPurchase: OpenEnergyPurchase();
				break;
			case OpenWindowFromPanel.SwitchFriendPanel: SwitchFriendPanel();
				break;
			case OpenWindowFromPanel.OpenQuest: OpenQuestWindow();
				break;
			case OpenWindowFromPanel.OpenJamPurchase: OpenJamPurchase();
				break;
			case OpenWindowFromPanel.OpenPinataWindow: OpenPinataWindow();
				break;
			case OpenWindowFromPanel.OpenRetentionWindow: OpenRetentionWindow();
				break;
			default:
				break;
		}
	}
	
}
