/*
 * Moves a spring panel so a short row of grid children sits centered. With more than four children
 * it just sets the target x to 0, without enabling the spring.
 */
using UnityEngine;

public class CenterItems : MonoBehaviour
{
	public GameObject grid;
	public SpringPanel springPanel;
	public UIScrollView scroll;
	int CenterChildrenEdge = 4;

	public void Center()
	{
		if (grid.transform.childCount > CenterChildrenEdge)
		{
			springPanel.target.x = 0;
			return;
		}
		int center = Mathf.RoundToInt(grid.transform.childCount/2);
		int i = 0;
		Transform container = null;
		foreach(Transform child in grid.transform)
		{
			if (i == center)
			{
				container = child;
				break;
			}
			i++;
		}
		if (container == null)
		{
			return;
		}
		UIWidget currentWidget = container.GetComponent<UIWidget>();
		if (currentWidget == null)
		{
			return;
		}
		Bounds b = currentWidget.CalculateBounds();
		// Example: extents.x 50 and 3 children give 50*2 + 25 = 125, and the middle child is index
		// 3/2 = 1.
		float targetX = b.extents.x*(CenterChildrenEdge + 1 - grid.transform.childCount) + b.extents.x/2f;
		springPanel.target.x = targetX;
		springPanel.enabled = true;
	}
}
