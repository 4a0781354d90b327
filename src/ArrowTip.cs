/*
 * Lifts an arrow tip above its parent, turns it 90 degrees and punches it sideways on a 3-second
 * loop.
 */
using UnityEngine;

public class ArrowTip : Tip
{
    public override void Initialize(object[] args)
    {
        base.Initialize(args);

        // The lift is the parent's height divided by 100, with 2.5 as the minimum: a height of 400
        // gives 4, and a height of 120 gives 2.5.
        float offset = parentSize.y / 100;
        if (offset < 2.5f) offset = 2.5f;

        transform.localPosition = new Vector3(0, offset, 0);
        transform.localEulerAngles = new Vector3(0, 0, 90);

        iTween.PunchPosition(gameObject, iTween.Hash("x", 1, "looptype", iTween.LoopType.loop, "time", 3f));
    }
}
