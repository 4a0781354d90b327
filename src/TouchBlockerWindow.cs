/*
 * Stays open until UnitsManager reports that all units are loaded, then closes, unsubscribes and
 * destroys itself.
 */
using UnityEngine;

public class TouchBlockerWindow : Window
{
	void Awake()
	{
        if (UnitsManager.instance.isAllUnitsLoaded)
			CloseWindow();
		else
            UnitsManager.instance.InvokedOnAllUnitsLoad += CloseWindow;
	}

	void CloseWindow()
	{
		base.CloseWindow(false);
        UnitsManager.instance.InvokedOnAllUnitsLoad -= CloseWindow;
		Destroy(gameObject);
    }
}
