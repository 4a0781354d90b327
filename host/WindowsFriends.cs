// The start's part for the friends' jobs (21-25): the keeper island every friend visit lands on, with the
// interface a friend world shows (the friends' top panel and its guest-bonus button).
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>Scene 193, the keeper island: every friend visit loads it (FriendScrollItem sends worldId 193).
		/// It is built as the other islands, but its interface shows the friends' top panel (the one TopPanelBridge
		/// picks in a friend world) in place of the player's own, with the guest-bonus button GuestBonusManager shows
		/// its tiers on.</summary>
		public void RegisterFriendIsland()
		{
			string sid = WorldManager.KEEPER_TERRITORY_ID;
			EngineLoop.RegisterScene(sid, () =>
			{
				// a root like the scene's others, so LoadManager's Awake finds it when the scene wakes;
				// its friends strip pools its rows from a prefab of its own
				prefabs = new GameObject("Prefabs");
				prefabs.SetActive(false);
				TopPanelFriends panel = Root("TopPanelFriends").AddComponent<TopPanelFriends>();
				Wire(panel, "friendsPresenter");
				WireFriendsStrip((FriendsPresenterNew)FindField(typeof(TopPanelFriends), "friendsPresenter").GetValue(panel));
				foreach (MonoBehaviour part in prefabs.GetComponentsInChildren<MonoBehaviour>(true))
					FillSerializedDefaults(part);
				WireAll(panel);
				Child(FindField(typeof(TopPanelFriends), "freeGuestsActions").GetValue(panel) as GameObject, "count").AddComponent<UILabel>();
				BuildIslandScene(sid);
				// the friends' panel stands in the place of the player's own top panel
				TopPanel own = Object.FindObjectOfType<TopPanel>();
				panel.transform.SetParent(own.transform.parent, false);
				own.gameObject.SetActive(false);
				// the button wakes once the scene is up, as it subscribes to the manager in its Awake
				GameObject button = Child(panel.gameObject, "GuestBonusButton", false);
				Child(button, "label").AddComponent<UILabel>();
				Child(button, "icon").AddComponent<UI2DSprite>();
				button.AddComponent<GuestBonusButton>();
				Set(Object.FindObjectOfType<GuestBonusManager>(), "guestBonusButton", button);
				button.SetActive(true);
			});
		}

		/// <summary>The travel window fades two clouds in over the old island and out over the new one.</summary>
		void WireTravelLoadWindow(Window window)
		{
			TravelLoadWindow travel = (TravelLoadWindow)window;
			travel.tweenClouds = new[] { Child(window.gameObject, "cloud1").AddComponent<TweenAlpha>(), Child(window.gameObject, "cloud2").AddComponent<TweenAlpha>() };
		}

		/// <summary>The guest-bonus reward window lists the reward tier's materials in its grid, one card each
		/// (icon with its tip, count, highlight and backing).</summary>
		void WireGetGuestRewardWindow(Window window)
		{
			window.grid.AddComponent<UIGrid>();
			GameObject card = Prefab("GuestActionRewardItem");
			GuestActionRewardItem item = WireAll(card.AddComponent<GuestActionRewardItem>());
			foreach (string icon in new[] { "rewardSprite", "actionsSprite" })
				((Component)FindField(typeof(GuestActionRewardItem), icon).GetValue(item)).gameObject.AddComponent<ClickTipOnCollider>();
			Set(window, "guestRewardItem", card);
			card.SetActive(true); // its copies come out active; the prefab holder keeps it asleep
		}
	}
}
