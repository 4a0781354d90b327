/*
 * Sets the localized title and empty-list texts on Start and toggles the empty label for
 * QuestWindowController.
 */
using UnityEngine;

public class QuestWindowView : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel emptyLabel;

	private void Start()
	{
		emptyLabel.text = Lang.localeDictionary["flash:1494942973510"];
		titleLabel.text = Lang.localeDictionary["flash:1495631687381"];
	}

	public void UpdateEmptyLabel(bool enable)
	{
		NGUITools.SetActive(emptyLabel.gameObject, enable);
	}
}
