// Stands in for NGUI's UICamera (global namespace): the component that turns input into interface events.
// Here there is no touch or mouse input, so it reports no current touch and sends no events; it only
// registers itself so that mainCamera names the interface camera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Controller,
	}

	public class MouseOrTouch
	{
		public GameObject pressed;
		public Vector2 totalDelta;
	}

	private static readonly List<UICamera> mList = new List<UICamera>();

	/// <summary>The touch being handled by the current event; null, since no events are sent.</summary>
	public static MouseOrTouch currentTouch = null;
	/// <summary>Id of the touch being handled; -100 when there is none.</summary>
	public static int currentTouchID = -100;
	public static Vector3 lastWorldPosition = Vector3.zero;

	private static ControlScheme mScheme = ControlScheme.Mouse;

	public static ControlScheme currentScheme
	{
		get { return mScheme; }
		set { mScheme = value; }
	}

	/// <summary>The Camera on the first UICamera still alive, or null when there is none.</summary>
	public static Camera mainCamera
	{
		get
		{
			for (int i = 0; i < mList.Count; i++)
			{
				UICamera cam = mList[i];
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy)
				{
					Camera c = cam.GetComponent<Camera>();
					if (c != null) return c;
				}
			}
			return null;
		}
	}

	protected void Awake()
	{
		mList.RemoveAll(c => c == null);
		if (!mList.Contains(this)) mList.Add(this);
	}

	protected void OnDestroy()
	{
		mList.Remove(this);
	}
}
