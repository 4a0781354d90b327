using System.Collections;
using UnityEngine;

/// <summary>
/// Asks before a large payment (WindowManagerHelper.OpenConfirmWindow): shows the amount and the
/// currency, and runs the caller's delegate only when the player confirms.
/// </summary>
public class ConfirmWindow : Window
{
	public delegate void ConfirmWindowDelegate();

	public UILabel countLabel;
	public UI2DSprite currencySprite;

	private ConfirmWindowDelegate _confirmDelegate;

	/// <summary>
	/// contentParams holds "sid" and "count" of the payment and the "delegate" to run (may be null).
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		int sid = (int)contentParams["sid"];
		int count = (int)contentParams["count"];
		_confirmDelegate = contentParams["delegate"] as ConfirmWindowDelegate;

		countLabel.text = count.ToString();
		currencySprite.sprite2D = SpriteManager.instance.GetSprite(sid);

		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public void Confirm()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Taken before closing, so the delegate runs once even if it opens this window again.
		ConfirmWindowDelegate confirmDelegate = _confirmDelegate;
		_confirmDelegate = null;
		CloseWindow();
		if (confirmDelegate != null)
		{
			confirmDelegate();
		}
	}

	public void Cancel()
	{
		SoundManager.Instance.PlaySingle("Click");
		_confirmDelegate = null;
		CloseWindow();
	}
}
