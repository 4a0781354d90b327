// Stands in for NGUI's UIRoot and UIFont (global namespace): UIRoot marks the top of the interface tree
// (windows are created under it); with a manual height set, one screen pixel is manualHeight / Screen.height
// interface units. UIFont is the bitmap-font reference labels hold.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	[SerializeField] private int manualHeight = 0;

	public float pixelSizeAdjustment
	{
		get
		{
			int screen = Screen.height;
			if (manualHeight <= 0 || screen <= 0) return 1f;
			return (float)manualHeight / screen;
		}
	}
}

public class UIFont : MonoBehaviour
{
}
