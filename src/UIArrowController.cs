/*
 * Places an arrow tip on a button inside a named window and removes it when that window closes.
 * Initialize stores the settings. Handle subscribes either to the fully-loaded event or to the
 * open event, depending on needFullInit, and always to the close event. When a matching window
 * opens, the arrow is put on the first UISprite under the window's tip button and sized to it.
 * UnHandle removes the subscriptions, destroys any arrow and destroys this component.
 */
using UnityEngine;

public class UIArrowController : TipController
{
    private string windowName;
    private GameObject arrowPrefab;
    private ArrowUITip.Direction direction;
    private int maxLvl;
    private Tip arrow;
    private bool needFullInit;
    private Unit unit;

    public void Initialize(string windowName, GameObject arrowPrefab, ArrowUITip.Direction direction, Unit unit, bool needFullInit = false, int maxLvl = -1)
    {
        // Instantiated windows carry Unity's "(Clone)" suffix, so "X" is matched as "X(Clone)".
        this.windowName = windowName + "(Clone)";
        this.arrowPrefab = arrowPrefab;
        this.direction = direction;
        this.maxLvl = maxLvl;
        this.needFullInit = needFullInit;
        this.unit = unit;
    }

    public override void Handle(object param = null, int sid = 0)
    {
        // needFullInit must not change between Handle and UnHandle, or UnHandle removes the wrong
        // subscription.
        if (needFullInit)
        {
            Window.windowLoadFully += handleLoadFully;
        }
        else
        {
            Window.OnOpenWindow += handleOpen;
        }
        Window.OnCloseWindow += handleClose;
    }

    public override void UnHandle()
    {
        if (needFullInit)
        {
            Window.windowLoadFully -= handleLoadFully;
        }
        else
        {
            Window.OnOpenWindow -= handleOpen;
        }
        Window.OnCloseWindow -= handleClose;
        if (arrow != null)
        {
            GameObject.Destroy(arrow.gameObject);
        }
        Destroy(this);
    }

    private void handleLoadFully(object sender, System.EventArgs e)
    {
        var wnd = sender as Window;
        handleOpen(wnd);
    }

    private void handleOpen(Window wnd = null)
    {
        // -1 turns the level check off; with maxLvl 5, a level-6 user gets no arrow and the
        // controller removes itself.
        if (maxLvl != -1 && UserManager.instance.userLevel > maxLvl)
        {
            UnHandle();
            return;
        }
        // The Unity bool conversion is false for a null or destroyed window.
        if (wnd && wnd.name == windowName)
        {
            var tpits = wnd as IButtonTip;
            GameObject targetObject = tpits.GetButtonForTip;
            // GetComponentInChildren also checks the button object itself before its children.
            var sprite = targetObject.GetComponentInChildren<UISprite>();
            arrow = Tip.PutTipUI(sprite.gameObject,
                                arrowPrefab,
                                "parSize", new Vector2(sprite.width, sprite.height),
                                "dir", direction);
        }
    }

    private void handleClose(Window wnd, bool CascadeClose)
    {
        // A closed window matching the name destroys the arrow, but the subscriptions stay, so a
        // reopened window gets a new arrow.
        if (wnd.name == windowName && arrow != null)
        {
            GameObject.Destroy(arrow.gameObject);
        }
    }
}
