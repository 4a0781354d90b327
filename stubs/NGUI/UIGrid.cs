// Stands in for NGUI's UIGrid and UITable (global namespace): they lay their children out in order.
// UIGrid puts them in cells of cellWidth x cellHeight, left to right, maxPerLine per row (0 = one row; or
// top to bottom with arrangeVertically), aligned by pivot; UITable stacks children of differing sizes
// (from their widgets) downwards in `columns` columns. Inactive children are skipped.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Custom,
	}

	[SerializeField] private bool arrangeVertically = false;
	[SerializeField] private int maxPerLine = 0;
	[SerializeField] private bool hideInactive = true;

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Left: first cell at the origin, rows going down; Center: the block centred on the origin; Right: last column ends at the origin.</summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.Left;
	public Sorting sorting = Sorting.None;
	public Comparison<Transform> onCustomSort;
	/// <summary>Kept; children are placed at once (there is no drawing to animate).</summary>
	public bool animateSmoothly = false;

	private bool mReposition;

	/// <summary>Lays the grid out on its next update.</summary>
	public bool repositionNow
	{
		set { if (value) mReposition = true; }
	}

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (mReposition) Reposition();
	}

	/// <summary>The children to lay out, in sibling order then sorted by the sorting setting.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorting == Sorting.Alphabetic) Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Custom && onCustomSort != null) Sort(list, onCustomSort);
		return list;
	}

	/// <summary>Stable sort, so equal items keep their sibling order.</summary>
	private static void Sort(List<Transform> list, Comparison<Transform> compare)
	{
		for (int i = 1; i < list.Count; i++)
		{
			Transform item = list[i];
			int j = i - 1;
			while (j >= 0 && compare(list[j], item) > 0)
			{
				list[j + 1] = list[j];
				j--;
			}
			list[j + 1] = item;
		}
	}

	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int n = list.Count;
		if (n == 0) return;

		int perLine = maxPerLine > 0 ? maxPerLine : n;
		int lines = (n + perLine - 1) / perLine;
		int columns = arrangeVertically ? lines : Mathf.Min(perLine, n);
		int rows = arrangeVertically ? Mathf.Min(perLine, n) : lines;

		float offsetX = 0f;
		float offsetY = 0f;
		if (pivot == UIWidget.Pivot.Center)
		{
			offsetX = -(columns - 1) * cellWidth * 0.5f;
			offsetY = (rows - 1) * cellHeight * 0.5f;
		}
		else if (pivot == UIWidget.Pivot.Right)
		{
			offsetX = -(columns - 1) * cellWidth;
		}

		for (int i = 0; i < n; i++)
		{
			int line = i / perLine;
			int slot = i % perLine;
			int col = arrangeVertically ? line : slot;
			int row = arrangeVertically ? slot : line;
			Transform child = list[i];
			Vector3 pos = child.localPosition;
			pos.x = offsetX + col * cellWidth;
			pos.y = offsetY - row * cellHeight;
			child.localPosition = pos;
		}
	}
}

public class UITable : MonoBehaviour
{
	[SerializeField] private int columns = 0;
	[SerializeField] private Vector2 padding = Vector2.zero;
	[SerializeField] private bool hideInactive = true;

	private void Start()
	{
		Reposition();
	}

	/// <summary>Each child's extent from its widgets, in the child's own space.</summary>
	private static Bounds ChildBounds(Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds();
		Vector3[] points = new Vector3[widgets.Length * 2];
		for (int i = 0; i < widgets.Length; i++)
		{
			Bounds b = widgets[i].CalculateBounds(child);
			points[i * 2] = b.min;
			points[i * 2 + 1] = b.max;
		}
		return NGUIMath.BoundsOf(points);
	}

	/// <summary>Stacks the children top-down in sibling order, `columns` per row (0 = one column), each row as tall as its tallest child.</summary>
	public virtual void Reposition()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		int perRow = columns > 0 ? columns : 1;

		float y = 0f;
		for (int start = 0; start < list.Count; start += perRow)
		{
			float x = 0f;
			float rowHeight = 0f;
			for (int i = start; i < list.Count && i < start + perRow; i++)
			{
				Transform child = list[i];
				Bounds b = ChildBounds(child);
				Vector3 pos = child.localPosition;
				pos.x = x - b.min.x + padding.x;
				pos.y = y - b.max.y - padding.y;
				child.localPosition = pos;
				x += b.size.x + padding.x * 2f;
				rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
			}
			y -= rowHeight;
		}
	}
}
