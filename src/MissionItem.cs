/*
 * Builds one mission row of the quest window and carries out that row's actions. Init reads the
 * mission definition and the player's current count from the quest data. It then fills the labels,
 * picks an icon, sizes the description around the skip button, and stores the ids that the search
 * and help code later uses. Help, Skip and the help* methods close or replace the quest window and
 * pass the stored mission data to the search module, the ship window or the stock window.
 * ConfirmedSkip pays in cash, marks the mission as done and asks QuestManager to re-check the
 * quest.
 */
using LitJson;
using SearchUnit;
using System;
using System.Collections;
using System.Collections.Generic;
using ApplicationConsts;
using GameDataModel;
using UnityEngine;

public class MissionItem : MonoBehaviour
{
	/// <summary>
	/// Кнопка пропуска для цепочек заданий.
	/// </summary>
	public GameObject buttonSkip;

	/// <summary>
	/// Label на кнопке пропуска.
	/// </summary>
	public UILabel buttonSkipLabel;
	public UILabel buttonSkipPrice;
	public GameObject buttonHelp;
	public GameObject inProgress;
	public GameObject complete;

	/// <summary>
	/// Фон с обводкой элемента. У сюжетных заданий другой цвет.
	/// </summary>
	[SerializeField]
	private UISprite backing;

	/// <summary>
	/// Текст "требуется/есть".
	/// </summary>
	public UILabel itemNeedHave;
	public UILabel description;
	public UI2DSprite sprite;

	[SerializeField]
	private UIFont mainFont;

	[SerializeField]
	private UIFont storyFont;
	/// <summary>
	/// Unit sids handed on for highlighting. Init fills this from the mission's map list only when
	/// the list is still empty, but from its target list every time.
	/// </summary>
	public List<int> tweenUnitSid;

	/// <summary>
	/// sid текущего квеста.
	/// </summary>
	public int questId;

	/// <summary>
	/// sid текущего задания из квеста.
	/// </summary>
	public int missionId;
	/// <summary>
	/// Cash price of skipping. A value of zero or less hides the skip button.
	/// </summary>
	public int skip;
	public int need;
	public int have;
	/// <summary>
	/// Taken from the mission data and passed unchanged to SearchUnitModule.HelpSwitcher.
	/// </summary>
	private int find;
	public bool isMaterial;
	/// <summary>
	/// Set to true only for missions whose event is "storage". Init never resets it to false.
	/// </summary>
	public bool collect;
	private GameDataModel.QuestData.MissionData missionData;

