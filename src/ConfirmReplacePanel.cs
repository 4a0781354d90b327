/*
 * Drives the pop-up button bar shown over a unit while it is being placed or moved. Initialization
 * picks one of four layouts from the unit's type and its Replace flags, turning the confirm,
 * cancel, rotate and delete buttons on or off and sizing the background to match. MakeActive
 * stores the unit, enlarges its collider and shows the bar; MakeUnActive undoes these steps and
 * clears the unit, so the two must be called in pairs on the same unit. StartCheckConfirmReplace
 * hands the Replace to every active confirm button through a static field and starts their checks.
 */
using UnityEngine;

public class ConfirmReplacePanel : MonoBehaviour
{
    public ConfirmReplace confirm;
    public ConfirmReplace cancel;
    public ConfirmReplace delete;
    public ConfirmReplace rotate;
    public Unit currentUnit;
    public UISprite back;
    public UITable grid;

    /// <summary>
    /// Cached singleton, filled lazily by Instance and cleared in OnDestroy.
    /// </summary>
    private static ConfirmReplacePanel _instance;
    /// <summary>
    /// Collider growth factor: MakeActive multiplies the radius and MakeUnActive divides it, so a
    /// radius of 1 becomes 1.7 and then returns to 1. Unpaired calls make the radius drift.
    /// </summary>
    private float coefficient = 1.7f;

    public static ConfirmReplacePanel Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the scene only while the cache is empty; it stays null if no panel
                // exists.
                _instance = FindObjectOfType<ConfirmReplacePanel>();
            }
            return _instance;
        }
    }

    public void Initialization(GameObject go)
    {
        Unit unit = go.GetComponent<Unit>();
        Replace replace = go.GetComponent<Replace>();
        // Rotation is offered only to Decor or Golden units that are not tiles, and this line
        // reads replace.isTile only when that type check passes.
        bool canRotate = (unit is Decor || unit is Golden) && !replace.isTile;

        // Shop or stock items and items flagged cantBeRemoved never get a delete button. For
        // example, a non-tile Decor taken from the shop gets confirm, cancel and rotate.
        if (replace.fromShopOrStock || replace.cantBeRemoved)
        {
            if (canRotate)
                MakePanelRotateNonRemove();
            else
                MakePanelForNonRemoveItem();
        }
        else
        {
            if (canRotate)
                MakePanelRotate();
            else
                MakePanel();
        }
    }

    private void MakePanelRotate()
    {
        // Background width follows the visible button count: four buttons give 530, three give
        // 400, two give 270.
        back.SetDimensions(530, 128);
        NGUITools.SetActive(confirm.gameObject, true);
        NGUITools.SetActive(cancel.gameObject, true);
        NGUITools.SetActive(rotate.gameObject, true);
        NGUITools.SetActive(delete.gameObject, true);
        // Runs after the visibility changes so the table lays out the new set of buttons.
        grid.Reposition();
    }

    private void MakePanelRotateNonRemove()
    {
        back.SetDimensions(400, 128);
        NGUITools.SetActive(confirm.gameObject, true);
        NGUITools.SetActive(cancel.gameObject, true);
        NGUITools.SetActive(rotate.gameObject, true);
        NGUITools.SetActive(delete.gameObject, false);
        grid.Reposition();
    }

    private void MakePanelForNonRemoveItem()
    {
        back.SetDimensions(270, 128);
        NGUITools.SetActive(confirm.gameObject, true);
        NGUITools.SetActive(cancel.gameObject, true);
        NGUITools.SetActive(rotate.gameObject, false);
        NGUITools.SetActive(delete.gameObject, false);
        grid.Reposition();
    }

    private void MakePanel()
    {
        back.SetDimensions(400, 128);
        NGUITools.SetActive(confirm.gameObject, true);
        NGUITools.SetActive(cancel.gameObject, true);
        NGUITools.SetActive(delete.gameObject, true);
        NGUITools.SetActive(rotate.gameObject, false);
        grid.Reposition();
    }

    public void MakeActive(Unit unit)
    {
        currentUnit = unit;
        // currentUnit must be set first, because ResizeCollider does nothing when it is null.
        ResizeCollider(true);
        NGUITools.SetActive(back.gameObject, true);
        NGUITools.SetActive(grid.gameObject, true);
    }

    public void MakeUnActive()
    {
        // Shrinks the collider while currentUnit is still set, reversing the enlargement from
        // MakeActive.
        ResizeCollider(false);
        NGUITools.SetActive(back.gameObject, false);
        NGUITools.SetActive(grid.gameObject, false);
        // Needs a current unit that carries a Replace component, so MakeActive must have run
        // first.
        currentUnit.GetComponent<Replace>().StopHighlight();
        currentUnit = null;
        DuplicateManager.instance.duplicateView.EnableDisableTutorialText(false, DuplicateView.TutorialTextType.Confirm);
    }

    private void ResizeCollider(bool makeBigger)
    {
        if (currentUnit == null)
            return;

        Collider unitCollider = currentUnit.GetComponent<Collider>();
        if (unitCollider == null)
            return;

        // Only sphere and capsule radii are scaled; other collider types stay unchanged.
        if (unitCollider is SphereCollider)
        {
            SphereCollider sphere = currentUnit.GetComponent<SphereCollider>();
            if (makeBigger)
                sphere.radius = sphere.radius * coefficient;
            else
                sphere.radius = sphere.radius / coefficient;
        }
        else if (unitCollider is CapsuleCollider)
        {
            CapsuleCollider capsule = currentUnit.GetComponent<CapsuleCollider>();
            if (makeBigger)
                capsule.radius = capsule.radius * coefficient;
            else
                capsule.radius = capsule.radius / coefficient;
        }
    }

    public void StartCheckConfirmReplace(Replace rep)
    {
        // Without the includeInactive flag, buttons hidden by the current layout are not returned.
        ConfirmReplace[] buttons = GetComponentsInChildren<ConfirmReplace>();
        // Shared static field, set before any Check coroutine starts so each one sees this
        // Replace.
        ConfirmReplace.replace = rep;
        foreach (ConfirmReplace button in buttons)
        {
            if (button.isConfirmButton)
            {
                StartCoroutine(button.Check());
            }
        }
    }

    private void OnDestroy()
    {
        // Lets the next Instance access search the scene again.
        _instance = null;
    }

    public delegate void UnitDelete(Replace replace);
    public delegate void UnitFree(Replace replace);
    public delegate void UnitTake(Replace replace);
}
