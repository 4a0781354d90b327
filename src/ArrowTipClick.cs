/*
 * Makes an arrow tip clickable, so that a click on it acts as a click on the unit it points at.
 */
using UnityEngine;

public class ArrowTipClick : Cloud
{
    private Unit parentUnit;
    private SphereCollider sphereCollider;

    protected override void Start()
    {
        Transform tarrow = this.transform.parent;

        // GetComponentInChildren also checks the parent itself, and the collider is switched on
        // only when a unit is found there.
        parentUnit = tarrow.GetComponentInChildren<Unit>();

        if (parentUnit != null)
        {
            this.GetComponent<SphereCollider>().enabled = true;
        }
    }

    public override void MouseUp()
    {
        if (AppManager.instance.replaceMode)
        {
            return;
        }

        // Resource units are skipped; any other unit is marked as the picked unit before its
        // Clicked runs.
        if (parentUnit != null && !(parentUnit is Resource))
        {
            RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;
            parentUnit.Clicked();
        }
    }

    protected override void Resize(float scale)
    { }

    public override void SetVisible(bool isVisible)
    { }
}