	/// <summary>
	/// mId is zero-based, while mission keys in the quest data start at 1. For example, mId 0 reads
	/// mission 1 and missionAndCount[1].
	/// </summary>
	public void Init(int qId, int mId)
	{
		questId = qId;
		missionId = mId + 1;
		missionData = GameData.GetModel<QuestDataModel>().GetQuest(qId).GetMission(missionId);
		skip = missionData.skip;
		find = missionData.find;
		// Without a skip button the description widens to 360 and shifts to x 158. With the button
		// it is 246 wide at x 103, which leaves room for the button.
		if (skip <= 0)
		{
			NGUITools.SetActive(buttonSkip, false);
			description.width = 360;
			description.gameObject.transform.localPosition = new Vector2(158f, description.gameObject.transform.localPosition.y);
		}
		else
		{
			description.width = 246;
			description.gameObject.transform.localPosition = new Vector2(103f, description.gameObject.transform.localPosition.y);
		}
		buttonSkipPrice.text = skip.ToString();
		buttonSkipLabel.text = Lang.localeDictionary["flash:1429716360253"];
		have = QuestManager.instance.GetOpenQuest(qId).missionAndCount[mId + 1];
		need = missionData.need;
		// The count is clamped for display. For example, have 7 and need 5 shows "5/5" and the
		// complete marker.
		if (have >= need)
		{
			have = need;
			NGUITools.SetActive(complete, true);
			NGUITools.SetActive(inProgress, false);
		}
		else
		{
			NGUITools.SetActive(complete, false);
			NGUITools.SetActive(inProgress, true);
		}
		itemNeedHave.text = string.Concat(new object[]
		{
			have,
			"/",
			need
		});
		description.text = missionData.title;
		isMaterial = true;
		int materialId = 0;

		// Icon choice starts here. A target mission uses its first target. A map mission uses its
		// first map id, and later rules may override either choice.
		if (missionData.target.Count > 0)
		{
			materialId = missionData.target[0];

			int plant_out = 0;
			PlantDataModel plants = GameData.GetModel<PlantDataModel>();
			
			if (plants.Contains(materialId))
			{
				PlantData plant = plants.GetPlant(materialId);
				// For a plant, the icon comes from its first output that is not a currency. If
				// every output is a currency, plant_out keeps the last key visited. If the target
				// is not a plant, plant_out stays 0 and the target's own sprite is used.
				foreach (var pair in plant.Outs)
				{
					plant_out = pair.Key;
					if(!Stock.IsCurrency(plant_out))break;
				}
			}

			sprite.sprite2D = SpriteManager.instance.GetSprite(plant_out != 0 ? plant_out : materialId);
		}
		else if (missionData.map.Count > 0)
		{
			materialId = missionData.map[0];
			Sprite sprite2D = SpriteManager.instance.GetSprite(materialId);
			if (sprite2D == null)
			{
				// When SpriteManager has no sprite for the id, the icon falls back to the sprite
				// of a scene instance named "<id>(Clone)". If no such instance exists, the icon
				// stays null.
				GameObject gameObject = GameObject.Find(materialId + "(Clone)");
				if (gameObject != null)
				{
					sprite2D = gameObject.GetComponentInChildren<SpriteRenderer>().sprite;
				}
			}
			sprite.sprite2D = sprite2D;
		}

		// Only a "state" mission whose icon is still empty gets a second lookup by its first
		// target.
		if (missionData.mis_event == "state" &&
				sprite.sprite2D == null &&
				missionData.target.Count > 0)
		{
			int sid = missionData.target[0];
			sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		}

		// "visit" and "zone" missions always replace whatever icon was chosen above with a fixed
		// named sprite.
		if (missionData.mis_event == "visit")
			sprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("chief_quest");

		if (missionData.mis_event == "zone")
			sprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("castle_new_territorySmall");

		if (missionData.map.Count > 0)
		{
			if (tweenUnitSid.Count <= 0)
				tweenUnitSid = new List<int>(missionData.map);
		}
		else if (missionData.target.Count > 0)
			tweenUnitSid = new List<int>(missionData.target);

		if (missionData.mis_event == "storage")
			collect = true;
	}

	public GameDataModel.QuestData.MissionData GetMissionData()
	{
		return missionData;
	}

	private string getEvent()
	{
		return missionData.mis_event;
	}

	private string getController()
	{
		return missionData.mis_controller;
	}

	/// <summary>
	/// Нажатие кнопки "Найти".
	/// </summary>
	public void Help()
	{
		SoundManager.Instance.PlaySingle("Click");

		string missionEvent = getEvent();
		string missionController = getController();

		// The quest window is closed before the search starts, so the search module acts on the
		// world with the window gone.
		WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow(false);

		SearchUnitModule.Instance.HelpSwitcher(this, missionEvent, find, missionController);
	}

	/// <summary>
	/// Нажатие кнопки пропуска задания.
	/// </summary>
	public void Skip()
	{
		SoundManager.Instance.PlaySingle("Click");
		// If cash is short, the purchase window opens and nothing is charged. For example, with
		// 500 cash and skip 800, nothing is paid.
		if (Stock.instance.GetMaterialCount(UniqueId.Cash) < skip)
		{
			WindowManager.instance.helper.OpenPurchaseWindow(UniqueId.Cash, WindowPriority.Normal, null);
		}
		else
		{
			// Prices above 1000 need confirmation, and ConfirmedSkip then runs as the callback.
			// For example, 1500 asks first, while 800 skips at once.
			if (skip > 1000)
				WindowManager.instance.helper.OpenConfirmWindow(UniqueId.Cash, skip, ConfirmedSkip);
			else
				ConfirmedSkip();
		}
	}

