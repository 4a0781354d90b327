// The start's part for the friends' jobs (21-25): the keeper island every friend visit lands on, with the
// interface a friend world shows (the friends' top panel and its guest-bonus button).
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>Scene 193, the keeper island: every friend visit loads it (FriendScrollItem sends worldId 193).
		/// It is built as the other islands, and its interface also holds the friends' top panel, which
		/// TopPanelBridge picks in a friend world, with the guest-bonus button GuestBonusManager shows its tiers on.</summary>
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
				panel.transform.SetParent(GameObject.Find("UI Root").transform, false);
				// the button wakes once the scene is up, as it subscribes to the manager in its Awake
				GameObject button = Child(panel.gameObject, "GuestBonusButton", false);
				Child(button, "label").AddComponent<UILabel>();
				Child(button, "icon").AddComponent<UI2DSprite>();
				button.AddComponent<GuestBonusButton>();
				Set(Object.FindObjectOfType<GuestBonusManager>(), "guestBonusButton", button);
				button.SetActive(true);
			});
		}
	}
}
