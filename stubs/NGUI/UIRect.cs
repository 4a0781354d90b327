// Stands in for NGUI's UIRect (global namespace): the common base of widgets and panels — an alpha and
// four corners (bottom-left, top-left, top-right, bottom-right), and the nearest UIRect above it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect on an ancestor object, or null.</summary>
	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			return t != null ? NGUITools.FindInParents<UIRect>(t) : null;
		}
	}

	/// <summary>Corners in this object's own space. A bare rect has no size.</summary>
	public virtual Vector3[] localCorners
	{
		get { return new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero }; }
	}

	/// <summary>Corners in world space.</summary>
	public virtual Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < corners.Length; i++) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}
}