	/// <summary>
	/// Подтверждена покупка задания.
	/// </summary>
	public void ConfirmedSkip()
	{
		StatData stat = new StatData();
		stat.StatType = StatisticType.actions;
		stat.Controller = "quests";
		stat.Action = "skip";
		PurchaseTip.InitHint(buttonSkip.transform, skip * -1, false);
		Stock.instance.Take(UniqueId.Cash, skip, stat);
		// The mission's count is set to 99999, far above need. UpdateMissionItem clamps it back to
		// need for display.
		QuestManager.instance.GetOpenQuest(questId).missionAndCount[missionId] = 99999;
		// Remove comes before Add because Dictionary.Add throws when the key already exists.
		QuestManager.instance.questDataDictionary.Remove(questId);
		QuestManager.instance.questDataDictionary.Add(questId, QuestManager.instance.GetOpenQuest(questId));

		List<int> questsForComplete = new List<int>();
		questsForComplete.Add(questId);
		
		// The coroutine runs on QuestManager, so it does not depend on this row staying alive.
		QuestManager.instance.StartCoroutine(QuestManager.instance.CheckQuestComplete(questsForComplete, 0f));

		// If the quest is still open, only this row is refreshed. Otherwise the whole quest window
		// closes.
		if (QuestManager.instance.IsOpenQuest(questId))
		{
			UpdateMissionItem();
		}
		else
		{
			WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow(false);
		}
	}

	/// <summary>
	/// Проверка количества материала при нажатие кнопки "Найти" при
	/// типе хранилища.
	/// </summary>
	public void helpStock()
	{
		// Assumes the mission has at least one target. An empty target list throws here.
		int materialId = missionData.target[0];

		if (Stock.instance.GetMaterialCount(materialId) > 0)
		{
			WindowManager.instance.AddWindowToQueue(WindowUtility.stockWindow, WindowPriority.Normal, null);
			var stockWindow = WindowManager.instance.GetWindow<StockWindowController>(WindowUtility.stockWindow);
		}
		else
		{
			WindowManager.instance.helper.OpenSimpleWindow(materialId, WindowPriority.Normal, null, SimpleWindowType.Default);
			// The handler removes itself after the first window close, so each failed check
			// triggers a single search.
			Window.OnCloseWindow += CloseSimpleWindow;
		}
	}

	/// <summary>
	/// Меняет стилизацию элемента. У сюжетных и обычных разная цветовая гамма.
	/// </summary>
	public void SwitchStyle(string type)
	{
		// Story quests get purple ribbons, outlined text and the story font. Every other type gets
		// the plain sprites, no effects and the main font.
		if (type == QuestType.Story)
		{
			buttonHelp.GetComponent<UISprite>().spriteName = "SimpleRibbonPurple";
			backing.spriteName = "ItemBackingPurple";
			description.effectStyle = UILabel.Effect.Outline8;
			description.effectDistance = new Vector2(1.5f, 1.5f);
			description.effectColor = new Color32((byte)65, (byte)18, (byte)135, (byte)255);
			description.color = Color.white;
			itemNeedHave.bitmapFont = storyFont;
			itemNeedHave.spacingX = -3;
			itemNeedHave.effectStyle = UILabel.Effect.Outline8;
			itemNeedHave.effectDistance = new Vector2(1.3f, 1.3f);
			itemNeedHave.effectColor = new Color32((byte)65, (byte)18, (byte)135, (byte)255);
		}
		else
		{
			buttonHelp.GetComponent<UISprite>().spriteName = "SimpleRibbon";
			backing.spriteName = "ItemBacking";
			description.effectStyle = UILabel.Effect.None;
			itemNeedHave.bitmapFont = mainFont;
			itemNeedHave.spacingX = -10;
			itemNeedHave.effectStyle = UILabel.Effect.None;
		}
	}

