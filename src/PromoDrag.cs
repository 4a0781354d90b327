/*
 * Times a press with a coroutine that adds each frame's delta time, and on release compares the
 * pointer's x position with where the press began to detect a short horizontal swipe.
 */
using System.Collections;
using UnityEngine;

public class PromoDrag : MonoBehaviour
{
	private float time;
	private Vector3 tempPos;

	public void OnPress(bool pressed)
	{
		if(pressed)
		{
			time = 0;
			tempPos = Input.mousePosition;
			StartCoroutine("sampletime");

		}
		else
		{
			StopCoroutine("sampletime");
			// Releases shorter than 0.1 s count as taps and end here.
			if(time < 0.1f) return;
			var delta = Input.mousePosition.x - tempPos.x;
			if(time < 0.5f && Mathf.Abs(delta) > 0.25f)
			{
				if(delta < 0)
				{
				}
				else if(delta > 0)
				{
				}
			}
		}
	}

	IEnumerator sampletime()
	{
		while (true)
		{
			time+=Time.deltaTime;
			yield return null;
		}
	}
}
