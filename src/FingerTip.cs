/*
 * Sets up a hint finger from the hash filled by the base Tip.Initialize. It places the finger at a
 * given local position or at the origin, and reads optional path, scale and speed values.
 * Depending on tweenType, it passes these to a slide tween or starts a click tween on the same
 * object.
 */
using UnityEngine;

 public class FingerTip : Tip
{
    public enum TweenType
    {
        Slide,
        Click
    }

    public TweenType tweenType;

    Vector3 initPos;
    UISprite sprite;

    public override void Initialize(object[] args)
    {
        base.Initialize(args);

        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Vector3 end = Vector3.zero;
        Vector3 scaleFrom = Vector3.zero;
        Vector3 scaleTo = Vector3.zero;
        float speed = 0;

        // Every key is optional, and missing values stay zero. Each cast needs the exact boxed
        // type, so "speed" must be a boxed float and not an int or a double.
        if (hash.ContainsKey("locPos"))
        {
            transform.localPosition = (Vector3)hash["locPos"];
            // The start point is the finger's position unless "from" overrides it.
            from = transform.localPosition;
        }
        else
        {
            transform.localPosition = Vector3.zero;
            from = transform.localPosition;
        }
        if (hash.ContainsKey("from"))
        {
            Vector3 f = (Vector3)hash["from"];
            from = f;
        }
        if (hash.ContainsKey("to"))
        {
            Vector3 t = (Vector3)hash["to"];
            to = t;
        }
        if (hash.ContainsKey("tweenType"))
        {
            // A value in the hash replaces the tweenType set in the inspector.
            tweenType = (TweenType)hash["tweenType"];
        }
        if (hash.ContainsKey("end"))
        {
            Vector3 e = (Vector3)hash["end"];
            end = e;
        }
        if (hash.ContainsKey("scaleFrom"))
        {
            Vector3 sf = (Vector3)hash["scaleFrom"];
            scaleFrom = sf;
        }
        if (hash.ContainsKey("scaleTo"))
        {
            Vector3 st = (Vector3)hash["scaleTo"];
            scaleTo = st;
        }
        if (hash.ContainsKey("speed"))
        {
            float s = (float)hash["speed"];
            speed = s;
        }

        // Vector3.zero means "not supplied": scaling is applied only when scaleFrom is non-zero,
        // and a zero end point selects the two-point overload.
        if (tweenType == TweenType.Slide)
        {
            FingerTweenPosition tweenPosition = GetComponent<FingerTweenPosition>();
            if (scaleFrom != Vector3.zero)
            {
                tweenPosition.setScale(scaleFrom, scaleTo);
            }
            if (end == Vector3.zero)
            {
                tweenPosition.Initialize(from, to, speed);
            }
            else
            {
                tweenPosition.Initialize(from, to, end, speed);
            }
        }
        else if (tweenType == TweenType.Click)
        {
            FingerTweenClick tweenClick = GetComponent<FingerTweenClick>();
            tweenClick.Initialize();
        }
    }
}
