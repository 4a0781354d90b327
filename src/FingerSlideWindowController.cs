/*
 * Shows an animated finger over one product item of a named window and removes it when that item
 * is pressed or the window closes. Handle subscribes to the static window-loaded and window-closed
 * events, and UnHandle removes both subscriptions and destroys this component. When the window
 * loads, the finger appears only if the currently picked unit has the same sid as the configured
 * unit; scrolling is then disabled and the item's press event is wired. Pressing the item or
 * closing the window re-enables scrolling and destroys the finger; closing also makes every
 * product item active again.
 */
using UnityEngine;

public class FingerSlideWindowController : TipController
{
    public Unit unit;

    private int itemIndex;

    private GameObject fingerPrefab;
    private GameObject finger;
    private string windowName;
    private Vector3 from;
    private Vector3 to;
    private Vector3 end;

    /// <summary>
    /// With this overload `end` keeps its default Vector3.zero, and that value is still passed to
    /// the tip as "end".
    /// </summary>
    public void Initialize(string windowName, Unit unit, GameObject fingerPrefab, Vector3 from, Vector3 to, int itemIndex = 0)
    {
        this.unit = unit;
        this.fingerPrefab = fingerPrefab;
        this.windowName = windowName;
        this.from = from;
        this.to = to;
        this.itemIndex = itemIndex;
    }

    public void Initialize(string windowName, Unit unit, GameObject fingerPrefab, Vector3 from, Vector3 to, Vector3 end, int itemIndex = 0)
    {
        this.unit = unit;
        this.fingerPrefab = fingerPrefab;
        this.windowName = windowName;
        this.from = from;
        this.to = to;
        this.end = end;
        this.itemIndex = itemIndex;
    }

    public override void Handle(object param = null, int sid = 0)
    {
        // These are static events, so they hold a reference to this component until UnHandle
        // removes them.
        Window.windowLoadFully += handleOpen;
        Window.OnCloseWindow += handleClose;
    }

    public override void UnHandle()
    {
        Window.windowLoadFully -= handleOpen;
        Window.OnCloseWindow -= handleClose;
        Destroy(this);
    }

    private void itemPress(object sender, System.EventArgs e)
    {
        var wnd = WindowManager.instance.GetWindow(windowName) as IProductableWindow;
        wnd.ScrollView.enabled = true;
        // Removing its own subscription means only the first press clears the finger.
        wnd.ProdItem(itemIndex).OnPressEvent -= itemPress;
        if (finger != null)
        {
            Destroy(finger.gameObject);
        }
        finger = null;
    }

    private void handleOpen(object sender, System.EventArgs e)
    {
        var wnd = sender as Window;
        if (wnd.name == windowName)
        {

            IProductableWindow targetWnd = wnd as IProductableWindow;
            // Matches by sid, so any unit sharing the configured unit's sid qualifies, not just
            // that instance.
            Unit pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
            if (pickedUnit.sid == unit.sid)
            {
                // Scrolling stays off until the item is pressed or the window closes, so the item
                // cannot move away from the finger.
                targetWnd.ScrollView.enabled = false;
                targetWnd.ProdItem(itemIndex).OnPressEvent += itemPress;
                var tip = Tip.PutTipUI(
                    wnd.gameObject, fingerPrefab,
                    "locPos", from, "from", Vector3.zero, "to", to, "end", end);
                finger = tip.gameObject;
            }
        }
    }

    private void handleClose(Window wnd, bool CascadeClose)
    {
        if (wnd.name == windowName)
        {
            var targetWnd = wnd as IProductableWindow;
            targetWnd.ScrollView.enabled = true;
            // Unsubscribing here covers the case where the window closes before the item was
            // pressed.
            targetWnd.ProdItem(itemIndex).OnPressEvent -= itemPress;
            if (finger != null)
            {
                Destroy(finger.gameObject);
            }
            // Runs over all ProdItemsCount items, not only the one at itemIndex.
            for (int i = 0; i < targetWnd.ProdItemsCount; ++i)
            {
                var item = targetWnd.ProdItem(i);
                item.IsActive = true;
            }
        }
    }

    public void OnDestroy()
    {
        UnHandle();
    }
}
