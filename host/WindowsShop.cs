// The start's part for the shop jobs (16-20): the window parts the purchase, offer, big-sale, create-animal
// and video-reward windows hold in their prefabs beyond what WindowPrefabs wires (item prefabs, their
// scroll panels and grids), and the island parts those jobs reach (the sales panel's items, the offer arrow).
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>Island parts the shop jobs reach: the offer and bank-sale items the sales panel of the top panel
		/// lists (with its up and down arrows and the scroll bar they follow), and the arrow QuestTipsControllerManager
		/// points a new offer out with.</summary>
		void WireShopParts(TopPanel topPanel)
		{
			SalesPresenter sales = topPanel.GetSalesPresenter();
			Set(sales, "scrollItemPrefab", WireAll(Part("SaleScrollItem").AddComponent<SaleScrollItem>()).gameObject);
			Set(sales, "bankItemPrefab", WireAll(Part("SaleBankItem").AddComponent<SaleBankItem>()).gameObject);
			sales.salesButtons = new[] { Child(sales.gameObject, "ArrowUp"), Child(sales.gameObject, "ArrowDown") };
			sales.scroll.verticalScrollBar = Child(sales.gameObject, "ScrollBar").AddComponent<UIProgressBar>();
			GameObject arrow = Part("ArrowQuest");
			arrow.AddComponent<UISprite>();
			Built<QuestTipsControllerManager>().ArrowQuestPrefab = WireAll(arrow.AddComponent<ArrowUITip>()).gameObject;
		}

		/// <summary>The purchase window lists its packs in a grid inside a clipped scroll view; each pack row
		/// holds its labels, its icon (with a tip on touch) and its buy, search, video and timer buttons.</summary>
		void WirePurchaseWindow(Window window)
		{
			PurchaseWindow purchase = (PurchaseWindow)window;
			purchase.scroll.gameObject.AddComponent<UIPanel>();
			purchase.scroll.gameObject.AddComponent<SpringPanel>();
			purchase.grid.transform.SetParent(purchase.scroll.transform, false);
			purchase.grid.AddComponent<UIGrid>();
			Object.DestroyImmediate(purchase.purchaseItem);
			GameObject row = Child(prefabs, "PurchaseItem");
			// the amount label sits on a plate the row hides for packs that fill up to the limit
			Wire(Add(row, typeof(PurchaseItem)), Child(row, "countPlate"), "countLabel");
			PurchaseItem item = WireAll(row.GetComponent<PurchaseItem>());
			item.sprite.gameObject.AddComponent<ClickTipOnCollider>();
			purchase.purchaseItem = row;
		}

		/// <summary>The video-reward window scrolls the rewards the cinema can give (icon on a back plate) through a
		/// clipped scroll view (the chests it offers after a video are never reached: no video is ever ready).</summary>
		void WireWatchAddWindow(Window window)
		{
			GameObject scroll = ((UIScrollView)FindField(typeof(WatchAddWindow), "scrollView").GetValue(window)).gameObject;
			scroll.AddComponent<UIPanel>();
			GameObject grid = (GameObject)FindField(typeof(WatchAddWindow), "Grid").GetValue(window);
			grid.transform.SetParent(scroll.transform, false);
			grid.AddComponent<UIGrid>();
			GameObject reward = Child(prefabs, "CinemaRewardItem");
			WireAll(reward.AddComponent<CinemaRewardItem>());
			Set(window, "CinemaRewardItemPrefab", reward);
		}

		/// <summary>The promo window lays the offer's items out in a grid (a card each, its picture with a tip on
		/// touch) and the other running offers in a scroll of sale items like the sales panel's.</summary>
		void WirePromoWindow(Window window)
		{
			GameObject card = Child(prefabs, "UIPromoItem");
			UIPromoItem item = WireAll(card.AddComponent<UIPromoItem>());
			((UI2DSprite)FindField(typeof(UIPromoItem), "image").GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "itemsPrefab", card);
			Set(window, "saleScrollPrefab", WireAll(Child(prefabs, "PromoSaleScrollItem").AddComponent<SaleScrollItem>()).gameObject);
		}

		/// <summary>The premium-sale window lays the offer's extra rewards out in a grid, a row each (its count, title
		/// and icon).</summary>
		void WirePremiumSaleWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			Object.DestroyImmediate(((PremiumSaleWindow)window).premiumItem.gameObject);
			((PremiumSaleWindow)window).premiumItem = WireAll(Child(prefabs, "PremiumAdditionalItem").AddComponent<PremiumAdditionalItem>());
		}

		/// <summary>The sales window pages its items in a scroll view: a grid (centred on a child) of pooled pages of
		/// four sale rows, with its arrows.</summary>
		void WireSalesWindow(Window window)
		{
			SalesWindow sales = (SalesWindow)window;
			UIScrollView view = (UIScrollView)FindField(typeof(SalesWindow), "_gridScrollView").GetValue(sales);
			sales.grid.transform.SetParent(view.transform, false);
			view.gameObject.AddComponent<SharpScroll>().grid = sales.grid.AddComponent<UIGrid>();
			Set(sales, "_centerOnChild", sales.grid.AddComponent<UICenterOnChild>());
			WireAll((UIScrollArrows)FindField(typeof(SalesWindow), "_uiScrollArrows").GetValue(sales));
			GameObject page = Part("SalesScrollContainer");
			SalesScrollContainer container = page.AddComponent<SalesScrollContainer>();
			container.saleScrollItems = Enumerable.Range(0, 4).Select(i => WireAll(Child(page, "Sale" + i).AddComponent<UISaleItem>())).ToArray();
			Set(sales._uiObjectsPool, "PooledObject", container);
		}

		/// <summary>The big-sale window lays its packs out in a grid; each pack row shows its counts and prices, its
		/// picture (with a tip on touch) and its buy button.</summary>
		void WireBigsaleWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject row = Child(prefabs, "BigsaleItem");
			BigsaleItem item = WireAll(row.AddComponent<BigsaleItem>());
			((UI2DSprite)FindField(typeof(BigsaleItem), "itemSprite").GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "bigsalePrefab", row);
		}

		/// <summary>The create-animal window: a paged pool of animal cards (six a page), a paged pool of friend slots
		/// (four a page, each giving its energy or taking it back), and the chosen animal's panel with its
		/// energy bar (minus and plus buttons that take one energy from the stock a step, and the ball) and
		/// the create button.</summary>
		void WireCreateAnimalWindow(Window window)
		{
			CreateAnimalWindowView view = WireAll((CreateAnimalWindowView)FindField(window.GetType(), "view").GetValue(window));
			AnimalItemsContainer animals = Prefab("CreateAnimalPage").AddComponent<AnimalItemsContainer>();
			Set(animals, "items", Enumerable.Range(0, animals.ItemsPerContainer)
				.Select(i => WireAll(Child(animals.gameObject, "Animal" + i).AddComponent<AnimalItem>())).ToList());
			WirePool((UIContainersPool)FindField(typeof(CreateAnimalWindowView), "animalItemsContainer").GetValue(view), animals);
			FriendsItemContainer friends = Prefab("CreateAnimalFriendsPage").AddComponent<FriendsItemContainer>();
			Set(friends, "items", Enumerable.Range(0, friends.ItemsPerContainer)
				.Select(i => WireAll(Child(friends.gameObject, "Friend" + i).AddComponent<FriendItem>())).ToList());
			WirePool((UIContainersPool)FindField(typeof(CreateAnimalWindowView), "friendsPanel").GetValue(view), friends);
			AnimalInfo info = WireAll((AnimalInfo)FindField(typeof(CreateAnimalWindowView), "animalInfo").GetValue(view));
			EnergyBar bar = WireAll((EnergyBar)FindField(typeof(AnimalInfo), "energyBar").GetValue(info));
			Set(FindField(typeof(EnergyBar), "minusEnergyButton").GetValue(bar), "takenEnergy", -1);
			Set(FindField(typeof(EnergyBar), "plusEnergyButton").GetValue(bar), "takenEnergy", 1);
			AnimalInfoCreateBtn create = WireAll((AnimalInfoCreateBtn)FindField(typeof(AnimalInfo), "createBtn").GetValue(info));
			create.gameObject.AddComponent<UIButton>();
		}

		/// <summary>A paged pool (WirePagePool) and its arrows and page label.</summary>
		void WirePool(UIContainersPool pool, UIContainer page)
		{
			WirePagePool(pool, page);
			WireAll(pool);
		}
	}
}
