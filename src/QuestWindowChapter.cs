/*
 * Shows one of three panels for a chapter and quest looked up in the game JSON by the ids passed
 * to OpenWindow: a start panel with the chapter target, a finish panel with the chapter bonus, or
 * a story panel with the quest target. Each panel switches the visible panel, shows the chapter's
 * character through ShowPersonage, fills its labels and calls SetWindowSize last, because that
 * size is computed from label heights. The finish panel adds its rewards to Stock as soon as it is
 * shown. GetReward later only spawns flying pickups from the same reward dictionary. CloseWindow
 * releases the loaded character sprite and the spawned reward rows.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWindowChapter : Window
{
	/// <summary>
	/// Panels are found by GameObject name ("StartPanel", "FinishPanel", "StoryPanel") in
	/// SwitchChapterType.
	/// </summary>
	[SerializeField]
	private GameObject[] chapterObjests;

	[SerializeField]
	private GameObject chapterFinish;

	[SerializeField]
	private UI2DSprite characterSprite;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel descriptionLabel;

	[SerializeField]
	private UILabel targetText;

	[SerializeField]
	private UI2DSprite targetSprite;

	[SerializeField]
	private UILabel targetButtonLabel;

	[SerializeField]
	private UILabel rewardText;

	[SerializeField]
	private UILabel rewardButtonText;

	[SerializeField]
	private GameObject collectedItem;

	[SerializeField]
	private GameObject rewardItem;

	[SerializeField]
	private GameObject rewardGrid;

	[SerializeField]
	private UISprite backgroundSprite;

	[SerializeField]
	private UISprite questRewardBacking;

	[SerializeField]
	private UISprite roundBacking;

	[SerializeField]
	private UI2DSprite storyTargerSprite;

	[SerializeField]
	private UILabel storyTargerDescriptionLabel;

	[SerializeField]
	private UILabel storyButtonLabel;

	/// <summary>
	/// Kept so CloseWindow can unload the sprite that ShowPersonage loaded.
	/// </summary>
	private Sprite loadedSprite;

	private string chapterId;

	private string questId;

	private JsonData chapterData;

	private JsonData questData;

	/// <summary>
	/// Filled only by ChapterFinish, so GetReward needs a finish panel to have been shown first;
	/// otherwise this is null.
	/// </summary>
	private Dictionary<int, int> reward;

	private static Dictionary<string, int> asl;

	private void ChapterStart()
	{
		SwitchChapterType("StartPanel");
		ShowPersonage();
		// The target is an item id stored as text; int.Parse throws FormatException if it is not
		// numeric.
		string text = chapterData["target"].ToString();
		targetText.text = Lang.localeDictionary["flash:1426177901851"] + " " + Lang.GetTitle(int.Parse(text));
		targetSprite.sprite2D = SpriteManager.instance.GetSprite(int.Parse(text));
		SpriteManager.MakeSpritePerfect(targetSprite, 120, 120);
		targetButtonLabel.text = Lang.localeDictionary["flash:1424770409895"];
		titleLabel.text = chapterData["title"].ToString();
		descriptionLabel.text = chapterData["description"].ToString();
		SetWindowSize();
	}

	private void ChapterFinish()
	{
		SwitchChapterType("FinishPanel");
		ShowPersonage();
		reward = new Dictionary<int, int>();
		// Bonus keys are item ids and values are counts, e.g. key "5" with value 3 gives reward[5]
		// = 3.
		foreach (string key in chapterData["bonus"].Keys)
		{
			reward.Add(int.Parse(key), int.Parse(chapterData["bonus"][key].ToString()));
		}
		// Rewards reach Stock here when the panel opens, not when the reward button is pressed.
		Stock.instance.AddAll(reward);
		foreach (KeyValuePair<int, int> item in reward)
		{
			GameObject gameObject = NGUITools.AddChild(rewardGrid, rewardItem);
			UI2DSprite component = gameObject.GetComponent<UI2DSprite>();
			component.sprite2D = SpriteManager.instance.GetSprite(item.Key);
			UILabel componentInChildren = gameObject.GetComponentInChildren<UILabel>();
			componentInChildren.text = item.Value.ToString();
			// Rows are destroyed by ClearObjects in CloseWindow, so reopening does not stack old
			// rows.
			objectsToClear.Add(gameObject);
		}
		// Lays out the grid once, after every row has been added.
		rewardGrid.GetComponent<UIGrid>().Reposition();
		rewardText.text = Lang.localeDictionary["flash:1382952380000"];
		rewardButtonText.text = Lang.localeDictionary["flash:1404394519330"];
		titleLabel.text = questData["title"].ToString();
		descriptionLabel.text = questData["description"].ToString();
		SetWindowSize();
	}

	private void ChapterStory()
	{
		SwitchChapterType("StoryPanel");
		ShowPersonage();
		string text = questData["target"].ToString();
		storyTargerDescriptionLabel.text = Lang.localeDictionary["flash:1426177901851"] + Lang.GetTitle(int.Parse(text));
		storyTargerSprite.sprite2D = SpriteManager.instance.GetSprite(int.Parse(text));
		Debug.LogError(text);
		storyButtonLabel.text = Lang.localeDictionary["flash:1424770409895"];
		titleLabel.text = questData["title"].ToString();
		descriptionLabel.text = questData["description"].ToString();
		SetWindowSize();
	}

	private void SwitchChapterType(string enableObjName)
	{
		// Only a panel whose name matches is shown and every other panel is hidden; if no name
		// matches, all panels end up hidden.
		foreach (GameObject gameObject in chapterObjests)
		{
			if (gameObject.name == enableObjName)
			{
				NGUITools.SetActive(gameObject, true);
			}
			else
			{
				NGUITools.SetActive(gameObject, false);
			}
		}
	}

	public void BeginChapter()
	{
		SoundManager.Instance.PlaySingle("Click");
		CloseWindow();
	}

	public void GetReward()
	{
		SoundManager.Instance.PlaySingle("Click");
		OverDepthItems.instance.SetActive(true);
		foreach (KeyValuePair<int, int> item in reward)
		{
			// Sets sid and achievement on the template before AddChild, so the new child is
			// created with them.
			GameObject gameObject = collectedItem;
			gameObject.GetComponent<CollectedItem>().sid = item.Key;
			gameObject.GetComponent<CollectedItem>().achievement = false;
			gameObject = NGUITools.AddChild(OverDepthItems.instance.gameObject, gameObject);
			// Scatters each pickup up to 0.2 units around the window position on x and y.
			gameObject.transform.position = base.transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), 0f);
			CollectedItem component = gameObject.GetComponent<CollectedItem>();
			component.StartCoroutine(component.boom(true, Vector3.zero));
			OverDepthItems.instance.LastObjectSpawned(gameObject);
		}
		CloseWindow();
	}

	private void ShowPersonage(string character = "")
	{
		// All three panel methods pass no argument, so the character always comes from the
		// chapter's personage value.
		if (string.IsNullOrEmpty(character))
		{
			character = chapterData["personage"].ToString();
		}
		switch (character)
		{
		case "1":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharChief");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "2":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharProf");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "3":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharGirl");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "4":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharBoy");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "6":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharSpirit");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "8":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharZikimus");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "10":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharShaman");
			characterSprite.sprite2D = loadedSprite;
			break;
		case "11":
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharZikimund");
			characterSprite.sprite2D = loadedSprite;
			break;
		// Ids without a case, such as "5" or "7", get the same sprite as "2".
		default:
			loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/GoalsCharProf");
			characterSprite.sprite2D = loadedSprite;
			break;
		}
		SpriteManager.MakeSpritePerfect(characterSprite, 350, 550);
	}

	private void SetWindowSize()
	{
		int height;
		// With the finish panel shown, description 100, reward backing 200 and title 40 give a
		// height of 100 + 200 + 40 + 50 = 390.
		if (chapterFinish.activeSelf)
		{
			height = descriptionLabel.height + questRewardBacking.height + titleLabel.height + 50;
		}
		else
		{
			height = descriptionLabel.height + roundBacking.height + titleLabel.height + 50;
		}
		backgroundSprite.SetDimensions(backgroundSprite.width, height);
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		// The as cast yields null when the value is not a string; questId is converted with
		// ToString, so a number also works.
		chapterId = (contentParams["chapterId"] as string);
		questId = contentParams["questId"].ToString();
		chapterData = GameData.instance.jsonData["chapters"][chapterId];
		questData = GameData.instance.jsonData["quests"][questId];
		// Without a status, or with a status not in the cases below, no panel is filled and only
		// the opening animation runs.
		if (contentParams.ContainsKey("status"))
		{
			switch (contentParams["status"] as string)
			{
			case "start":
				ChapterStart();
				break;
			case "finish":
				ChapterFinish();
				break;
			case "story":
				ChapterStory();
				break;
			}
		}
		iTween.ScaleFrom(base.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		// The sprite is detached from the widget before the asset is unloaded.
		characterSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
		base.CloseWindow(CascadeClose);
		// ScaleFrom animates toward the current scale, so a scale left below 1 by an unfinished
		// animation is reset for the next open.
		if (base.transform.localScale.x < 1f)
		{
			base.transform.localScale = Vector3.one;
		}
		ClearObjects();
	}
}
