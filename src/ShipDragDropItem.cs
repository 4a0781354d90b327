/*
 * Handles dropping a ship item onto the ship hold or the stock. A surface with the item's own tag
 * just lets the base class place it. On the ship container, a full hold brings a warning and sends
 * the item back to the stock container. Otherwise the item is recorded on the ship window and the
 * replace window is queued with toShipHold, sid and count. The stock container queues it with
 * toShipHold false.
 */
using UnityEngine;
using System.Collections;

public class ShipDragDropItem : UIDragDropItem
{
    public ShipWindow shipWindow;
    public ShipReplaceWindow shipReplaceWindow;
    public ShipItem shipItem;

    protected override void Start()
    {
        // The ship window is fetched in Start, so it must already exist in WindowManager by then.
        shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
        shipItem = GetComponent<ShipItem>();

        base.Start();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null)
        { 
            if(surface.tag == tag)
            {
                base.OnDragDropRelease(surface);
                return;
            }

            if(surface.tag == "ShipContainer")
            {
                Hashtable hash = new Hashtable();

                // The hold counts as full once backPackValue reaches backPackLimit.
                if (Stock.instance.backPackValue >= Stock.instance.backPackLimit)
                {//warining: hold limit
                    hash.Add("title", "УПС");
                    hash.Add("message", "Трюм заполнен!");
                    WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, WindowPriority.High, hash);
                    base.OnDragDropRelease(shipWindow.stockDropContainer);
                    return;
                }
                else
                {
                    shipWindow.draggedObject = gameObject;

                    hash.Add("toShipHold", true);
                    hash.Add("sid", shipItem.sid);
                    hash.Add("count", shipItem.count);                    
                    WindowManager.instance.AddWindowToQueue(WindowUtility.shipReplaceWindow, WindowPriority.OverOtherWindows, hash);
                }
            }
            else if (surface.tag == "StockContainer")
            {
                shipWindow.draggedObject = gameObject;
                Hashtable hash = new Hashtable();

                hash.Add("toShipHold", false);
                hash.Add("sid", shipItem.sid);
                hash.Add("count", shipItem.count);
                WindowManager.instance.AddWindowToQueue(WindowUtility.shipReplaceWindow, WindowPriority.OverOtherWindows, hash);
            }
        }
        // Container drops that queue the replace window still end with the base release on the
        // drop surface; the own-tag and full-hold cases return before this.
        base.OnDragDropRelease(surface);
    }

    /// <summary>
    /// Lets other code place the item on a container without the tag checks above.
    /// </summary>
    public void SetToContainer(GameObject surface)
    {
        base.OnDragDropRelease(surface);
    }
}
