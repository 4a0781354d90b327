/*
 * Hides the item's glow as soon as its ShipItem starts a drag, and unsubscribes when destroyed.
 */
using System;
using UnityEngine;

public class ShipItemGlowController : GlowController
{
    public ShipItem shipItem;

    private void Start()
    {
        shipItem.dragedToShipEvent += handleDragedToShipEvent;
    }

    void handleDragedToShipEvent(object sender, EventArgs e)
    {
        IsVisible = false;
    }

    void OnDestroy()
    {
        shipItem.dragedToShipEvent -= handleDragedToShipEvent;
    }
}
