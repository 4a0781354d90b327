/*
 * Keeps the latest material list and its count, so that each Initialize reports the previous count
 * next to the new one.
 */
using System.Collections.Generic;
using CustomLogger;
using UnityEngine;

public class RecipeWindowModel
{
	private List<RecipeWindowItemData> _all;
	private int _oldSize;

	public void Initialize(List<RecipeWindowItemData> itemsData, out int oldSize, out int newSize)
	{
		// The old size is 0 on the first call, because the field starts at its default value.
		oldSize = _oldSize;

		_all = itemsData;
		_oldSize = _all.Count;

		newSize = _oldSize;
	}

	public RecipeWindowItemData UpdateItem(RecipeWindowItemData item)
	{
		// FindIndex gives -1 when the sid is absent, and indexing the list with -1 then throws
		// ArgumentOutOfRangeException.
		_all[_all.FindIndex(i => i.Sid == item.Sid)] = item;
		return item;
	}

	public List<RecipeWindowItemData> GetItems(int totalCount, int countPerPage)
	{
		return _all;
	}
}
