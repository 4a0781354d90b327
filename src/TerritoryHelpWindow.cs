/*
 * Shows a help window with localized title and button text, scaling it in from zero on open and
 * back to full scale on close.
 */
using System.Collections;
using UnityEngine;

public class TerritoryHelpWindow : Window {
	
	public UILabel title;
	public UILabel firstLabel;
	public UILabel secondLabel;
	public UILabel thirdLabel;
	public UILabel okButton;
	
	// Use this for initialization
	void Start () {
		title.text = Lang.localeDictionary["flash:1382952380254"];
		firstLabel.text = "1";
		secondLabel.text = "2";
		thirdLabel.text = "3";
		okButton.text = Lang.localeDictionary["flash:1382952380242"];
	}
	
	public override void OpenWindow (int id,Hashtable contentParams)
	{
		base.OpenWindow(id,null);
		iTween.ScaleFrom(this.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f));
	}
		
	public override void CloseWindow (bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		// A close during the 0.5 s open tween would leave the window shrunk; resetting the scale
		// here lets the next open start from full size.
		if (transform.localScale.x < 1){
			transform.localScale = Vector3.one;
		}
	}
}
