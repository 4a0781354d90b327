// The start's part for the friends' jobs (21-25): the keeper island every friend visit lands on, with the
// interface a friend world shows (the friends' top panel and its guest-bonus button), and the parts of the windows
// these jobs open that the generic wiring cannot know: the travel window's clouds, the guest-bonus reward cards, the
// friends' gifts rows, the pinata game, the daily gift's cards and the calendar's day cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>Scene 193, the keeper island: every friend visit loads it (FriendScrollItem sends worldId 193).
		/// It is built as the other islands, but its interface shows the friends' top panel (the one TopPanelBridge
		/// picks in a friend world) in place of the player's own, with the guest-bonus button GuestBonusManager shows
		/// its tiers on.</summary>
		void RegisterFriendIsland()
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
				// the home button: a territory button named so, that takes the player back to the island left for the visit
				GameObject home = (GameObject)FindField(typeof(TopPanelFriends), "homeButton").GetValue(panel);
				home.name = "HomeButton";
				home.AddComponent<BoxCollider>();
				home.AddComponent<TerritoryItem>();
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

		/// <summary>The friends' gifts window lists who sent gifts and what, a row per friend (name, photo, striped
		/// backing) and a card per material (icon, count), each in its own grid.</summary>
		void WireResourcesFromFriendsWindow(Window window)
		{
			GameObject friend = Prefab("ResourcesFromFriendsFriendItem");
			WireAll(friend.AddComponent<ResourcesFromFriendsFriendItem>());
			friend.SetActive(true);
			GameObject resource = Prefab("ResourcesFromFriendsResourceItem");
			WireAll(resource.AddComponent<ResourcesFromFriendsResourceItem>());
			resource.SetActive(true);
			Set(window, "friendPrefab", friend);
			Set(window, "resourcePrefab", resource);
		}

		/// <summary>The pinata window: the reward icons along its progress bar (a tip each), and the game: the blade
		/// (a kinematic body with its trigger circle) following the pointer, the pinata (a kinematic body, held where it hangs,
		/// with its hit capsule), a prefab of the pinata's look for each level (its animated parts each on a part of its
		/// own, balloons, tweens), and the hit sparks and final explosion.</summary>
		void WirePinataWindow(Window window)
		{
			Set(window, "icons", Enumerable.Range(0, 5).Select(i =>
			{
				GameObject icon = Child(window.gameObject, "icon" + i);
				Child(icon, "tip").AddComponent<PinataRewardIcon>();
				return WireAll(icon.AddComponent<GrayscaleSwitcher>());
			}).ToArray());
			PinataGameController game = (PinataGameController)FindField(typeof(PinataWindow), "pinataGameController").GetValue(window);

			Wire(game, "blade");
			Blade blade = (Blade)FindField(typeof(PinataGameController), "blade").GetValue(game);
			blade.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			blade.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
			Set(blade, "followTransform", blade.transform);

			Wire(game, "pinataContoller");
			PinataController controller = (PinataController)FindField(typeof(PinataGameController), "pinataContoller").GetValue(game);
			GameObject body = Child(controller.gameObject, "Pinata");
			Set(body.AddComponent<Pinata>(), "rb", body.AddComponent<Rigidbody2D>());
			body.GetComponent<Rigidbody2D>().isKinematic = true;
			body.GetComponent<Pinata>().collider = body.AddComponent<CapsuleCollider2D>();
			Set(controller, "pinata", body.GetComponent<Pinata>());
			Wire(controller, "particleController");
			WireAll(FindField(typeof(PinataController), "particleController").GetValue(controller) as PinataParticleController);
			Set(controller, "pinataPrefabs", Enumerable.Range(0, 3).Select(level =>
			{
				GameObject look = Prefab("PinataLevel" + level);
				PinataAnimationController anim = look.AddComponent<PinataAnimationController>();
				foreach (string part in new[] { "leftHand", "rightHand", "leftPaw", "rightPaw", "head", "body" })
					Set(anim, part, Child(Child(look, part + "Part"), part).AddComponent<Animator>());
				Set(anim, "bodyTweenScale", Child(look, "bodyScale").AddComponent<TweenScale>());
				Set(anim, "allPartsShakeTween", Child(look, "shake").AddComponent<TweenPosition>());
				GameObject balloons = Child(look, "Ballons");
				for (int i = 0; i < 3; i++)
					Child(balloons, "Ballon" + i);
				look.SetActive(true); // its copies come out active; the prefab holder keeps it asleep
				return look;
			}).ToArray());
			WireAll(game);
		}

		/// <summary>The daily gift window deals a card per day (day label, backing, icon, count, glows, the mark of a
		/// day taken, a face and a back that flip, stars with their trail) into its grid; its take and confirm buttons
		/// carry their labels, and today's big panel shows the gift.</summary>
		void WireEverydayBonusWindow(Window window)
		{
			GameObject card = Prefab("EverydayBonusItem");
			EverydayBonusItem item = card.AddComponent<EverydayBonusItem>();
			item.glow = new[] { Child(card, "glow0"), Child(card, "glow1") };
			foreach (GameObject glow in item.glow)
				glow.AddComponent<UISprite>();
			WireAll(item);
			Child(item.back, "backing").AddComponent<UISprite>();
			Child(item._stars.gameObject, "trail").AddComponent<ParticleSystem>();
			Set(window, "item", card);
			card.SetActive(true); // its copies come out active; the prefab holder keeps it asleep

			GameObject take = (GameObject)FindField(typeof(EverydayBonusWindow), "takeButton").GetValue(window);
			take.AddComponent<UIButton>();
			Child(take, "label").AddComponent<UILabel>();
			Child((GameObject)FindField(typeof(EverydayBonusWindow), "confirmButton").GetValue(window), "label").AddComponent<UILabel>();
			WireAll((EverydayBonusTodayItem)FindField(typeof(EverydayBonusWindow), "everydayCloudTodayItem").GetValue(window));
		}

		/// <summary>The calendar window: a cell for each day of a month (its day number, get and buy controls with
		/// their labels and buttons, price, count, marks, backing, icon), the month's reward icon with its tip, the
		/// collect button's label and the window's backing sprite.</summary>
		void WireCalendarWindow(Window window)
		{
			CalendarWindowView calendar = (CalendarWindowView)window;
			GameObject days = Child(window.gameObject, "days");
			List<CalendarItem> cells = Enumerable.Range(1, 31).Select(day =>
			{
				GameObject cell = Child(days, "day" + day);
				CalendarItem item = WireAll(cell.AddComponent<CalendarItem>());
				Set(item, "_itemId", day);
				foreach (string control in new[] { "_buyControl", "_getTodayControl" })
					((GameObject)FindField(typeof(CalendarItem), control).GetValue(item)).AddComponent<UILabel>();
				return item;
			}).ToList();
			Set(calendar, "_children", cells);
			calendar.itemTransform = cells.Select(cell => cell.transform).ToArray();
			calendar.rewardTransform = Child(window.gameObject, "reward").transform;
			WireAll(calendar);
			window.Background.AddComponent<UISprite>(); // the cells' sparkles play over it
			((Component)FindField(typeof(CalendarWindowView), "_rewardItemIcon").GetValue(calendar)).gameObject.AddComponent<ClickTipOnCollider>();
			Child(((Component)FindField(typeof(CalendarWindowView), "_buttonCollectReward").GetValue(calendar)).gameObject, "label").AddComponent<UILabel>();
		}
	}
}
