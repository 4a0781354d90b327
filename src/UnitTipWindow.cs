/*
 * Shows a unit tooltip whose background is sized to fit its label.
 */
using System;
using UnityEngine;

public class UnitTipWindow : LitheWindow
{
	protected TweenAlpha tweenAlpha;
	protected TweenScale tweenScale;
	
	void Start()
	{
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenScale = GetComponent<TweenScale>();
	}
	
	public virtual void StartKill()
	{
		DestroyTip();
	}
	
	/// <summary>
	/// The size adds the label's offset to its scaled printed size. Printed 100x20 at scale 1, with
	/// the label at (-10,-5), gives 120 by 35. The label then shifts by (7,10) on every call.
	/// </summary>
	public override void CalculateBounds()
	{
		if (background != null)
		{
			Vector2 size = labelText.printedSize;
			Vector3 scale = labelText.transform.localScale;
			size.x *= scale.x;
			
			size.x += Math.Abs(labelText.transform.localPosition.x+30);
			size.y *= scale.y;
			size.y += Math.Abs(labelText.transform.localPosition.y+20);
			
			background.width = Mathf.RoundToInt(size.x);
			background.height = Mathf.RoundToInt(size.y);
			labelText.transform.localPosition += new Vector3(7, 10, 0);
		}
	}
}
