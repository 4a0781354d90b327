/*
 * Quit confirmation window with localized texts set once in Start; it either quits the application
 * or plays a click and closes.
 */
using System.Collections;
using UnityEngine;

public class QuitWindow : Window
{
	public UILabel titleLabel;

	public UILabel messageLabel;

	public UILabel quitLabel;

	public UILabel noLabel;

	private void Start()
	{
		titleLabel.text = Lang.localeDictionary["flash:1480441377730"];
		messageLabel.text = Lang.localeDictionary["flash:1480441616658"];
		quitLabel.text = Lang.localeDictionary["flash:1480442133790"];
		noLabel.text = Lang.localeDictionary["flash:1480442323526"];
	}

	public void Quit()
	{
		Application.Quit();
	}

	public void NotQuit()
	{
		SoundManager.Instance.PlaySingle("Click");
		CloseWindow();
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
		// Restores full scale first, because ScaleFrom animates toward the current scale and a
		// scale below 1 would leave the window small.
		if (base.transform.localScale.x < 1f)
		{
			base.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		iTween.ScaleFrom(base.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CasscadeClose = false)
	{
		base.CloseWindow(CasscadeClose);
	}
}
