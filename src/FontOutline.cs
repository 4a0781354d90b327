using UnityEngine;

/// <summary>
/// Outline for a TextMesh label: the outline is drawn by copies of the label set around it (the
/// children, as in DuplicateView's cost label). UpdateFont gives them the label's current text
/// after it changed; they keep their own colour.
/// </summary>
public class FontOutline : MonoBehaviour
{
	public void UpdateFont()
	{
		// The label is on this object, or above it when this object only holds the copies.
		TextMesh label = GetComponent<TextMesh>();
		if (label == null && transform.parent != null)
		{
			label = transform.parent.GetComponentInParent<TextMesh>();
		}
		if (label == null)
		{
			return;
		}

		foreach (TextMesh outline in GetComponentsInChildren<TextMesh>(true))
		{
			if (outline != label)
			{
				outline.text = label.text;
			}
		}
	}
}
