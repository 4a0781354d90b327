// The start's part for the progress jobs (12-15): the window parts the level-up, quest and bear windows hold
// in their prefabs beyond what WindowPrefabs wires (item prefabs, clipping panels, buttons' colliders).
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public partial class GameHost
	{
		/// <summary>WireAll, then the same for each of the game's own parts it gave a child object (a window's view,
		/// its items), down the tree, as a prefab holds them all wired.</summary>
		static T WireTree<T>(T owner) where T : Component
		{
			WireAll(owner);
			for (System.Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					Component part = f.GetValue(owner) as Component;
					if (part != null && part.GetType().Assembly == typeof(Window).Assembly && part.transform.parent == owner.transform)
						WireTree(part);
				}
			return owner;
		}

		/// <summary>Puts an item prefab in a window part's field, in place of the plain child WireAll gave it.</summary>
		static void SetPrefab(Component owner, string field, GameObject prefab)
		{
			GameObject part = FindField(owner.GetType(), field).GetValue(owner) as GameObject;
			if (part != null)
				Object.DestroyImmediate(part);
			Set(owner, field, prefab);
		}

		/// <summary>An item prefab of a window's grid: a sprite with a tip on touch and its amount label.</summary>
		GameObject RewardItemPrefab(string name)
		{
			GameObject item = Child(prefabs, name);
			item.AddComponent<UI2DSprite>();
			item.AddComponent<BoxCollider>();
			item.AddComponent<ClickTipOnCollider>();
			Child(item, "count").AddComponent<UILabel>();
			return item;
		}

		/// <summary>The level-up window slides its first child in; its new-items strip is a clipped panel holding
		/// the grid, its reward grid lays out reward icons, and its close buttons are touched through colliders.</summary>
		void WireLevelUpWindow(Window window)
		{
			window.gameObject.AddComponent<UIPanel>();
			GameObject strip = Child(window.gameObject, "NewItemsPanel");
			strip.AddComponent<UIPanel>();
			window.grid.transform.SetParent(strip.transform, false);
			window.grid.AddComponent<UIGrid>();
			foreach (string button in new[] { "roundCloseBttn", "closeBttn" })
				((GameObject)FindField(window.GetType(), button).GetValue(window)).AddComponent<BoxCollider>();
			((GameObject)FindField(window.GetType(), "rewardGrid").GetValue(window)).AddComponent<UIGrid>();
			SetPrefab(window, "rewardItem", RewardItemPrefab("LevelUpRewardItem"));
			GameObject openItem = Child(prefabs, "LevelUpNewItem");
			WireAll(openItem.AddComponent<LevelUpItem>());
			SetPrefab(window, "newOpenItem", openItem);
		}

		/// <summary>The fading backdrop a window closing with a delay hands its hiding to (Window.CloseWindowWithDelay).</summary>
		static void AddFade(Window window)
		{
			GameObject fade = Child(window.gameObject, "Fade");
			UIFadeController controller = fade.AddComponent<UIFadeController>();
			controller.sprite = fade.AddComponent<UISprite>();
			controller.tween = fade.AddComponent<TweenAlpha>();
		}

		/// <summary>A reward icon of the quest windows: the material's sprite and amount, with a tip on touch.</summary>
		GameObject QuestRewardItemPrefab(string name)
		{
			GameObject item = Child(prefabs, name);
			item.AddComponent<BoxCollider>();
			item.AddComponent<ClickTipOnCollider>();
			WireAll(item.AddComponent<QuestUniversalItem>());
			return item;
		}

		/// <summary>The quest reward window fills its grid with reward icons; its thanks line is a label. On close each
		/// reward flies from the HUD to its counter as a collected-item icon.</summary>
		void WireQuestRewardWindow(Window window)
		{
			QuestRewardWindow reward = (QuestRewardWindow)window;
			GameObject flying = Child(prefabs, "QuestCollectedItem");
			flying.AddComponent<UI2DSprite>();
			WireAll(flying.AddComponent<CollectedItem>());
			SetPrefab(reward, "collectedItem", flying);
			SetPrefab(reward, "rewardItem", QuestRewardItemPrefab("QuestRewardItem"));
			reward.thanksLabel.AddComponent<UILabel>();
		}

		/// <summary>The quest window pools one row per open quest into a table inside a scroll view; a row lists
		/// its missions (each with search and skip buttons) and its reward icons.</summary>
		void WireQuestWindow(Window window)
		{
			GameObject scroll = Child(window.gameObject, "Scroll");
			scroll.AddComponent<UIScrollView>();
			window.grid.transform.SetParent(scroll.transform, false);
			window.grid.AddComponent<UITable>();
			GameObject row = Child(prefabs, "QuestItem");
			QuestItemController quest = row.AddComponent<QuestItemController>();
			GameObject mission = Child(prefabs, "MissionTargetItem");
			WireAll(mission.AddComponent<MissionTargetItem>());
			Set(quest, "missionItem", mission);
			Set(quest, "questRewardItem", QuestRewardItemPrefab("QuestRewardSmallItem"));
			Set(quest, "maxRewardElements", 3);
			WireTree(quest);
			WireTree((QuestWindowView)FindField(window.GetType(), "view").GetValue(window));
			Set(window, "questItemPrefab", row);
			AddFade(window);
		}
	}
}
