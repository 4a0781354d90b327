/*
 * Shows the tooltip for a stock slot while it is pressed and hides it on release, placing it at
 * the pointer's world position.
 */
using UnityEngine;

public class StockItemTip : MonoBehaviour
{
	public StockWindowItem stockItem;

	public GameObject BoundParent;

	protected void OnPress(bool pressed)
	{
		// A sid of -1 marks an empty slot, which has no tooltip.
		if(stockItem.ItemSid == -1)
		{
			return;
		}

		if(pressed)
		{
			Vector2 posAsVector3 = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);

			ToolTipManager.instance.ShowToolTipBySidAutoDescription(stockItem.transform.parent.gameObject, stockItem.gameObject, stockItem.ItemSid.ToString(), new Vector2(-65f, 100f), new Vector2(1f, 1f), posAsVector3);
		}
		else
		{
			ToolTipManager.instance.HideToolTip();
		}
	}
}
