/*
 * Shows a finger tip that slides from one point to another at a given speed. The first Initialize
 * always parents the tip to the unit. The second also tweens scale and parents the tip to the unit
 * only when transformToParent is set, passing null otherwise. UnHandle destroys the tip if it
 * still exists, then this component.
 */
using UnityEngine;


public class FingerSlideTipController : TipController
{
    public GameObject unit;
    GameObject fingerPrefab;
    Vector3 from, to;

    Tip tip;

    public void Initialize(GameObject unit, GameObject fingerPrefab, Vector3 from, Vector3 to, float speed)
    {
        this.unit = unit;
        this.fingerPrefab = fingerPrefab;
        this.from = from;
        this.to = to;

        tip = Tip.PutTip(unit, this.fingerPrefab, new object[] {
            "from", from,
            "to", to,
            "tweenType", FingerTip.TweenType.Slide,
            "speed", speed
        });
    }

    public void Initialize(GameObject unit, GameObject fingerPrefab, Vector3 from, Vector3 to, Vector3 scaleFrom, Vector3 scaleTo, float speed, bool transformToParent = false)
    {
        this.unit = unit;
        this.fingerPrefab = fingerPrefab;
        this.from = from;
        this.to = to;

        GameObject parent = null;
        if (transformToParent)
            parent = unit;

        tip = Tip.PutTip(parent, this.fingerPrefab, new object[] {
            "from", from,
            "to", to,
            "tweenType", FingerTip.TweenType.Slide,
            "scaleFrom", scaleFrom,
            "scaleTo", scaleTo,
            "speed", speed
        });
    }

    public override void UnHandle()
    {
        // The tip may already be gone, so its object is destroyed only while it is still present.
        if (tip != null && tip.gameObject != null)
        {
            GameObject.Destroy(tip.gameObject);
        }
        GameObject.Destroy(this);
    }
}
