// Stands in for NGUI's SpringPanel (global namespace): while enabled it springs its object's local position
// towards target each frame, shifting the UIPanel's clipOffset the other way so the view stays put, and when
// it arrives it disables itself and calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>The spring panel whose onFinished is running.</summary>
	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	private void Update()
	{
		AdvanceTowardsPosition();
	}

	protected virtual void AdvanceTowardsPosition()
	{
		Transform trans = transform;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
		bool arrived = false;
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			arrived = true;
		}
		trans.localPosition = after;

		Vector3 offset = after - before;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			panel.clipOffset = co;
		}
		UIScrollView scroll = GetComponent<UIScrollView>();
		if (scroll != null) scroll.UpdateScrollbars(false);

		if (arrived && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}
}
