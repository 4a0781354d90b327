// The start's part for the world jobs (6-11): the island parts they reach (the placing bar, the drops and
// effects), and the windows they open hold more than their own serialized parts — the shop's and the
// stock's pages of item slots in a swiped scroll view, the rows the orders, barter, expedition and zone
// windows add from their prefabs, and the map's territory buttons.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The island's parts the world jobs reach beyond the managers' own wiring: the cells and arrows
		/// drawn under a unit being placed, the drops a treasure spawns, an effect per particle type (blank: the engine
		/// draws nothing), the placing bar's buttons and the cost and hint a batch of copies shows.</summary>
		void WireWorldParts()
		{
			PrefabsManager manager = Built<PrefabsManager>();
			manager.cell = Part("cell");
			manager.cell.AddComponent<SpriteRenderer>().sprite = new Sprite();
			manager.replaceArrows = Part("replaceArrows");
			UnitCellGridArrows arrows = manager.replaceArrows.AddComponent<UnitCellGridArrows>();
			foreach (string arrow in new[] { "arrowTopLeft", "arrowTopRight", "arrowBottomLeft", "arrowBottomRight" })
			{
				Wire(arrows, arrow);
				((SpriteRenderer)FindField(arrows.GetType(), arrow).GetValue(arrows)).sprite = new Sprite();
			}
			// the reward drops a treasure spawns over the map
			Built<TreasuresManager>().bonusItem = manager.bonusItemResource;
			Set(Built<ParticleManager>(), "particlesPrefabs", Enum.GetValues(typeof(ParticleType)).Cast<ParticleType>().OrderBy(t => (int)t).Select(type =>
			{
				GameObject effect = Part(type.ToString());
				effect.AddComponent<ParticleSystem>();
				effect.AddComponent<Renderer>();
				return effect;
			}).ToList());
			// the placing bar's buttons: a button's name is its role, its sprite and collider go grey and off
			// while the unit cannot be placed
			ConfirmReplacePanel panel = Built<ConfirmReplacePanel>();
			string[] roles = { "ConfirmButton", "CancelButton", "DeleteButton", "RotateButton" };
			ConfirmReplace[] buttons = { panel.confirm, panel.cancel, panel.delete, panel.rotate };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].name = roles[i];
				buttons[i].gameObject.AddComponent<UISprite>();
				buttons[i].gameObject.AddComponent<BoxCollider>();
			}
			// the cost and hint a batch of copies shows
			DuplicateManager duplicates = Built<DuplicateManager>();
			duplicates.duplicateView = WireAll(Child(duplicates.gameObject, "DuplicateView").AddComponent<DuplicateView>());
		}

		/// <summary>The shop: tabs, and a pool of pages of six slots, each slot showing one of its item states.</summary>
		void WireShopWindow(Window window)
		{
			ShopWindowView view = WireAll((ShopWindowView)FindField(window.GetType(), "view").GetValue(window));
			ShopWindowItemsContainer page = Part("ShopPage").AddComponent<ShopWindowItemsContainer>();
			Set(page, "items", Enumerable.Range(0, page.ItemsPerContainer).Select(i =>
			{
				ShopWindowItem slot = Child(page.gameObject, "Slot" + i).AddComponent<ShopWindowItem>();
				slot.gameObject.AddComponent<UIWidget>();
				WireParts(slot);
				return slot;
			}).ToList());
			WirePagePool((UIContainersPool)FindField(view.GetType(), "containersPool").GetValue(view), page);
			WireParts(view);
		}

		/// <summary>The warehouse: tabs, and a pool of pages of six stock cells.</summary>
		void WireStockWindow(Window window)
		{
			StockWindowView view = WireAll((StockWindowView)FindField(window.GetType(), "view").GetValue(window));
			StockWindowItemsContainer page = Part("StockPage").AddComponent<StockWindowItemsContainer>();
			Set(page, "items", Enumerable.Range(0, page.ItemsPerContainer)
				.Select(i => WireParts(Child(page.gameObject, "Cell" + i).AddComponent<StockWindowItem>())).ToList());
			WirePagePool((UIContainersPool)FindField(view.GetType(), "containersPool").GetValue(view), page);
			WireParts(view);
		}

		/// <summary>The sell dialog of one stock item: its view's labels and buttons.</summary>
		void WireStockSellWindow(Window window)
		{
			WireParts((Component)FindField(window.GetType(), "view").GetValue(window));
		}

		/// <summary>The orders board: a card per order slot and a row per required good, both from prefabs; the
		/// reward counters sit on badges that show and hide with them.</summary>
		void WireOrdersWindow(Window window)
		{
			foreach (string counter in new[] { "_CoinsRewardCountLabel", "_ExpRewardCountLabel" })
				((Component)FindField(window.GetType(), counter).GetValue(window)).transform.SetParent(Child(window.gameObject, counter + "Badge").transform, false);
			((GameObject)FindField(window.GetType(), "_RequireGrid").GetValue(window)).AddComponent<UIGrid>();
			OrderItem card = WireAll(Part("OrderItem").AddComponent<OrderItem>());
			foreach (UISprite backing in new[] { card.wholeBacking, card.tornBacking, card.tornBacking2 })
				backing.gameObject.AddComponent<Animator>();
			Set(window, "_OrderItemPrefab", card.gameObject);
			Set(window, "_RequirePrefab", WireAll(Part("OrderRequireItem").AddComponent<OrderRequireItem>()).gameObject);
		}

		/// <summary>The fair: a row per offer from a prefab, with what is wanted, what is given and the exchange button.</summary>
		void WireBarterWindow(Window window)
		{
			BarterItem row = WireParts(Part("BarterItem").AddComponent<BarterItem>());
			// a press on a good's picture shows its tip
			row.WantItem.itemSprite.gameObject.AddComponent<ClickTipOnCollider>();
			row.OffersItem.itemSprite.gameObject.AddComponent<ClickTipOnCollider>();
			((BarterWindowController)window).BarterItemPrefab = row.gameObject;
		}

		/// <summary>The expedition window: the stock's goods and the ship's hold, two drop surfaces (told apart by
		/// their tags) each over the grid of its goods, a good from a prefab that is dragged between them.</summary>
		void WireExpeditionWindow(Window window)
		{
			ShipWindow ship = (ShipWindow)window;
			ship.shipDropContainer.tag = "ShipContainer";
			ship.stockDropContainer.tag = "StockContainer";
			ship.shipGrid.transform.SetParent(ship.shipDropContainer.transform, false);
			ship.stockGrid.transform.SetParent(ship.stockDropContainer.transform, false);
			ship.flyLabel.transform.SetParent(Child(window.gameObject, "FlyButton").transform, false);
			ship.upgradeButton.AddComponent<TweenScale>();
			GameObject good = Child(window.transform.parent.gameObject, "ShipItem");
			WireParts(good.AddComponent<ShipItem>());
			good.AddComponent<ShipDragDropItem>();
			ship.shipItemPrefab = good;
		}

		/// <summary>The map: a button per land, named by its sid.</summary>
		void WireTravelWindow(Window window)
		{
			TravelWindow map = (TravelWindow)window;
			foreach (GameDataModel.LandsData land in GameData.GetModel<GameDataModel.LandsDataModel>()._lData.Values.Where(l => l.Visible == 1))
			{
				GameObject button = Child(window.gameObject, land.ID.ToString());
				button.AddComponent<UISprite>();
				map.territories.Add(WireAll(button.AddComponent<TerritoryItem>()));
			}
		}

		/// <summary>The closed zone's window: its two states, the one listing the goods that open the zone with a
		/// row per good from a prefab.</summary>
		void WireTerritoryBlockWindow(Window window)
		{
			TerritoryBlockWindowView view = WireParts((TerritoryBlockWindowView)FindField(window.GetType(), "_territoryBlockWindowView").GetValue(window));
			Set(FindField(view.GetType(), "NeedMaterialsState").GetValue(view), "_territoryMaterialItemPrefab",
				WireAll(Part("TerritoryBlockWindowItem").AddComponent<TerritoryBlockWindowItem>()));
		}

		/// <summary>A pool of three pages: a clipped scroll view that pages by swipes and springs to the centred
		/// page, over the grid the pages sit in.</summary>
		void WirePagePool(UIContainersPool pool, UIContainer page)
		{
			page.gameObject.AddComponent<UIGrid>();
			GameObject scroll = Child(pool.gameObject, "ScrollView");
			scroll.AddComponent<UIPanel>();
			UIScrollView view = scroll.AddComponent<CWScrollView>();
			UIFastSpringPanel spring = scroll.AddComponent<UIFastSpringPanel>();
			spring.enabled = false;
			UIPoolSharpScroll sharp = scroll.AddComponent<UIPoolSharpScroll>();
			GameObject grid = Child(scroll, "Grid");
			sharp.grid = grid.AddComponent<UIGrid>();
			Set(pool, "containerPrefab", page);
			Set(pool, "sharpScroll", sharp);
			Set(pool, "containersGrid", sharp.grid);
			Set(pool, "centerOnChild", grid.AddComponent<UICenterOnChild>());
			Set(pool, "scrollView", view);
			Set(pool, "fastSpringPanel", spring);
		}

		/// <summary>A prefab of a window's part (a page, a row, a card): active itself, as Unity keeps them, so the
		/// copies the window adds wake; it sleeps under the scene's inactive prefab holder.</summary>
		GameObject Part(string name)
		{
			return Child(prefabs, name);
		}

		/// <summary>Wires a part of a window and, in turn, the game's own parts it holds.</summary>
		static T WireParts<T>(T part) where T : Component
		{
			WireAll(part);
			for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Component inner = f.GetValue(part) as Component;
					if (IsSerialized(f) && inner != null && inner != part && inner.GetType().Assembly == typeof(Window).Assembly
						&& inner.transform.parent != null && Below(inner.transform.parent, part.transform))
						WireParts(inner);
				}
			return part;
		}

		static bool Below(Transform t, Transform ancestor)
		{
			for (; t != null; t = t.parent)
				if (t == ancestor)
					return true;
			return false;
		}
	}
}
