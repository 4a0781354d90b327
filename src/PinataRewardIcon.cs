/*
 * Turns OnPress calls into OnShow on press and OnHide on release, passing this icon's index;
 * repeats of the current state are ignored.
 */
using System;
using UnityEngine;

public class PinataRewardIcon : MonoBehaviour
{
	public System.Action<int> OnShow;
	public System.Action<int> OnHide;
	public int index;

	bool pressed;
	void OnPress(bool isPressed)
	{
		if(pressed != isPressed)
		{
			pressed = isPressed;
			if (pressed)
			{
				if (OnShow != null)
					OnShow(index);
			}
			else
			{
				if (OnHide != null)
					OnHide(index);
			}
		}
	}
}
