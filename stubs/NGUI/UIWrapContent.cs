// Stands in for NGUI's UIWrapContent (global namespace): an endless list made of a few reused children.
// Children sit itemSize apart along the scroll axis; when one falls more than half the strip's length
// outside the scroll view's view it moves to the other end and onInitializeItem is called for its new
// place (realIndex, limited to minIndex..maxIndex when those differ).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	[SerializeField] private int itemSize = 100;
	[SerializeField] private bool horizontal = true;
	[SerializeField] private int minIndex = 0;
	[SerializeField] private int maxIndex = 0;

	public OnInitializeItem onInitializeItem;

	private UIPanel mPanel;
	private readonly List<Transform> mChildren = new List<Transform>();

	private void Start()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(transform);
		Transform t = transform;
		mChildren.Clear();
		for (int i = 0; i < t.childCount; i++) mChildren.Add(t.GetChild(i));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform child = mChildren[i];
			child.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			Initialize(child, i);
		}
	}

	private void LateUpdate()
	{
		if (mPanel == null || mChildren.Count == 0 || itemSize <= 0) return;
		Transform t = transform;
		Vector4 clip = mPanel.baseClipRegion;
		Vector2 co = mPanel.clipOffset;
		Vector3 viewCenter = t.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(clip.x + co.x, clip.y + co.y, 0f)));
		float extent = itemSize * mChildren.Count * 0.5f;
		float center = horizontal ? viewCenter.x : viewCenter.y;

		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform child = mChildren[i];
			if (child == null) continue;
			Vector3 pos = child.localPosition;
			float along = horizontal ? pos.x : pos.y;
			float distance = along - center;
			float shift = 0f;
			if (distance < -extent) shift = extent * 2f;
			else if (distance > extent) shift = -extent * 2f;
			if (shift == 0f) continue;

			float moved = along + shift;
			int realIndex = Mathf.RoundToInt(horizontal ? moved / itemSize : -moved / itemSize);
			if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) continue;
			if (horizontal) pos.x = moved;
			else pos.y = moved;
			child.localPosition = pos;
			Initialize(child, i);
		}
	}

	private void Initialize(Transform child, int wrapIndex)
	{
		if (onInitializeItem == null || itemSize <= 0) return;
		float along = horizontal ? child.localPosition.x : child.localPosition.y;
		int realIndex = Mathf.RoundToInt(horizontal ? along / itemSize : -along / itemSize);
		onInitializeItem(child.gameObject, wrapIndex, realIndex);
	}
}
