/*
 * Plays the arrow click sound whenever the button receives a click.
 */
using UnityEngine;

public class QuestButton : MonoBehaviour {

	public bool isArrow;
	public int direction;
	public int id;

	public void OnClick()
	{
		SoundManager.Instance.PlaySingle("ArrowClick");
	}
}
