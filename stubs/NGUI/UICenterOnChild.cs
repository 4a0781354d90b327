// Stands in for NGUI's UICenterOnChild (global namespace): sits on the object holding a scroll view's items
// and centres one of its children in the view, by a SpringPanel on the scroll view's panel (the panel's
// own SpringPanel, such as the game's UIFastSpringPanel, when it has one).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	/// <summary>Spring strength used to move to the centred child.</summary>
	[SerializeField] private float springStrength = 8f;

	/// <summary>Passed to the SpringPanel: called when the centring movement ends.</summary>
	public SpringPanel.OnFinished onFinished;
	/// <summary>Called with the child chosen each time one is centred.</summary>
	public OnCenterCallback onCenter;

	private UIScrollView mScrollView;
	private GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	private void OnEnable()
	{
		FindScrollView();
	}

	private void FindScrollView()
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(transform);
		if (mScrollView != null) mScrollView.centerOnChild = this;
	}

	private UIPanel Panel()
	{
		FindScrollView();
		if (mScrollView != null)
		{
			UIPanel p = mScrollView.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return NGUITools.FindInParents<UIPanel>(transform);
	}

	/// <summary>The centre of the panel's view, in the panel's space.</summary>
	private static Vector3 ViewCenter(UIPanel panel)
	{
		Vector4 clip = panel.baseClipRegion;
		Vector2 co = panel.clipOffset;
		return new Vector3(clip.x + co.x, clip.y + co.y, 0f);
	}

	/// <summary>Centres the active child nearest to the middle of the view.</summary>
	public void Recenter()
	{
		UIPanel panel = Panel();
		if (panel == null) return;
		Transform pt = panel.transform;
		Vector3 center = ViewCenter(panel);
		Transform closest = null;
		float best = float.MaxValue;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (pt.InverseTransformPoint(child.position) - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = child;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	/// <summary>Springs the scroll view so that target sits in the middle of the view (on the axes it scrolls on).</summary>
	public void CenterOn(Transform target)
	{
		UIPanel panel = Panel();
		if (panel == null || target == null) return;
		Transform pt = panel.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - ViewCenter(panel);
		if (mScrollView != null)
		{
			if (!mScrollView.canMoveHorizontally) offset.x = 0f;
			if (!mScrollView.canMoveVertically) offset.y = 0f;
		}
		offset.z = 0f;

		mCenteredObject = target.gameObject;
		SpringPanel sp = panel.GetComponent<SpringPanel>();
		if (sp == null) sp = panel.gameObject.AddComponent<SpringPanel>();
		sp.target = pt.localPosition - offset;
		sp.strength = springStrength;
		sp.onFinished = onFinished;
		sp.enabled = true;

		if (onCenter != null) onCenter(mCenteredObject);
	}
}
