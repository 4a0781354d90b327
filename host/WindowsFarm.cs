// The start's part for the farm jobs (1-5): the parts of the windows that fields, animals, resources and
// buildings open that the generic wiring cannot know (item prefabs, the panels and grids they sit in).
using System.Linq;
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The field's plant window: its crop cards sit in a grid inside a clipped scroll view, each a
		/// draggable card the player pulls onto the field; a tip over the pressed card lists the crop's price.</summary>
		void WireProductFieldWindow(Window window)
		{
			ProductFieldWindow plants = (ProductFieldWindow)window;
			plants.scrollView.gameObject.AddComponent<UIPanel>();
			plants.grid.transform.SetParent(plants.scrollView.transform, false);
			plants.grid.AddComponent<UIGrid>();
			plants.recipeTip.AddComponent<UIPanel>();
			plants.recipeTip.AddComponent<TweenAlpha>();

			GameObject tipElement = AsPrefab(plants.recipeTipElement);
			tipElement.AddComponent<UI2DSprite>();
			Child(tipElement, "count").AddComponent<UILabel>();

			GameObject card = AsPrefab(plants.plantItem);
			card.AddComponent<UIWidget>();
			card.AddComponent<BoxCollider>();
			card.AddComponent<TweenAlpha>();
			card.AddComponent<UIDragScrollView>();
			PlantItem item = WireAll(card.AddComponent<PlantItem>());
			foreach (string glow in new[] { "_shineObject", "_arrowObject" })
				((GameObject)FindField(typeof(PlantItem), glow).GetValue(item)).AddComponent<TweenAlpha>();
		}

		/// <summary>A building's production window: the pool of what it makes (three pooled pages of eight cells
		/// in a paged scroll view), the recipe panel of the picked item (its material rows and the craft button)
		/// and the progress bar of the running job (work, take and empty states).</summary>
		void WireProductionWindow(Window window)
		{
			ProductionWindowPoolView poolView = WireAll((ProductionWindowPoolView)FindField(window.GetType(), "_poolView").GetValue(window));
			UIContainersPoolHighlightable pool = (UIContainersPoolHighlightable)FindField(poolView.GetType(), "containersPool").GetValue(poolView);
			GameObject view = Child(pool.gameObject, "ScrollView");
			view.AddComponent<UIPanel>();
			UIScrollView scroll = view.AddComponent<UIScrollView>();
			UIPoolSharpScroll sharp = view.AddComponent<UIPoolSharpScroll>();
			GameObject pages = Child(view, "Pages");
			sharp.grid = pages.AddComponent<UIGrid>();
			scroll.centerOnChild = pages.AddComponent<UICenterOnChild>();
			Set(pool, "scrollView", scroll);
			Set(pool, "sharpScroll", sharp);
			Set(pool, "fastSpringPanel", view.AddComponent<UIFastSpringPanel>());
			Set(pool, "containersGrid", sharp.grid);
			Set(pool, "centerOnChild", scroll.centerOnChild);
			GameObject page = Prefab("ProductionPoolPage");
			page.AddComponent<UIGrid>();
			ProductionWindowPoolItemsContainer cells = page.AddComponent<ProductionWindowPoolItemsContainer>();
			cells.Items = Enumerable.Range(0, cells.ItemsPerContainer).Select(i =>
			{
				GameObject cell = Child(page, "Item" + i);
				cell.AddComponent<UIWidget>();
				return WireParts(cell.AddComponent<ProductionWindowPoolItem>());
			}).ToList();
			Set(pool, "containerPrefab", cells);
			page.SetActive(true);
			WireParts(window);

			RecipeAvailableState recipe = (RecipeAvailableState)FindField(typeof(RecipePanelStateFactory), "availableState")
				.GetValue(FindField(typeof(ProductionWindowRecipeView), "factory").GetValue(FindField(window.GetType(), "_recipeView").GetValue(window)));
			GameObject row = Prefab("RecipeMaterialRow");
			Set(recipe, "MaterialItem_Prefab", WireParts(row.AddComponent<RecipeWindowItem>()));
			row.SetActive(true);
			GameObject result = Prefab("RecipeResult");
			Set(recipe, "ResultItem_Prefab", WireParts(result.AddComponent<RecipeWindowItemResult>()));
			result.SetActive(true);
		}

		/// <summary>The construction window: a row per material the next level needs (have/need, a buy button
		/// priced in gems, a search button) in the window's grid.</summary>
		void WireConstructWindow(Window window)
		{
			ConstructWindowController construct = (ConstructWindowController)window;
			construct.grid.AddComponent<UIGrid>();
			GameObject row = AsPrefab(construct.constructionItem);
			ConstructionItem item = WireAll(row.AddComponent<ConstructionItem>());
			// the buy button holds its label and, second, the price with its gem icon
			Child(item.buyButton, "label");
			Child(item.buyButton, "price");
			item.glow.AddComponent<TweenAlpha>();
			item.glow.AddComponent<TweenScale>();
			item.substrate.AddComponent<TweenScale>();
		}

		/// <summary>A part the generic wiring made in the window that is really a prefab its copies come from:
		/// moved to the scene's prefab holder (active itself, so its copies come out active; the holder keeps it asleep).</summary>
		GameObject AsPrefab(GameObject part)
		{
			part.transform.SetParent(prefabs.transform, false);
			part.SetActive(true);
			return part;
		}
	}
}
