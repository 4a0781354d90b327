using UnityEngine;

/// <summary>
/// The pair of arrow buttons beside a paged scroll; the scroll's owner shows each arrow only while
/// there is a page in its direction.
/// </summary>
public class UIScrollArrows : MonoBehaviour
{
	[SerializeField]
	private UIButton _previousButton;

	[SerializeField]
	private UIButton _nextButton;

	public UIButton PreviousButton
	{
		get { return _previousButton; }
	}

	public UIButton NextButton
	{
		get { return _nextButton; }
	}
}