	public void helpShip(bool loadToShip)
	{
		// If materials 816 or 789 are the target, the ship window opens even when the stock count
		// is zero.
		WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow(false);
		int materialId = missionData.target[0];

		if (Stock.instance.GetMaterialCount(materialId) > 0 ||
				materialId == 816 ||
				materialId == 789)
		{
			ShipWindow shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
			NGUITools.SetActive(shipWindow.gameObject, true);
			shipWindow.Initialization(false);
			shipWindow.OnHelp(materialId, loadToShip);
		}
		else
		{
			WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, null, SimpleWindowType.Stock);
			// Unlike helpStock, this path opens the generic stock notice with material 0 instead
			// of the target id.
			Window.OnCloseWindow += CloseSimpleWindow;
		}
	}

	/// <summary>
	/// Runs on the first window close of any kind, whichever window it is, and then unsubscribes.
	/// It starts a search for the mission's first target.
	/// </summary>
	private void CloseSimpleWindow(Window wnd, bool CascadeClose)
	{
		int materialId = missionData.target[0];
		
		Helper.HelperSearch(materialId);
		Window.OnCloseWindow -= CloseSimpleWindow;
	}

	/// <summary>
	/// Does nothing except close the quest window, unless the mission event is "state".
	/// </summary>
	public void findTerritory()
	{
		WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow(false);

		string missionEvent = missionData.mis_event;
		if (missionEvent == "state")
		{
			territoryHelp();

		}
	}

	private void territoryHelp()
	{
		if (missionData.target.Count > 0)
		{
			string territoryId = missionData.target[0].ToString();
			// Territory "1" is never passed on.
			if (territoryId != "1")
				Helper.TerritoryHelp(territoryId);
		}
	}

	/// <summary>
	/// Uses only the first target as the zone id. With no targets it does nothing.
	/// </summary>
	public void zoneHelp()
	{
		if (missionData.target.Count > 0)
		{
			int zoneId = missionData.target[0];
			Helper.ZoneHelp(zoneId);
		}
	}

	/// <summary>
	/// Returns the first open resource in list order, and UnderAll is called on it. Returns null
	/// for an empty list or when no sid is open.
	/// </summary>
	public static Unit GetResource(List<int> sids)
	{
		Unit item = null;

		foreach (int sid in sids)
		{
			item = AppManager.instance.GetOpenResource(sid);
			if (item != null)
			{
				Resource br = item.GetComponent<Resource>();
				br.UnderAll();
				break;
			}
		}

		return item;
	}

	/// <summary>
	/// Queues a hold window with one OK button, a localized title and message, and the given sprite
	/// id. The sprite id defaults to an empty string.
	/// </summary>
	private void CreateHoldWindow(string sid = "")
	{
		ButtonHoldWindow[] buttons = new ButtonHoldWindow[1];
		buttons[0] = new ButtonHoldWindow(Lang.localeDictionary["flash:1382952380242"], SimpleArgs.button.OK);
		Hashtable args = new Hashtable();

		args.Add("title", Lang.localeDictionary["flash:1382952380330"]);
		args.Add("message", Lang.localeDictionary["flash:1382952379745"]);
		args.Add("buttons", buttons);
		args.Add("spriteId", sid);
		WindowManager.instance.AddWindowToQueue(WindowUtility.holdWindow, WindowPriority.Normal, args);
	}

	/// <summary>
	/// Always shows the complete state, because it is only called after a skip. It re-reads the
	/// count and clamps it to need.
	/// </summary>
	private void UpdateMissionItem()
	{
		NGUITools.SetActive(complete, true);
		NGUITools.SetActive(inProgress, false);
		have = QuestManager.instance.GetOpenQuest(questId).missionAndCount[missionId];
		if (have > need)
		{
			have = need;
		}
		itemNeedHave.text = string.Concat(new object[]
		{
			have,
			"/",
			need
		});
	}
}
