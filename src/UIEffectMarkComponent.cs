/*
 * Shows a tutorial arrow on a target. After one frame the arrow is spawned as the target's child
 * at the given offset and scale and punched vertically for the given time. It is then faded out
 * over half a second with iTween, and finally the arrow and this component are destroyed.
 * Disabling the component at any point also ends the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEffectMarkComponent : UIEffectBaseComponent
{
    private const float fadeTime = 0.5f;

    private GameObject instantiateArrow;

    public bool PlayEffect(Transform child, float time, Vector2 shift, Vector2 scale)
    {
        // No initiator is recorded, so ending the effect leaves the target in place.
        base.PlayEffect(null);
        if (!child.gameObject.activeSelf || !child.gameObject.activeInHierarchy)
        {
            DestroyThisEffect();
            return false;
        }
        StartCoroutine(Mark(child, time, shift, scale));
        return true;
    }

    IEnumerator Mark(Transform child, float time, Vector2 shift, Vector2 scale)
    {
        yield return null;
        instantiateArrow = NGUITools.AddChild(child.gameObject, TutorialResourcesManager.instance.uiArrow);
        instantiateArrow.transform.localPosition = new Vector3(shift.x, shift.y, 1f);
        instantiateArrow.transform.localScale = new Vector3(scale.x, scale.y, 1f);
        PunchPosition(time);
    }

    void PunchPosition(float time)
    {
        Hashtable ht = new Hashtable();
        // Punch of 0.3 on y. When it completes, iTween calls onPunchComplete by name on this
        // object.
        ht.Add("y", 0.3);
        ht.Add("looptype", iTween.LoopType.none);
        ht.Add("time", time);
        ht.Add("oncomplete", "onPunchComplete");
        ht.Add("oncompletetarget", gameObject);

        iTween.PunchPosition(instantiateArrow, ht);
    }

    /// <summary>
    /// Fades to transparent white with a cubic ease-in, then calls onFadeComplete.
    /// </summary>
    void onPunchComplete()
    {
        Hashtable ht = new Hashtable();
        ht.Add("color", new Color(1, 1, 1, 0));
        ht.Add("looptype", iTween.LoopType.none);
        ht.Add("easetype", iTween.EaseType.easeInCubic);
        ht.Add("time", fadeTime);
        ht.Add("oncomplete", "onFadeComplete");
        ht.Add("oncompletetarget", gameObject);

        iTween.ColorTo(instantiateArrow, ht);
    }

    /// <summary>
    /// Ends through OnDisable, so the completion path and the disable path share the same cleanup.
    /// </summary>
    void onFadeComplete()
    {
        OnDisable();
    }

    public void OnDisable()
    {
        DestroyThisEffect();
    }

    protected override void DestroyThisEffect()
    {
        Destroy(instantiateArrow);
        base.DestroyThisEffect();
    }
}
