/*
 * Shows a tooltip after a 0.3 second hold on a collider and hides it on release. One of the two
 * Initialization methods sets the content, and whichever was called last decides photo mode. The
 * public isLock takes precedence over both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickTipOnCollider : MonoBehaviour 
{
	private int sid;
	private string message;
	private GameObject window;
	private bool needDescription;
	private bool widely;
	public bool isPhoto;
	public bool isLock;
	private Transform tipParent;

	private int charSizeTall = 12;
	public int CharSizeTall
	{
		get {	return charSizeTall;	}
		set	{	charSizeTall = value;	}
	}

	public void Initialization(GameObject callWindow, int sid, bool needDescription = false, bool widely = false, Transform tipParent = null)
	{
		window = callWindow;
		this.sid = sid;
		this.needDescription = needDescription;
		this.widely = widely;
		this.tipParent = tipParent;
		isPhoto = false;
	}

	public void InitializationPhoto(GameObject callWindow, string message)
	{
		window = callWindow;
		this.message = message;
		isPhoto = true;
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			// Stopping first keeps repeated presses from stacking waits. A release before 0.3
			// seconds stops the wait, so a short tap shows nothing.
			StopCoroutine("ShowTip");
			StartCoroutine("ShowTip");
		}	
		else
		{
			StopCoroutine("ShowTip");
			ToolTipManager.instance.HideToolTip();
			if (isLock)
			{
				ShowLockTip(false);
			}
		}
	}

	IEnumerator ShowTip()
	{
		yield return new WaitForSeconds(0.3f);
		if (isLock)
		{
			ShowLockTip(true);
		}	
		else if (isPhoto)
		{	
			ShowNameTip();
		}
		else
		{
			ShowPressTip();
		}
	}
	
	private void ShowNameTip()
	{
        ToolTipManager.instance.showTime = 60.0f;
        ToolTipManager.instance.ShowToolTipMessage(window, gameObject, message, Vector2.one, new Vector2(-20.0f, 50.0f));                
	}

	private void ShowLockTip(bool press)
	{
	}
	
	void ShowPressTip()
	{
		// A sid of 0 shows no tip. A null tipParent falls back to this object and stays set for
		// later presses.
		if (sid == 0)
		{
			return;
		}
		if (tipParent == null)
		{
			tipParent = gameObject.transform;
		}
		if (needDescription)
		{
			// With a description the tip sits 20 units up, and widely uses 30 in place of
			// charSizeTall. Without one it sits 50 units up with the description flag off.
			if (widely)
			{
				ToolTipManager.instance.showTime = 60.0f;
				ToolTipManager.instance.ShowToolTipBySidAuto(window, tipParent.gameObject, sid.ToString(), Vector2.one, new Vector2(0f, 20f), true, 30);
			}
			else
			{
				ToolTipManager.instance.showTime = 60.0f;
				ToolTipManager.instance.ShowToolTipBySidAuto(window, tipParent.gameObject, sid.ToString(), Vector2.one, new Vector2(0f, 20f), true, charSizeTall);
			}
		}
		else 
		{
			ToolTipManager.instance.showTime = 60.0f;
			ToolTipManager.instance.ShowToolTipBySidAuto(window, tipParent.gameObject, sid.ToString(), Vector2.one, new Vector2(-0f, 50f), false, charSizeTall);
		}
	}
}
