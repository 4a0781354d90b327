// The start's part for the windows written from their callers (the admin gift, the building sale):
// what their prefabs hold beyond what WindowPrefabs wires, their grids and item cards.
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>The admin gift window lists the gift in its grid, a card per material (icon with its tip, count).</summary>
		void WireAdminGiftWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject card = Prefab("AdminGiftItem");
			GuestActionRewardItem item = WireAll(card.AddComponent<GuestActionRewardItem>());
			((Component)FindField(typeof(GuestActionRewardItem), "rewardSprite").GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "giftItem", card);
			card.SetActive(true); // its copies come out active; the prefab holder keeps it asleep
		}

		/// <summary>The building sale window lays the action's items out in a grid, a card each (its picture with a
		/// tip on touch), as the promo window does.</summary>
		void WireBuildingSaleWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject card = Prefab("BuildingSaleItem");
			UIPromoItem item = WireAll(card.AddComponent<UIPromoItem>());
			((UI2DSprite)FindField(typeof(UIPromoItem), "image").GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "itemsPrefab", card);
			card.SetActive(true);
		}
	}
}
