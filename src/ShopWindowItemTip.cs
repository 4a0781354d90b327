/*
 * Shows a tooltip for the slot's item while it is pressed and hides it on release, placed near the
 * pointer position converted to world space; empty slots (Sid -1) are ignored.
 */
using UnityEngine;

public class ShopWindowItemTip : MonoBehaviour
{
	public ShopWindowItem shopItem;

	protected void OnPress(bool pressed)
	{
		if (shopItem.Sid == -1)
		{
			return; 
		}
		if (pressed)
		{
			Vector2 position = (Vector2) UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
			ToolTipManager.instance.ShowToolTipBySidAutoDescription(shopItem.transform.parent.gameObject, shopItem.gameObject, shopItem.Sid.ToString(), new Vector2(-65f, 100f), new Vector2(1f, 1f), position);
		}
		else
		{
			ToolTipManager.instance.HideToolTip();
		}
	}
}
