/*
 * A Cloud-based sprite whose release, outside replace mode, forwards a click to the Unit on its
 * parent and marks that unit as picked; Initialization hides it, and ShowHideMaterial toggles
 * collider and sprite together.
 */
using UnityEngine;

public class DailyQuestSample : Cloud {

    private Vector3 itemScale;
    private Transform cam;
    private Transform thisTransform;
	protected override void Start () {

        base.Start();

        thisTransform = transform;
        cam = Camera.main.transform;
	}

    public void Initialization(int startTime, int finishTime)
    {
        GetComponent<Collider>().enabled = false;   
        ShowHideMaterial(false);
    }


    /// <summary>
    /// A press is ignored; all handling happens on release.
    /// </summary>
    public override void MouseDown()
    {

    }

    public override void MouseUp()
    {
		if (AppManager.instance.replaceMode)
			return;
		base.MouseUp ();
        // Looks on the parent first, then among the parent's children; a Unit is expected in one
        // of them.
        Unit unit = transform.parent.GetComponent<Unit>();
        if (unit == null)
        {
            unit = transform.parent.GetComponentInChildren<Unit>();
        }
       RaycastThrow.Instance.pickedUnit = unit.gameObject;
        unit.Clicked();
    }
  
    public override void ShowHideMaterial(bool show)
    {
        GetComponent<Collider>().enabled = show;
        GetComponent<SpriteRenderer>().enabled = show;
        
    }

    public override void SetVisible(bool isVisible)
    {
        // Stays hidden after ShowHideMaterial(false), since that call turns the collider off.
        if (GetComponent<Collider>().enabled)
        {
            base.SetVisible(isVisible);
        }
    }

    protected override void Resize(float scale)
    {
        base.Resize(scale * 0.9f);
    }
    

}
