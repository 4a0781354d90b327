/*
 * Pulses a glowing outline behind the first UISprite found on a target or its children. A copy 30
 * units larger is placed one depth below that sprite and parented to the target. A ping-pong scale
 * tween on it restarts every 0.3 seconds until the component is disabled or destroyed, which also
 * removes the outline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEffectHighlightComponent : UIEffectBaseComponent
{
    private GameObject newOutlineGO;
    private UISprite outlineSprite;
    private TweenScale tweenScale;

    public bool PlayEffect(Transform child)
    {
        // No initiator is recorded, so ending the effect leaves the target in place.
        base.PlayEffect(null);
        // Refuses hidden targets; the caller gets false and the added component is removed.
        if (!child.gameObject.activeSelf || !child.gameObject.activeInHierarchy)
        {
            DestroyThisEffect();
            return false;
        }
        StartCoroutine(HighLight(child));
        return true;
    }

    IEnumerator HighLight(Transform child)
    {
        // Waits one frame before reading the sprite.
        yield return null;
        UISprite originalSprite = child.GetComponentInChildren<UISprite>();
        if (originalSprite != null)
        {
            newOutlineGO = new GameObject();
            // The outline starts under the sprite's parent, so the copied local position and scale
            // match it. It is then moved under the target while keeping its world placement.
            newOutlineGO.transform.parent = originalSprite.transform.parent;
            newOutlineGO.transform.position = originalSprite.transform.position;

            outlineSprite = newOutlineGO.AddComponent<UISprite>();
            outlineSprite.type = originalSprite.type;
            outlineSprite.atlas = originalSprite.atlas;
            outlineSprite.spriteName = "GlowBttn";
            // Example: a 100 by 40 sprite gets a 130 by 70 outline; fractional sizes are truncated
            // by the cast.
            outlineSprite.SetDimensions((int)originalSprite.localSize.x + 30,
                (int)originalSprite.localSize.y + 30);
            newOutlineGO.transform.localScale = originalSprite.transform.localScale;
            newOutlineGO.transform.localPosition = originalSprite.transform.localPosition;
            // One depth lower draws the outline behind the original.
            outlineSprite.depth = originalSprite.depth - 1;
            newOutlineGO.transform.parent = child;
        }

        MakeItemOutline();
    }

    /// <summary>
    /// The tween is created once and then restarted from the beginning. With a 0.25 second duration
    /// and a restart every 0.3 seconds, each cycle grows for 0.25 seconds, shrinks for 0.05 seconds
    /// and is reset to scale 1.
    /// </summary>
    void MakeItemOutline()
    {
        if (tweenScale == null)
        {
            tweenScale = outlineSprite.gameObject.AddComponent<TweenScale>();
            tweenScale.style = UITweener.Style.PingPong;

            outlineSprite.color = Colors.HexToColor("DCFB94FF");
            tweenScale.from = new Vector3(1f, 1f, 1f);
            // Grows the outline by 9 percent on x and z and by 19 percent on y.
            tweenScale.to = new Vector3(1.09f, 1.19f, 1.09f);
            tweenScale.duration = 0.25f;
        }

        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        // The loop continues through this coroutine, which calls back into this method.
        StartCoroutine(onCompleteCallback());
    }

    IEnumerator onCompleteCallback()
    {
        yield return new WaitForSeconds(0.3f);
        MakeItemOutline();
    }

    /// <summary>
    /// The component sits on the target, so deactivating the target also ends the effect.
    /// </summary>
    public void OnDisable()
    {
        DestroyThisEffect();
    }

    /// <summary>
    /// The tween, the outline sprite and its object are removed before the component itself.
    /// </summary>
    protected override void DestroyThisEffect()
    {
        Destroy(tweenScale);
        Destroy(outlineSprite);
        Destroy(newOutlineGO);
        base.DestroyThisEffect();
    }
}
