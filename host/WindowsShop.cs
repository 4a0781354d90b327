// The start's part for the shop jobs (16-20): the window parts the purchase, offer, big-sale, create-animal
// and video-reward windows hold in their prefabs beyond what WindowPrefabs wires (item prefabs, their
// scroll panels and grids), and the island parts those jobs need that the scene builder does not make yet.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>Island parts the shop jobs reach that BuildIslandScene does not hold yet (call it once the island
		/// is up; it fills only what is empty): the effect prefabs ParticleManager lists (one blank effect per
		/// ParticleType), the icon PrefabsManager flies from a bought pack to its counter, the offer and
		/// bank-sale items the sales panel of the top panel lists, and the collider of the feed bubbles
		/// (FeedSample.SetVisible reads it whenever a window switches the HUD).</summary>
		public void WireShopParts()
		{
			foreach (FeedSample bubble in Resources.FindObjectsOfTypeAll<FeedSample>())
				if (bubble.GetComponent<Collider>() == null)
					bubble.gameObject.AddComponent<BoxCollider>();
			GameObject holder = new GameObject("ShopPrefabs");
			holder.SetActive(false);
			ParticleManager particles = Object.FindObjectOfType<ParticleManager>();
			List<GameObject> effects = (List<GameObject>)FindField(typeof(ParticleManager), "particlesPrefabs").GetValue(particles);
			if (effects.Count == 0)
				effects.AddRange(Enum.GetNames(typeof(ParticleType)).Select(name => Child(holder, name)));
			if (PrefabsManager.instance.buyedItem == null)
			{
				GameObject icon = Child(holder, "buyedItem");
				icon.AddComponent<UI2DSprite>();
				PrefabsManager.instance.buyedItem = WireAll(icon.AddComponent<CollectedItem>()).gameObject;
			}
			SalesPresenter sales = TopPanel.GetInstance().GetSalesPresenter();
			if (FindField(typeof(SalesPresenter), "scrollItemPrefab").GetValue(sales) as GameObject == null)
			{
				Set(sales, "scrollItemPrefab", WireAll(Child(holder, "SaleScrollItem").AddComponent<SaleScrollItem>()).gameObject);
				Set(sales, "bankItemPrefab", WireAll(Child(holder, "SaleBankItem").AddComponent<SaleBankItem>()).gameObject);
			}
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
		/// clipped scroll view; its two halves (before and after the video) are containers it switches.</summary>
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
	}
}
