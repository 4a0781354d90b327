/*
 * On click, sets the shared tooltip display time to 15 seconds and shows this item's sid tooltip,
 * anchored to its grandparent.
 */
using UnityEngine;

public class UpdateWindowItem : MonoBehaviour {
	public int sid;
	public UILabel titleLabel;
	public UI2DSprite sprite;
	private void OnClick(){
		ToolTipManager.instance.showTime = 15f;
		ToolTipManager.instance.ShowToolTipBySidAuto(transform.parent.parent.gameObject, gameObject, sid.ToString(), Vector2.one, new Vector2(0, 50), true);
	}
}
