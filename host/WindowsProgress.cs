// The start's part for the progress jobs (12-15): the window parts the level-up, quest and bear windows hold
// in their prefabs beyond what WindowPrefabs wires (item prefabs, clipping panels, buttons' colliders).
using System.Collections.Generic;
using System.Linq;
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

		/// <summary>The chapter window: its start, story and finish panels (found by name), the finish panel's reward
		/// grid of icons with their amounts, and the icon a taken reward flies off as.</summary>
		void WireQuestWindowChapter(Window window)
		{
			GameObject[] panels = new[] { "StartPanel", "StoryPanel", "FinishPanel" }.Select(n => Child(window.gameObject, n)).ToArray();
			Set(window, "chapterObjests", panels);
			SetPrefab(window, "chapterFinish", panels[2]);
			((GameObject)FindField(window.GetType(), "rewardGrid").GetValue(window)).AddComponent<UIGrid>();
			SetPrefab(window, "rewardItem", RewardItemPrefab("ChapterRewardItem"));
			GameObject flying = Child(prefabs, "ChapterCollectedItem");
			flying.AddComponent<UI2DSprite>();
			WireAll(flying.AddComponent<CollectedItem>());
			SetPrefab(window, "collectedItem", flying);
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

		/// <summary>The mining window's view: a grid of one small icon per unit of the mine's capacity (the grid holds
		/// enough for any mine), the counter and rest-time labels and the take button.</summary>
		void WireMiningWindow(Window window)
		{
			MiningWindowView view = WireTree((MiningWindowView)FindField(window.GetType(), "view").GetValue(window));
			UIGrid grid = (UIGrid)FindField(typeof(MiningWindowView), "itemsGrid").GetValue(view);
			for (int i = 0; i < 8; i++)
				Child(grid.gameObject, "Item" + i).AddComponent<UI2DSprite>();
		}

		/// <summary>The hut's bear window. Its parts talk through one shared observer asset. The view shows a card
		/// per bear of the hut (three): its feed button, lock, cloud and four slot views built from a slot prefab that
		/// holds one view per slot state; below is the materials panel, a paged pool of four-cell pages a free slot
		/// opens to pick what the bear mines.</summary>
		void WireBearWindow(Window window)
		{
			BearWindowObserver observer = new BearWindowObserver { name = "BearWindowObserver" };
			Set(window, "_windowObserver", observer);
			BearWindowView view = (BearWindowView)FindField(typeof(BearWindowController), "view").GetValue(window);
			Set(view, "_windowObserver", observer);
			BearWindowMaterialsPanel panel = Child(view.gameObject, "MaterialsPanel").AddComponent<BearWindowMaterialsPanel>();
			Set(view, "_materialsPanel", panel);
			UIContainersPoolHighlightable pool = Child(panel.gameObject, "MaterialsPool").AddComponent<UIContainersPoolHighlightable>();
			GameObject page = Child(prefabs, "BearMaterialsPage");
			BearWindowMaterialsContainer container = page.AddComponent<BearWindowMaterialsContainer>();
			Set(container, "_bearWindowObserver", observer);
			Set(container, "materialItems", Enumerable.Range(0, container.ItemsPerContainer)
				.Select(i => WireAll(Child(page, "Material" + i).AddComponent<BearWindowMaterialGridItem>())).ToList());
			WirePagePool(pool, container);
			Set(panel, "materialsPool", pool);
			WireAll(panel);

			GameObject slot = Child(prefabs, "BearSlot");
			BearWindowSlotStatesController states = slot.AddComponent<BearWindowSlotStatesController>();
			Set(states, "_windowObserver", observer);
			foreach (KeyValuePair<string, System.Type> state in new Dictionary<string, System.Type>
			{
				{ "product", typeof(BearWindowProductSlotItem) }, { "locked", typeof(BearWindowLockedSlotItem) },
				{ "inQueue", typeof(BearWindowInQueueSlotItem) }, { "harvest", typeof(BearWindowHarvestSlotItem) },
				{ "free", typeof(BearWindowFreeSlotItem) }
			})
			{
				Component item = Add(Child(slot, state.Key), state.Value);
				Set(item, "_bearWindowObserver", observer);
				Set(states, state.Key, WireAll(item));
			}
			WireAll(states);
			GameObject food = Child(prefabs, "FlyingFood");
			food.AddComponent<MiracleMove>();
			List<BearWindowItem> cards = new List<BearWindowItem>();
			for (int i = 0; i < 3; i++)
			{
				BearWindowItem card = Child(view.gameObject, "Bear" + i).AddComponent<BearWindowItem>();
				Set(card, "_bearWindowObserver", observer);
				Set(card, "_bearSlotItemPrefab", slot);
				Set(card, "flyingFood", food);
				WireAll(card);
				((GameObject)FindField(typeof(BearWindowItem), "cloud").GetValue(card)).AddComponent<TweenColor>();
				cards.Add(card);
			}
			Set(view, "bearItems", cards);
			WireAll(view);
		}

		/// <summary>The speed-up window of a golden (or tree, tribute): its view's unit and drop icons show tips on touch.</summary>
		void WireSpeedWindowExtended(Window window)
		{
			SpeedWindowExtendedView view = WireTree((SpeedWindowExtendedView)FindField(window.GetType(), "view").GetValue(window));
			foreach (string icon in new[] { "unitIco", "dropIco" })
				((Component)FindField(typeof(SpeedWindowExtendedView), icon).GetValue(view)).gameObject.AddComponent<ClickTipOnCollider>();
		}

		/// <summary>The daily quests window: an arrow and a label per stage (three), grids for the stage's missions and
		/// rewards, and the three fire effects that play around the totem.</summary>
		void WireDailyQuestWindow(Window window)
		{
			DailyQuestWindow daily = (DailyQuestWindow)window;
			daily.stageArrows = Enumerable.Range(1, 3).Select(i => Child(window.gameObject, "StageArrow" + i)).ToArray();
			daily.stageLabel = Enumerable.Range(1, 3).Select(i => Child(window.gameObject, "StageLabel" + i).AddComponent<UILabel>()).ToArray();
			daily.missionGrid.AddComponent<UIGrid>();
			daily.rewardGrid.AddComponent<UIGrid>();
			daily.particlesForPersonage = Enumerable.Range(1, 3).Select(i =>
			{
				GameObject fire = Child(prefabs, "TotemFire" + i);
				fire.AddComponent<ParticleSystem>();
				fire.AddComponent<Renderer>();
				return fire;
			}).ToArray();
		}
	}
}
