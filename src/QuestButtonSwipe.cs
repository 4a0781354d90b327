/*
 * Turns a horizontal swipe into opening or closing the quest window. A press starts a coroutine
 * that adds up elapsed time, and the release compares pointer x with the press position; swipes
 * are ignored during the teaching phase.
 */
using System.Collections;
using UnityEngine;

public class QuestButtonSwipe : MonoBehaviour {

	private float time;
	private Vector3 tempPos;

	public void OnPress(bool pressed)
	{
		if(WorldManager.instance != null && WorldManager.instance.IsTeachPhase) return;

		if(pressed)
		{
			time = 0;
			tempPos = Input.mousePosition;
			StartCoroutine("NotchTime");

		}
		else
		{
			StopCoroutine("NotchTime");
			if(time < 0.1f) return;
			var delta = Input.mousePosition.x - tempPos.x;
			// A swipe counts only if it took under 1.5 s and moved more than 0.25 pixels.
			// Rightward opens the window and leftward closes it, each skipped if the window is
			// already in that state.
			if(time < 1.5f && Mathf.Abs(delta) > 0.25f)
			{
				if(delta > 0)
				{
					if(WindowManager.instance.IsWindowOpen(WindowUtility.questWindow)) return;
					WindowManager.instance.AddWindowToQueue(WindowUtility.questWindow, WindowPriority.Normal, null);
				}
				else if(delta < 0)
				{
					if(!WindowManager.instance.IsWindowOpen(WindowUtility.questWindow)) return;
					WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow();
				}
			}
		}
	}
	IEnumerator NotchTime()
	{
		while (true)
		{
			time+=Time.deltaTime;
			yield return null;
		}
	}
}
