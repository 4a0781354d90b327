/*
 * Shows an update announcement: a header sprite, a title and description taken from the update
 * data for an id string, and one grid item for each listed item that passes a filter. OpenWindow
 * reads "updateId" from its parameters, calls Initialize and plays a scale-in tween, and
 * CloseWindow unloads the sprite and destroys the spawned items. The item count is shared by
 * Initialize, ScrollReposition and UpdateScrollArrows; above three items, scrolling and the arrows
 * are used. Grid layout is deferred over several frames by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateNewsWindow : Window
{

	public UI2DSprite headSprite;
	/// <summary>
	/// Kept so CloseWindow can unload the same asset that Initialize loaded.
	/// </summary>
	private Sprite loadedSprite;

	public UILabel okButton;
	public UILabel description;

	public UILabel titleLabel;

	public GameObject itemPref;
	public UIScrollView scroll;

	/// <summary>
	/// Sids of the items that passed the filter; rebuilt on each Initialize call.
	/// </summary>
	List<int> openItems;

	int itemsCount;

	public GameObject leftArrow;
	public GameObject rightArrow;

	// Use this for initialization
	void Start()
	{
		okButton.text = Lang.localeDictionary["flash:1382952380298"];
	}
	public void Initialize(string updateId)
	{
		loadedSprite = Resources.Load<Sprite>("BigSprites/LevelUp/LevelUp");
		headSprite.sprite2D = loadedSprite;
		GameDataModel.UpdateData currentUpdateData = GameData.GetModel<GameDataModel.UpdateDataModels>().GetUpdateData(updateId);
        titleLabel.text = currentUpdateData.Title + " " + Lang.localeDictionary["flash:1494575630070"];
        string descriptionStr = currentUpdateData.Description;
        // Puts each dash-led entry on its own line, e.g. "Fixes: -a -b" becomes "Fixes:\n-a\n-b".
        string correctStr = descriptionStr.Replace(" -", "\n-");
		description.text = correctStr;

		openItems = new List<int>();
		foreach (var current in currentUpdateData.Items)
		{
			string curStorageType = GameData.GetModel<GameDataModel.StorageDataModel>().GetStorageType(current.Key);
			bool isVissible = GameData.GetModel<GameDataModel.StorageDataModel>().IsVisible(current.Key);
			
			// Materials, collections and items marked not visible get no entry in the grid.
			if (curStorageType == "Material" || curStorageType == "Collection" || !isVissible)
			{
				continue;
			}

			openItems.Add(current.Key);
		}
		
		itemsCount = 0;
		foreach (int sid in openItems)
		{
			GameObject item = NGUITools.AddChild(grid, itemPref);
			UpdateWindowItem uwItem = item.GetComponent<UpdateWindowItem>();
				uwItem.sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
				uwItem.sid = sid;
			uwItem.titleLabel.text = Lang.GetTitle(sid);
			// Registering the item lets ClearObjects, called from CloseWindow, destroy it.
			objectsToClear.Add(item);
			
			itemsCount++;
		}

		if (itemsCount > 3)
		{
			// The bar is reset to the start, and arrows are set for position 0, which hides the
			// left arrow.
			grid.GetComponentInParent<UIProgressBar>().value = 0;
			UpdateScrollArrows(0);
		}
		
		if (itemsCount <= 3)
		{
			NGUITools.SetActive(leftArrow, false);
			NGUITools.SetActive(rightArrow, false);
		}
		else
		{
			// Only the right arrow is turned on here, because UpdateScrollArrows(0) has already
			// hidden the left one.
			NGUITools.SetActive(rightArrow, true);
		}
		
		StartCoroutine(ScrollReposition());
	}
	
	/// <summary>
	/// Each step waits a frame so it sees the result of the previous one: the grid is laid out
	/// after its children exist, the scroll is reset after the layout, and dragging is enabled only
	/// when there are more than three items.
	/// </summary>
	IEnumerator ScrollReposition()
	{
		yield return new WaitForEndOfFrame();

		grid.GetComponent<UIGrid>().Reposition();
		grid.GetComponent<UIGrid>().repositionNow = true;
		
		yield return new WaitForEndOfFrame();
		scroll.ResetPosition();
		
		yield return new WaitForEndOfFrame();
		if (itemsCount <= 3)
		{
			scroll.enabled = false;
		}
		else
		{
			scroll.enabled = true;
		}
	}

	public void UpdateScrollArrows(float value)
	{
		if (itemsCount <= 3)
		{
			return;
		}
		
		// For 5 items, coef is 8: the left arrow hides below 1/8 + 0.01 = 0.135, the right arrow
		// hides above 7/8 - 0.03 = 0.845, and between them both are shown. Each edge branch hides
		// only one arrow.
		float coef = itemsCount + 3;
		if (itemsCount > 3)
		{
			if (value < 1f / coef + 0.01f)
			{
				NGUITools.SetActive(leftArrow, false);
			}
			else if (value > 1f / coef * (coef - 1) - 0.03f)
			{
				NGUITools.SetActive(rightArrow, false);
			}
			else if (itemsCount > 3)
			{
				NGUITools.SetActive(leftArrow, true);
				NGUITools.SetActive(rightArrow, true);
			}
		}
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		
		string localeUpdateId = contentParams["updateId"].ToString();
		Initialize(localeUpdateId);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		headSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
		
		ClearObjects();
		
		base.CloseWindow(CascadeClose);

		// Forces full scale when the window is closed while still below one, so the next open's
		// ScaleFrom grows to normal size.
		if (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}
	}

}
