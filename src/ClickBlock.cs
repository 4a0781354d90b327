/*
 * Broadcasts press and release through static events shared by all instances. Hover-in and
 * press-down both raise OnPressDelegate, while hover-out, release and disable raise
 * OnUnpressDelegate, so one touch may raise either event more than once.
 */
using UnityEngine;

public class ClickBlock : MonoBehaviour
{	
	public delegate void clickBlockDelegate();
	public static event clickBlockDelegate OnPressDelegate;
	public static event clickBlockDelegate OnUnpressDelegate;
	
	private void OnHover(bool isOver)
	{
		if (isOver)
		{
			if (OnPressDelegate != null)
			{
				OnPressDelegate();
			}
		}
		else
		{
			if (OnUnpressDelegate != null)
			{
				OnUnpressDelegate();
			}
		}
	}
	
	private void OnPress(bool isDown)
	{
		if (isDown)
		{
			if (OnPressDelegate != null)
			{
				OnPressDelegate();
			}
		}
		else
		{
			if (OnUnpressDelegate != null)
			{
				OnUnpressDelegate();
			}
		}
	}
	
	public void OnDisable()
	{
		if (OnUnpressDelegate != null)
		{
			OnUnpressDelegate();
		}
	}
}
