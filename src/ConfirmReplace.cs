/*
 * Drives the on-screen buttons that confirm, cancel, delete or rotate a unit being placed, all
 * sharing one static Replace. While placement is in progress, the Check coroutine greys out and
 * disables the confirm button each frame that the Replace reports it cannot be placed. A press
 * first stops that loop, then raises the shared and button-specific static events, then applies
 * bulk duplicate handling if the DuplicateManager says so, and finally the single-unit action.
 * Placement is charged against Stock through the Replace's price fields, and deleting a non-decor
 * unit goes through a queued warning window.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConfirmReplace : Cloud
{
    public delegate void CancelDelegate();
    public delegate void ConfirmDelegate();
    public delegate void DeleteDelegate();
    public delegate void RotateDelegate();

    /// <summary>
    /// Shared by every button instance and read without a null check by Check, Close and the event
    /// raisers, so it must be assigned before any of these run; only MakeOne tolerates null.
    /// </summary>
    public static Replace replace;

    public static event Action AnyActionEvent;
    public static event CancelDelegate CancelEvent;
    public static event ConfirmDelegate ConfirmEvent;
    public static event DeleteDelegate DeleteEvent;
    public static event RotateDelegate RotateEvent;

    /// <summary>
    /// Set in Awake from the GameObject name, so renaming the object in the scene changes the
    /// behaviour.
    /// </summary>
    public bool isConfirmButton;
    public static string confirmReplaceTag = "ConfirmReplaceBar";

    /// <summary>
    /// Loop flag for Check; cleared by MouseUp so the coroutine exits after its current frame.
    /// </summary>
    private bool checkOnPlace;
    private int typeCost;

    private void Awake()
    {
        if (name == "ConfirmButton")
        {
            isConfirmButton = true;
        }
    }

    /// <summary>
    /// Runs until a button is pressed, re-reading replace.canPlace at the end of every frame, so
    /// the button follows the placement state live. The collider is toggled with the sprite so a
    /// grey button cannot receive presses.
    /// </summary>
    public IEnumerator Check()
    {
        checkOnPlace = true;
        while (checkOnPlace)
        {
            if (replace.canPlace)
            {
                GetComponent<UISprite>().spriteName = "InterTapMenuV";
                GetComponent<Collider>().enabled = true;
            }
            else
            {
                GetComponent<UISprite>().spriteName = "AcceptBttnGrey";
                GetComponent<Collider>().enabled = false;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// "Back" returns before base.MouseUp, so it neither stops Check nor raises any event. For
    /// every other name the order is: stop Check, AnyActionEvent, the button's own event, MakeAll
    /// when duplication is stopped, then MakeOne in all cases.
    /// </summary>
    public override void MouseUp()
    {
        if (name == "Back")
        {
            return;
        }

        base.MouseUp();
        checkOnPlace = false;
        OnAnyActionEvent();
        CheckButton();
        
        if (DuplicateManager.instance.stopDuplicate)
        {
            MakeAll();
        }

        MakeOne();
    }

    private void CheckButton()
    {
        switch (name)
        {
            case "CancelButton":
                OnCancelEvent();
                break;
            case "DeleteButton":
                OnDeleteEvent();
                break;
            case "ConfirmButton":
                OnConfirmEvent();
                break;
            case "RotateButton":
                OnRotateEvent();
                break;
        }
    }

    /// <summary>
    /// Passes window = true so the interface is not switched back to full.
    /// </summary>
    public static void Close(Window wnd = null)
    {
        replace.SetStatteToDefault();
        CancelAllActions(true);
    }

    /// <summary>
    /// Rejects the placement on the shared Replace, unblocks raycasting and hides the panel; the
    /// full interface is restored only when not called from a window.
    /// </summary>
    private static void CancelAllActions(bool window = false)
    {
        replace.DeniedConfirmReplace(true);
        RaycastThrow.blocked = false;
        ConfirmReplacePanel.Instance.MakeUnActive();

        if (window)
            return;

        InterfaceManager.instance.SwitchInterface(InterfaceState.Full, true);
    }

    /// <summary>
    /// Turns off the camera's replace mode before acting on the whole duplicate group: confirm
    /// clears tile attributes, cancel deletes all pending copies.
    /// </summary>
    private void MakeAll()
    {
        var camcontrol = Camera.main.GetComponent<CameraControl>();
        camcontrol.isReplace = false;
        switch (name)
        {
            case "Back":
                return;
            case "ConfirmButton":
                DuplicateManager.instance.clearTileAttribute();
                break;
            case "CancelButton":
                DuplicateManager.instance.DeleteAllReplace(false);
                break;
        }
    }

    /// <summary>
    /// Clears the duplicate flag before acting, so a unit handled here is no longer treated as a
    /// copy.
    /// </summary>
    private void MakeOne()
    {
        if (replace == null)
            return;

        replace.isDuplicated = false;

        switch (name)
        {
            case "CancelButton":
                CancelAllActions();
                break;
            case "DeleteButton":
                // Decor is removed at once; any other unit first gets a warning window that
                // receives this component under the "panel" key.
                if (!IsDecor())
                    OpenWarningWindow();
                else
                    DeleteUnit();
                break;
            case "ConfirmButton":
                // Ends the confirm without changes when placement is not allowed.
                if (!replace.canPlace)
                    return;

                if (IsBuildingLikeType() || IsDecor())
                {
                    SoundManager.Instance.PlaySingle("FinishBuilding");
                }

                var curUnit = replace.GetComponent<Unit>();

                // A tile decor coming from shop or stock stops here, after the sound, without
                // being marked started or confirmed.
                if (curUnit is TileDecor && replace.fromShopOrStock)
                    return;

                if (!replace.isStart)
                {
                    replace.isStart = true;
                }

                if (replace.canPlace)
                {
                    replace.DeniedConfirmReplace(false);
                    ConfirmReplacePanel.Instance.MakeUnActive();
                }

                if (replace != null && curUnit != null)
                {
                    // With enough material the unit proceeds to its duplicate check; otherwise it
                    // is only marked started and the full interface returns.
                    if (checkEnough())
                    {
                        curUnit.CheckForDuplicate();
                    }
                    else
                    {
                        replace.isStart = true;
                        InterfaceManager.instance.SwitchInterface(InterfaceState.Full, true);
                    }
                }

                break;
            case "RotateButton":
                return;
            case "Back":
                return;
        }
    }
    /// <summary>
    /// Compares the stock of material priceWhat against priceCount. Example: priceCount 5 with 3 in
    /// stock returns false; with the material absent the count stays 0. Also returns false when the
    /// panel instance is null.
    /// </summary>
    private bool checkEnough()
    {
        if (ConfirmReplacePanel.Instance != null)
        {
            typeCost = replace.priceWhat;
            var unitCost = replace.priceCount;

            var stockCount = 0;
            if (Stock.instance.CheckMaterial(typeCost))
            {
                stockCount = Stock.instance.GetMaterialCount(typeCost);
            }

            if (stockCount >= unitCost)
            {
                return true;
            }
        }
        return false;
    }

    protected override void Resize(float scale)
    {
    }

    /// <summary>
    /// Uses openWindow = false, so this path never opens the purchase window.
    /// </summary>
    public void DeleteUnit()
    {
        DeleteUnit(false);
    }

    /// <summary>
    /// Deletes both the Replace and its unit, restores the full interface and hides the panel; the
    /// purchase window opens only when asked for and a non-zero type is given.
    /// </summary>
    private void DeleteUnit(bool openWindow, int typeCost = 0)
    {
        replace.DeleteUnit();
        replace.unit.DeleteUnit();
        InterfaceManager.instance.SwitchInterface(InterfaceState.Full, true);
        ConfirmReplacePanel.Instance.MakeUnActive();

        if (openWindow && typeCost != 0)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(typeCost, WindowPriority.Normal, null);
        }
    }

    /// <summary>
    /// False when the panel has no current unit, since a null reference is not a Decor.
    /// </summary>
    bool IsDecor()
    {
        var targetUnit = ConfirmReplacePanel.Instance.currentUnit;
        return targetUnit is Decor;
    }

    private bool IsBuildingLikeType()
    {
        var targetUnit = ConfirmReplacePanel.Instance.currentUnit;
        if (targetUnit == null)
            return false;

        return targetUnit is Building;
    }

    /// <summary>
    /// Builds the window data from the panel's current unit: its localized title and its sid, which
    /// is passed as the sprite key.
    /// </summary>
    void OpenWarningWindow()
    {
        var targetUi = ConfirmReplacePanel.Instance.currentUnit;
        var sid = targetUi.sid;
        string unitName = Lang.GetTitle(targetUi.sid);

        Hashtable data = new Hashtable
        {
            {"panel", gameObject.GetComponent<ConfirmReplace>()},
            {"unitName", unitName},
            {"incomeSprite", sid}
        };
        WindowManager.instance.AddWindowToQueue(WindowUtility.warningDeleteWindow, WindowPriority.Normal, data);
    }

    protected override void EnabledCloud()
    { }

    protected override void DisabledCloud()
    { }

    /// <summary>
    /// Rotation is excluded so listeners of AnyActionEvent are not notified on a rotate.
    /// </summary>
    private void OnAnyActionEvent()
    {
        if (name == "RotateButton")
            return;

        var handler = AnyActionEvent;
        if (handler != null) handler();
    }

    private static void OnCancelEvent()
    {
        var handler = CancelEvent;
        if (handler != null) handler();
    }

    /// <summary>
    /// When placement is not allowed, the parent of the unit being placed is shaken for 0.7 seconds
    /// and ConfirmEvent is not raised.
    /// </summary>
    private static void OnConfirmEvent()
    {
        if (!replace.canPlace)
        {
            iTween.ShakePosition(RaycastThrow.Instance.activeUnitForReplace.transform.parent.gameObject,
                iTween.Hash(
                    "amount", new Vector3(.05f, .025f, .025f),
                    "time", 0.7f,
                    "islocal", false
                ));
            return;
        }

        var handler = ConfirmEvent;
        if (handler != null) handler();
    }

    private static void OnDeleteEvent()
    {
        var handler = DeleteEvent;
        if (handler != null) handler();
    }

    private static void OnRotateEvent()
    {
        var handler = RotateEvent;
        if (handler != null) handler();
    }
}
