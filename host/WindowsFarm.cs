// The start's part for the farm jobs (1-5): the parts of the windows that fields, animals, resources and
// buildings open that the generic wiring cannot know (item prefabs, the panels and grids they sit in).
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

			GameObject tipElement = Prefab("RecipeTipElement");
			tipElement.AddComponent<UI2DSprite>();
			Child(tipElement, "count").AddComponent<UILabel>();
			plants.recipeTipElement = tipElement;
			tipElement.SetActive(true); // its copies come out active; the prefab holder keeps it asleep

			GameObject card = Prefab("PlantItem");
			card.AddComponent<UIWidget>();
			card.AddComponent<BoxCollider>();
			card.AddComponent<TweenAlpha>();
			card.AddComponent<UIDragScrollView>();
			PlantItem item = WireAll(card.AddComponent<PlantItem>());
			foreach (string glow in new[] { "_shineObject", "_arrowObject" })
				((GameObject)FindField(typeof(PlantItem), glow).GetValue(item)).AddComponent<TweenAlpha>();
			plants.plantItem = card;
			card.SetActive(true);
		}
	}
}
