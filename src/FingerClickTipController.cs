/*
 * Shows a finger tip at a fixed local position on an object, and on UnHandle removes both the tip
 * and this controller.
 */
using UnityEngine;


public class FingerClickTipController: TipController
{
    public Tip tip {
        get;
        private set;
    }

    public void Initialize(GameObject obj, GameObject finger, Vector3 localPos) {
        this.tip = Tip.PutTip(obj, finger, new object[]{
            "locPos", localPos
        });
    }

    public override void UnHandle() {
        if (tip != null)
            GameObject.Destroy(tip.gameObject);
        GameObject.Destroy(this);
    }
}
