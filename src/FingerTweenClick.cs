/*
 * Loops a tap animation on a finger and a ring. iTween shrinks the finger to half scale over one
 * second, and after HandDelay seconds the ring grows from zero to four times its scale in 0.4 s
 * while its alpha tween plays. When the ring finishes, it is reset to zero and the finger fades.
 * The fade's finish callback waits one frame, resets both finger tweens and the finger's scale,
 * and starts the cycle again. Initialize must run first because it gets the tweens and wires the
 * fade callback.
 */
using UnityEngine;
using System.Collections;

public class FingerTweenClick : MonoBehaviour
{
    public GameObject Finger;
    public GameObject Round;
    /// <summary>
    /// With the default 0.5 the ring starts halfway through the one-second finger shrink.
    /// </summary>
    public float HandDelay = 0.5f;

    private TweenScale tweenScale;
    private TweenAlpha tweenAlpha;
    private TweenScale roundTweenScale;
    private TweenAlpha roundTweenAlpha;
    private Vector3 fingerScale;

    public void Initialize()
    {
        tweenScale = Finger.GetComponent<TweenScale>();

        tweenAlpha = Finger.GetComponent<TweenAlpha>();
        // The callback is found by method name, so renaming tweenFadeFinish breaks the loop.
        tweenAlpha.onFinished.Add(new EventDelegate(this, "tweenFadeFinish"));

        roundTweenScale = Round.GetComponent<TweenScale>();
        roundTweenAlpha = Round.GetComponent<TweenAlpha>();

        // The ring starts at zero scale so it stays invisible until the delay has passed.
        Round.transform.localScale = Vector3.zero;

        fingerScale = transform.localScale;
        startTweens();
    }

    private void startTweens()
    {
        iTween.ScaleTo(Finger, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 1f));

        StartCoroutine(wiatForFinger());
    }

    private IEnumerator wiatForFinger()
    {
        yield return new WaitForSeconds(HandDelay);

        tweenFingerComplete();
    }

    private void tweenFingerComplete()
    {
        iTween.ScaleTo(Round,iTween.Hash ("x",4f,"y",4f,"time",0.4f,
                                          "oncomplete","tweenComplete", 
                                          "oncompletetarget",gameObject));
        roundTweenAlpha.PlayForward();
    }

    private void tweenComplete()
    {
        roundTweenAlpha.ResetToBeginning();
        Round.transform.localScale = Vector3.zero;
        tweenAlpha.PlayForward();
    }

    private void tweenFadeFinish()
    {
        StartCoroutine(waitStart());
    }

    private IEnumerator waitStart()
    {
        // The reset runs on the next frame, after the fade tween's finish callback has returned.
        yield return null;

        tweenAlpha.ResetToBeginning();
        tweenScale.ResetToBeginning();

        Finger.transform.localScale = fingerScale;
        startTweens();
    }
}
