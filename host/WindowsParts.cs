// The start's part for the windows whose prefabs hold more than WindowPrefabs wires: the speed-up
// window's tip and price button, the offers' rows (premium sale extras, the stock sale's pooled pages), the
// retention days, the sync window's saves, the friends-viral tabs and pooled friends, the hold's count dialog,
// and the dialogs and lists other callers open (hold-or-OK buttons, cross-promotion tween, update news items,
// guest-bonus tiers, the quest dialog's OK button).
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The speed-up window: the unit's icon shows its tip on touch; the price and its label sit on the
		/// speed-up button, whose collider the window turns back on as it closes.</summary>
		void WireSpeedWindow(Window window)
		{
			SpeedWindow speed = (SpeedWindow)window;
			speed.objectSprite.gameObject.AddComponent<ClickTipOnCollider>();
			GameObject button = Child(window.gameObject, "SpeedButton");
			button.AddComponent<UIButton>();
			button.AddComponent<BoxCollider>();
			speed.speedPrice.transform.SetParent(button.transform, false);
			speed.speedLabel.transform.SetParent(button.transform, false);
		}

		/// <summary>The premium sale lays the offer's extra rewards out in its grid, a row each (title, count, icon).</summary>
		void WirePremiumSaleWindow(Window window)
		{
			PremiumSaleWindow premium = (PremiumSaleWindow)window;
			window.grid.AddComponent<UIGrid>();
			Object.DestroyImmediate(premium.premiumItem.gameObject);
			premium.premiumItem = WireAll(Part("PremiumAdditionalItem").AddComponent<PremiumAdditionalItem>());
		}

		/// <summary>The stock sale pages its items through a pool of pages of four sale cards, in a scroll view
		/// centred on a page, with its arrows.</summary>
		void WireSalesWindow(Window window)
		{
			SalesScrollContainer page = Part("SalesPage").AddComponent<SalesScrollContainer>();
			page.saleScrollItems = Enumerable.Range(0, 4).Select(i =>
			{
				UISaleItem card = Child(page.gameObject, "SaleItem" + i).AddComponent<UISaleItem>();
				// each of the offer's, buy and sold labels shows and hides with its own group; the buy button sits in the buy label's
				foreach (string label in new[] { "_oldPriceLabel", "_buyDescription", "_buyCount", "_soldLabel" })
					Wire(card, Child(card.gameObject, label + "Group"), label);
				Wire(card, card.transform.Find("_buyDescriptionGroup").gameObject, "_buyButton");
				return WireAll(card);
			}).ToArray();
			WirePooledScroll(window, ((SalesWindow)window)._uiObjectsPool, page);
		}

		/// <summary>The friends-viral window: its two tabs (ask for help, help a friend), each a button with its text,
		/// over a pool of pages of four friend tiles like the stock sale's.</summary>
		void WireFriendsViralWindow(Window window)
		{
			Set(window, "tabs", new[] { "AskTab", "HelpTab" }.Select(name =>
			{
				GameObject tab = Child(window.gameObject, name);
				tab.AddComponent<UISprite>();
				Child(tab, "Text").AddComponent<UILabel>();
				return tab.AddComponent<UIButton>();
			}).ToArray());
			FriendsViralScrollContainer page = Part("FriendsViralPage").AddComponent<FriendsViralScrollContainer>();
			page.FriendsItems = Enumerable.Range(0, 4)
				.Select(i => WireAll(Child(page.gameObject, "Friend" + i).AddComponent<FriendsViralScrollFriendItem>())).ToArray();
			WirePooledScroll(window, ((FriendsViralWindowController)window)._uiObjectsPool, page);
		}

		/// <summary>A window's pooled pages: the grid inside a clipped scroll view that pages by swipes (past the pages
		/// left empty) and centres on a page, the arrows, and the page the pool copies.</summary>
		void WirePooledScroll(Window window, UINewPool pool, MonoBehaviour page)
		{
			Object.DestroyImmediate(((Component)FindField(window.GetType(), "_gridScrollView").GetValue(window)).gameObject);
			GameObject view = Child(window.gameObject, "ScrollView");
			view.AddComponent<UIPanel>();
			Set(window, "_gridScrollView", view.AddComponent<CWScrollView>());
			view.AddComponent<UIFastSpringPanel>().enabled = false;
			window.grid.transform.SetParent(view.transform, false);
			view.AddComponent<UIPoolSharpScroll>().grid = window.grid.AddComponent<UIGrid>();
			Object.DestroyImmediate(((Component)FindField(window.GetType(), "_centerOnChild").GetValue(window)).gameObject);
			Set(window, "_centerOnChild", window.grid.AddComponent<UICenterOnChild>());
			WireAll((UIScrollArrows)FindField(window.GetType(), "_uiScrollArrows").GetValue(window));
			Set(pool, "PooledObject", page);
		}

		/// <summary>The retention window lists a card per day (title, picture, take button, countdown, taken mark).</summary>
		void WireRetentionWindow(Window window)
		{
			Set(window, "retentionItemPrefab", WireAll(Part("RetentionItem").AddComponent<RetentionItem>()).gameObject);
		}

		/// <summary>The sync window lists the saves in a grid inside a scroll view (with its progress bar); a save's
		/// card shows its level, gems, coins and date (each with a tip) and its choose button.</summary>
		void WireGameSyncWindow(Window window)
		{
			GameObject scroll = Child(window.gameObject, "Scroll View");
			scroll.AddComponent<UIPanel>();
			scroll.AddComponent<UIScrollView>();
			scroll.AddComponent<UIProgressBar>();
			window.grid.transform.SetParent(scroll.transform, false);
			window.grid.AddComponent<UIGrid>();
			GameObject card = Part("SyncItem");
			SyncItem item = card.AddComponent<SyncItem>();
			Wire(item, Child(card, "Button"), "buttonBack");
			item.buttonBack.transform.parent.gameObject.AddComponent<UIButton>();
			WireAll(item).timeLabel.gameObject.AddComponent<ClickTipOnCollider>();
			SetPrefab(window, "syncItem", card);
		}

		/// <summary>The hold's count dialog: the ship window it moves goods for is the scene's, found as it starts.</summary>
		void WireShipReplaceWindow(Window window)
		{
			ShipReplaceWindow replace = (ShipReplaceWindow)window;
			Object.DestroyImmediate(replace.shipWindow.gameObject);
			replace.shipWindow = null;
		}

		/// <summary>The hold-or-OK dialog makes its buttons from a button prefab that carries its label.</summary>
		void WireHoldWindow(Window window)
		{
			GameObject button = Part("HoldWindowButton");
			button.AddComponent<UISprite>();
			button.AddComponent<BoxCollider>();
			button.AddComponent<UIButton>();
			Child(button, "Label").AddComponent<UILabel>();
			SetPrefab(window, "buttonGO", button);
		}

		/// <summary>The cross-promotion window scales in with its own tween.</summary>
		void WirePromotionWindow(Window window)
		{
			window.gameObject.AddComponent<TweenScale>();
		}

		/// <summary>The update news list the update's new items (icon, title) in a grid inside a scroll view with its
		/// progress bar.</summary>
		void WireUpdateNewsWindow(Window window)
		{
			UpdateNewsWindow news = (UpdateNewsWindow)window;
			news.scroll.gameObject.AddComponent<UIPanel>();
			news.scroll.gameObject.AddComponent<UIProgressBar>();
			window.grid.transform.SetParent(news.scroll.transform, false);
			window.grid.AddComponent<UIGrid>();
			SetPrefab(window, "itemPref", WireAll(Part("UpdateWindowItem").AddComponent<UpdateWindowItem>()).gameObject);
		}

		/// <summary>The guest-bonus information window lists the bonus tiers in its grid, a card each like the reward window's.</summary>
		void WireGuestActionRewardWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject card = Part("GuestActionTierItem");
			GuestActionRewardItem item = WireAll(card.AddComponent<GuestActionRewardItem>());
			foreach (string icon in new[] { "rewardSprite", "actionsSprite" })
				((Component)FindField(typeof(GuestActionRewardItem), icon).GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "guestRewardItemPrefab", card);
		}

		/// <summary>The quest dialog's OK label sits on its button, which shows after a delay.</summary>
		void WireQuestDialogWindow(Window window)
		{
			GameObject button = Child(window.gameObject, "OkButton");
			button.AddComponent<UIButton>();
			button.AddComponent<BoxCollider>();
			((Component)FindField(typeof(QuestDialogWindow), "okButtonLabel").GetValue(window)).transform.SetParent(button.transform, false);
		}
	}
}
