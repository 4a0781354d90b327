/*
 * On click, plays a click sound, enables each activate object, then disables each deactivate
 * object.
 */
using UnityEngine;

public class PanelsSwitcher : MonoBehaviour
{
	public GameObject[] activate;
	public GameObject[] deactivate;

	void OnClick() {

		SoundManager.Instance.PlaySingle("Click");

		foreach(GameObject a in activate) {

			NGUITools.SetActive(a, true);
		}

		foreach(GameObject d in deactivate) {

			NGUITools.SetActive(d, false);
		}
	}
}
