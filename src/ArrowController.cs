/*
 * Shows an arrow tip over a unit's sprite and keeps it in step with open windows. Initialize
 * stores the unit and prefab. Handle builds the tip and subscribes to window and field events.
 * UnHandle undoes both, so the three calls must run in that order. While active it sets the
 * manager's HasArrow flag, hides the arrow when the first window opens and shows it again when the
 * last one closes.
 */
using System;
using UnityEngine;

public class ArrowController : TipController
{
    public Unit unit;
    public string ID;
    
    GameObject ArrowPrefab;

    Tip tip;
    SpriteRenderer arrowRend;

    public void Initialize(Unit unit, GameObject arrowPrefab)
    {
        this.unit = unit;
        ArrowPrefab = arrowPrefab;
    }

    /// <summary>
    /// Sizes the tip from the unit sprite's rect in pixels: a 256 by 128 sprite passes parSize
    /// (256, 128).
    /// </summary>
    public override void Handle(object param = null, int sid = 0)
    {
        QuestTipsControllerManager.instance.HasArrow = true;
        SpriteRenderer sr = unit.GetComponent<SpriteRenderer>();

        Vector2 myBounds = new Vector2(sr.sprite.rect.width, sr.sprite.rect.height);

        tip = Tip.PutTip(unit.gameObject, ArrowPrefab, new object[] { "parSize", myBounds });

        arrowRend = tip.GetComponent<SpriteRenderer>();

        WindowManager.OnCloseLastWindow += this.HandleCloseLastWindow;
        WindowManager.OnOpenFirstWindow += this.HandleOpenFirstWindow;
       
        // Only field tiles raise production-start events; any other unit keeps the same arrow
        // until UnHandle.
        if (this.unit.gameObject.GetComponent<FieldTile>() != null)
        {
            this.unit.gameObject.GetComponent<FieldTile>().FieldProductionStartEvent += new EventHandler(this.handleProductionStart);
        }
    }

    public override void UnHandle()
    {
        if (this.unit != null)
        {
            QuestTipsControllerManager.instance.HasArrow = false;
        }

        WindowManager.OnCloseLastWindow -= this.HandleCloseLastWindow;
        WindowManager.OnOpenFirstWindow -= this.HandleOpenFirstWindow;

        if (this.unit.gameObject.GetComponent<FieldTile>() != null)
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler that Handle added.
            this.unit.gameObject.GetComponent<FieldTile>().FieldProductionStartEvent -= new EventHandler(this.handleProductionStart);
        }

        GameObject.Destroy(this.tip.gameObject);
    }

    private void HandleCloseLastWindow()
    {
        if (this.arrowRend != null)
        {
            this.arrowRend.enabled = true;
            this.arrowRend.sortingLayerName = "OverCloud";
        }
    }

    private void HandleOpenFirstWindow(Window wnd)
    {
        if (this.arrowRend != null)
        {
            this.arrowRend.enabled = false;
        }
    }

    private void handleProductionStart(object sender, EventArgs e)
    {
        Debug.Log("handleProductionStart");
        // Destroys the old arrow and builds a new one from the sprite shown now, and refreshes
        // arrowRend so the window handlers act on the new renderer.
        GameObject.Destroy(this.tip.gameObject);
        SpriteRenderer sr = unit.GetComponent<SpriteRenderer>();

        Vector2 myBounds = new Vector2(sr.sprite.rect.width, sr.sprite.rect.height);
        tip = Tip.PutTip(unit.gameObject, ArrowPrefab, new object[] { "parSize", myBounds });

        arrowRend = tip.GetComponent<SpriteRenderer>();
    }
}
