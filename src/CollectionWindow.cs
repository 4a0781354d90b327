/*
 * Builds one card per visible collection, tags each with its page and with whether it sits in the
 * top half of that page, then shows only the current page's cards. A "highlight" sid is resolved
 * through CollectionManager's piece-to-collection map to find the page to open on. _items maps
 * collection sids to cards and is cleared together with the spawned objects.
 */
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

/// <summary>
/// The collections window ("CollectionWindow"): one CollectionItem card per visible collection, a
/// page of cards at a time, the upper half of a page being the top row. With "highlight" (a
/// material sid) it opens on the page of the collection that material belongs to and lights that
/// card up.
/// </summary>
public class CollectionWindow : Window
{
	public GameObject collectionItemPrefab;

	[SerializeField]
	private int _itemsPerPage = 4;

	private readonly Dictionary<int, CollectionItem> _items = new Dictionary<int, CollectionItem>();
	private int _page;
	private int _pageCount;

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		Initialization();

		int materialSid;
		// Going through ToString lets the sid arrive as a boxed int or as a string; anything
		// unparsable opens the first page.
		if (contentParams != null && contentParams.ContainsKey("highlight") && int.TryParse(contentParams["highlight"].ToString(), out materialSid))
		{
			Highlight(materialSid);
		}
		else
		{
			ShowPage(0);
		}
		ScaleAnimation(gameObject);
	}

	protected override void Initialization()
	{
		// Clearing first lets Initialization run again without _items.Add throwing on a sid
		// already listed.
		ClearItems();
		CollectionDataModel collections = GameData.GetModel<CollectionDataModel>();
		Dictionary<int, int> pieces = CollectionManager.instance.GetAllCollectionsMaterials();
		int index = 0;
		foreach (int collectionSid in collections.GetCollectionList())
		{
			if (collections.GetCollection(collectionSid).Visible == 0)
			{
				continue;
			}

			GameObject card = NGUITools.AddChild(grid, collectionItemPrefab);
			CollectionItem item = card.GetComponent<CollectionItem>();
			// With 4 per page, the sixth card (index 5) lands on page 5 / 4 = 1, and since 5 % 4 =
			// 1 < 2 it is in the top row.
			item.PageNumber = index / _itemsPerPage;
			item.Initialization(collectionSid, pieces, index % _itemsPerPage < _itemsPerPage / 2);
			objectsToClear.Add(card);
			_items.Add(collectionSid, item);
			index++;
		}
		// Ceiling division: 5 cards at 4 per page give (5 + 3) / 4 = 2 pages; no cards give 0,
		// which ShowPage ignores.
		_pageCount = (index + _itemsPerPage - 1) / _itemsPerPage;
		CollectionManager.instance.UpdateMark();
	}

	public void NextPage()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");
		ShowPage(_page + 1);
	}

	public void PreviousPage()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");
		ShowPage(_page - 1);
	}

	private void Highlight(int materialSid)
	{
		int collectionSid;
		CollectionItem target = null;
		if (CollectionManager.instance.GetAllCollectionsMaterials().TryGetValue(materialSid, out collectionSid))
		{
			// A material of a hidden collection has no card, so target stays null, no card lights
			// up and page 0 shows.
			_items.TryGetValue(collectionSid, out target);
		}

		foreach (CollectionItem item in _items.Values)
		{
			item.Highlight(item == target);
		}
		ShowPage(target != null ? target.PageNumber : 0);
	}

	private void ShowPage(int page)
	{
		if (_pageCount == 0)
		{
			return;
		}
		// The clamp stops Next and Previous at the last and first page rather than wrapping.
		_page = Mathf.Clamp(page, 0, _pageCount - 1);
		foreach (CollectionItem item in _items.Values)
		{
			NGUITools.SetActive(item.gameObject, item.PageNumber == _page);
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		ClearItems();
	}

	private void ClearItems()
	{
		ClearObjects();
		_items.Clear();
	}
}
