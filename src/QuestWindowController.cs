/*
 * Lists the player's open quests that belong to the current world, skipping cut-scene and dialog
 * quests, as pooled rows in a scrollable table. OpenWindow builds the rows, shows the empty label
 * when the grid has no children, then slides questsContainer to local x 40. CloseWindow slides the
 * container back to the x cached at open. Only when that tween ends does it deactivate the window,
 * through the tween's oncomplete callback.
 */
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWindowController : Window
{
	[SerializeField]
	private GameObject questItemPrefab;

	[SerializeField]
	private GameObject questsContainer;

	[SerializeField]
	private QuestWindowView view;

	private UIPool pool;

	private QuestDataModel _questData;

	private bool poolCreated;

	private float cachedPosX;

	/// <summary>
	/// Fetched from GameData on first use and cached afterwards.
	/// </summary>
	private QuestDataModel questData
	{
		get
		{
			if (_questData == null)
			{
				_questData = GameData.GetModel<QuestDataModel>();
			}
			return _questData;
		}
	}

	// Subscribed in OnEnable and removed in OnDisable, so the window closes itself on a completed
	// quest each time it is shown.
	private void OnEnable()
	{
		QuestManager.OnQuestComplete += OnQuestComplete;
	}

	private void OnQuestComplete(object sender, QuestEventArgs args)
	{
		CloseWindow();
	}

	private void Initialization()
	{
		CreatePool();
		UpdateMissionItems();
		CheckEmptyWindow();
	}

	/// <summary>
	/// The flag keeps the pool from being rebuilt on later opens.
	/// </summary>
	private void CreatePool()
	{
		if (!poolCreated)
		{
			pool = new UIPool();
			pool.CreatePool(questItemPrefab, 1);
			poolCreated = true;
		}
	}

	private void UpdateMissionItems()
	{
		List<QuestItemData> openQuests = QuestManager.instance.openQuests;
		foreach (QuestItemData item in openQuests)
		{
			// A quest gets a row only if it belongs to the current world and is not a cut scene or
			// dialog.
			if (IsQuestAvailable(item.qId) && !QuestManager.instance.IsCutSceneOrDialog(item.qId))
			{
				UpdateItem(item.qId);
			}
		}
		pool.ResetPool();
		StartCoroutine(DelayedReposition());
	}

	private IEnumerator DelayedReposition()
	{
		// Lays out the table after a 0.1 second wait, then moves the scroll view back to its
		// start.
		yield return new WaitForSeconds(0.1f);
		grid.GetComponent<UITable>().Reposition();
		UIScrollView componentInParent = grid.GetComponentInParent<UIScrollView>();
		componentInParent.ResetPosition();
		// Counts every open quest, not only the rows shown, so dragging stays enabled with two
		// open quests even if one is filtered out.
		if (QuestManager.instance.openQuests.Count > 1)
		{
			componentInParent.disableDragIfFits = false;
		}
		else
		{
			componentInParent.disableDragIfFits = true;
		}
	}

	private void CheckEmptyWindow()
	{
		// Rows are parented synchronously in UpdateItem, so the child count is already final here.
		bool enable = grid.transform.childCount == 0;
		view.UpdateEmptyLabel(enable);
	}

	private bool IsQuestAvailable(int qId)
	{
		// The world name must be numeric; int.Parse throws FormatException otherwise.
		int worldId = int.Parse(WorldManager.instance.currentWorldName);
		bool result = questData.QuestAvailableInWorld(qId, worldId);
		return result;
	}

	private void UpdateItem(int qId)
	{
		QuestItemController questItemController = pool.Get<QuestItemController>();
		questItemController.Initialize(qId);
		questItemController.transform.SetParent(grid.transform);
		// Each row is named after its quest id.
		questItemController.name = qId.ToString();
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		Initialization();
		MakeOpenTween();
	}

	private void MakeOpenTween()
	{
		// The starting x is cached so MakeCloseTween can slide the container back to it.
		cachedPosX = questsContainer.transform.localPosition.x;
		iTween.Stop(base.gameObject);
		iTween.MoveTo(questsContainer, iTween.Hash("islocal", true, "x", 40, "movetopath", false, "time", 0.55f, "easetype", iTween.EaseType.linear, "oncomplete", "OnShowTweenEnd", "oncompletetarget", base.gameObject));
	}

	/// <summary>
	/// Does not call base.CloseWindow; the slide-back tween deactivates the window through
	/// DelayCloseWindowBase when it ends.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		QuestManager.instance.ClearListAfterOpen();
		CloseWindowWithDelay();
		MakeCloseTween();
	}

	private void MakeCloseTween()
	{
		iTween.Stop(base.gameObject);
		// iTween finds the oncomplete method by name, so renaming DelayCloseWindowBase would stop
		// the window from deactivating.
		iTween.MoveTo(questsContainer, iTween.Hash("islocal", true, "x", cachedPosX, "movetopath", false, "time", 0.5f, "oncomplete", "DelayCloseWindowBase", "oncompletetarget", base.gameObject));
	}

	private void DelayCloseWindowBase()
	{
		NGUITools.SetActive(base.gameObject, false);
	}

	private void OnDisable()
	{
		QuestManager.OnQuestComplete -= OnQuestComplete;
	}
}
