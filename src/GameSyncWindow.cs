/*
 * Lets the player pick which progress to keep: the current local state, or one of the saves in the
 * JSON passed as "data", skipping keys containing "backup". Each choice becomes a SyncItem in the
 * grid, and the chosen id in choosedItemId drives Sync. With more than three items the list
 * scrolls and shows arrows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GameSyncWindow : Window
{
	public UILabel titleLabel;
	public UILabel okButton;
	public GameObject syncItem;
	public UISprite backSprite;
	public string choosedItemId;
	public GameObject leftArrow;
	public GameObject rightArrow;
	private UIScrollView scroll;
	private UIGrid uiGrid;
	private int itemsCount;

	void Awake()
	{
		titleLabel.text = Lang.localeDictionary["flash:1382952379797"];
		okButton.text = Lang.localeDictionary["flash:1382952380298"];

		scroll = grid.GetComponentInParent<UIScrollView>();

		uiGrid = grid.GetComponent<UIGrid>();
	}

	private void Initialization(JsonData syncData)
	{
		itemsCount = 0;

		int level = UserManager.instance.userLevel;
		int money = Stock.instance.GetMaterialCount(3);
		int energy = Stock.instance.GetMaterialCount(2);
		int fantasy = Stock.instance.GetMaterialCount(1);
		string name = Lang.localeDictionary["flash:1482919009899"];

		// The first item always shows local progress from the player's level and stock materials
		// 1–3, with id "current".
		GameObject item = NGUITools.AddChild(grid, syncItem);
		item.GetComponent<SyncItem>().Initialization(level, fantasy, money, energy, name, 0, "current", true);
		item.name = "1";
		objectsToClear.Add(item);
		itemsCount++;

		int count = 2;
		foreach (string key in syncData.Keys)
		{
			if (key.Contains("backup"))
				continue;
			
			JsonData saveData = syncData[key];
			CustomLogger.DebugLogger.Log(this, saveData.ToJson());
			// Each save must hold level, "3", "2", aka and lastvisit as integer text where parsed,
			// or int.Parse throws; appVersion is optional and defaults to "0.0.0".
			int lvl = int.Parse(saveData["level"].ToString());
			int fntsy = 0;
			int mny = int.Parse(saveData["3"].ToString());
			int ernrgy = int.Parse(saveData["2"].ToString());
			string nm = saveData["aka"].ToString();
			int lastvisit = int.Parse(saveData["lastvisit"].ToString());
			string version = "0.0.0";
			if (saveData.Keys.Contains("appVersion"))
			{
				version = saveData["appVersion"].ToString();
			}

			bool VERSION_FIT = LoadManager.CheckVersion(version);

			GameObject item1 = NGUITools.AddChild(grid, syncItem);

			if (VERSION_FIT)
			{
				item1.name = count.ToString();
			}
			else
			{
				// Saves that fail the version check get names offset by 100, so the third item, if
				// incompatible, is named "103".
				item1.name = (count + 100).ToString();
			}
			count++;
			item1.GetComponent<SyncItem>().Initialization(lvl, fntsy, mny, ernrgy, nm, lastvisit, key, VERSION_FIT);
			objectsToClear.Add(item1);
			itemsCount++;
		}

		scroll.ResetPosition();

		if (itemsCount <= 3)
		{
			scroll.enabled = false;
			NGUITools.SetActive(leftArrow, false);
			NGUITools.SetActive(rightArrow, false);
			uiGrid.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			scroll.enabled = true;
			NGUITools.SetActive(rightArrow, true);
			uiGrid.pivot = UIWidget.Pivot.Left;
		}

		if (itemsCount < 3)
			backSprite.SetDimensions(573, 445);
		else if (itemsCount == 3)
			backSprite.SetDimensions(785, 445);
		else
			backSprite.SetDimensions(785, 445);

		scroll.GetComponent<UIProgressBar>().value = 0;

		UpdateScrollArrows(0);
		StartCoroutine(ScrollReposition());
	}

	IEnumerator ScrollReposition()
	{
		// Waits to the end of the frame before laying out the newly added children and resetting
		// the scroll.
		yield return new WaitForEndOfFrame();
		uiGrid.Reposition();
		uiGrid.repositionNow = true;
		if (scroll.enabled)
			scroll.ResetPosition();
	}

	/// <summary>
	/// Uses the scroll progress value. With 5 items the offset is 8, so the left arrow hides below
	/// 1/8+0.01 = 0.135, the right arrow hides above 7/8−0.03 = 0.845, and both show in between.
	/// </summary>
	public void UpdateScrollArrows(float value)
	{
		if (itemsCount <= 3) return;

		float offset = (float)(itemsCount + 3);

		if (itemsCount > 3)
		{
			if (value < 1f / offset + 0.01f)
				NGUITools.SetActive(leftArrow, false);
			else if (value > (1f / offset) * (offset - 1) - 0.03f)
				NGUITools.SetActive(rightArrow, false);
			else if (itemsCount > 3)
			{
				NGUITools.SetActive(leftArrow, true);
				NGUITools.SetActive(rightArrow, true);
			}
		}
	}

	public void Sync()
	{
		if (choosedItemId == null)
			return;

		if (choosedItemId == "current")
			SyncManager.instance.ChooseCurrentVersion();
		else
			SyncManager.instance.LoadAnotherSave(choosedItemId);

		CloseWindow();
	}

	public void CloseWindowXButtom()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Closing with the X keeps the current progress: it sets the NeedSyncSave pref and starts
		// pushing user data to the server.
		SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.NeedSyncSave, 1);
		SocialNetworkingManager.instance.StartPushUserDataToServer();
		CloseWindow();
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);

		if (contentParams.ContainsKey("data"))
		{
			Initialization(contentParams["data"] as JsonData);
		}

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", .5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		if (transform.localScale.x < 1) transform.localScale = Vector3.one;
		ClearObjects();
	}
}
