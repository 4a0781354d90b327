/*
 * Loops a drag gesture. The finger scales to fingerScaleTo, the ring punches, the finger moves
 * from one point to another, and then both fade out. Initialize records the starting scales, gets
 * the tweens and wires their finish callbacks by method name, then starts the first cycle. The
 * four-argument overload splits the move into two TweenPosition stages, to→end following from→to.
 * After the fade, the sprite is hidden for one frame while every tween and the finger's scale are
 * reset, then the cycle starts again. OnFinished is raised once per cycle, when the move ends.
 */
using UnityEngine;
using System.Collections;

public class FingerTweenPosition : MonoBehaviour
{
    public GameObject Finger;
    public GameObject Round;

    public event System.Action OnFinished;

    private TweenPosition tweenPos;
    private TweenPosition tweenPosSecondStage;
    private TweenAlpha tweenAlpha;
    private UISprite sprite;
    private TweenScale roundTweenScale;
    private TweenAlpha roundTweenAlpha;
    private Vector3 fingerScale;
    private Vector3 roundScale;
    private UISprite roundSprite;

    /// <summary>
    /// Default target scale for the finger; setScale replaces it.
    /// </summary>
    private Vector3 fingerScaleTo = new Vector3(.8f, .8f, .8f);

    public void Initialize(Vector3 from, Vector3 to, float duration)
    {
        sprite = Finger.GetComponent<UISprite>();

        fingerScale = Finger.transform.localScale;
        roundScale = Round.transform.localScale;

        roundTweenAlpha = Round.GetComponent<TweenAlpha>();
        roundSprite = Round.GetComponent<UISprite>();

        tweenAlpha = Finger.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished.Add(new EventDelegate(this, "tweenPositionFadeFinish"));

        tweenPos = Finger.GetComponent<TweenPosition>();
        tweenPos.from = from;
        tweenPos.to = to;
        tweenPos.onFinished.Add(new EventDelegate(this, "tweenPosFinish"));
        tweenPos.duration = duration;
        startTweensPosition();
    }

    public void Initialize(Vector3 from, Vector3 to, Vector3 end, float duration)
    {
        sprite = Finger.GetComponent<UISprite>();

        fingerScale = Finger.transform.localScale;
        roundScale = Round.transform.localScale;

        roundTweenAlpha = Round.GetComponent<TweenAlpha>();
        roundSprite = Round.GetComponent<UISprite>();

        tweenAlpha = Finger.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished.Add(new EventDelegate(this, "tweenPositionFadeFinish"));

        tweenPos = Finger.GetComponent<TweenPosition>();
        tweenPos.from = from;
        tweenPos.to = to;
        tweenPos.onFinished.Add(new EventDelegate(this, "tweenCompleteFirstStage"));
        // Worked split: a duration of 2 gives 1.5 s for from→to and 0.5 s for to→end.
        tweenPos.duration = duration / 4 * 3;

        // A second TweenPosition is added to the finger and kept disabled, so it runs only when
        // tweenCompleteFirstStage plays it.
        tweenPosSecondStage = Finger.AddComponent<TweenPosition>();
        tweenPosSecondStage.enabled = false;
        tweenPosSecondStage.from = to;
        tweenPosSecondStage.to = end;
        tweenPosSecondStage.onFinished.Add(new EventDelegate(this, "tweenPosFinish"));
        tweenPosSecondStage.duration = duration / 4;

        startTweensPosition();
    }

    /// <summary>
    /// Initialize starts the first cycle right away using fingerScaleTo, so calling this afterwards
    /// changes the finger's target scale only from the next cycle on.
    /// </summary>
    public void setScale(Vector3 scaleFrom, Vector3 scaleTo)
    {
        gameObject.transform.localScale = scaleFrom;
        fingerScaleTo = scaleTo;
    }

    private void startTweensPosition()
    {
        // Without a UISprite on the ring, the punch is skipped and the move starts as soon as the
        // 0.2 s wait ends.
        if (roundSprite != null)
        {
            roundSprite.enabled = false;
        }
        iTween.ScaleTo(Finger, iTween.Hash("x", fingerScaleTo.x, "y", fingerScaleTo.y, "time", .5f));

        StartCoroutine(wiatForFingerPosition());
    }

    private IEnumerator wiatForFingerPosition()
    {
        // 0.2 s is shorter than the 0.5 s finger scale, so the ring punch overlaps the finger
        // shrinking.
        yield return new WaitForSeconds(.2f);

        tweenFingerComplete();
    }

    private void tweenFingerComplete()
    {
        if (roundSprite != null)
        {
            iTween.PunchScale(Round, iTween.Hash("x", fingerScaleTo.x, "y", fingerScaleTo.y, "time", .6f,
                "oncomplete", "tweenPositionComplete",
                "oncompletetarget", gameObject));

            roundSprite.enabled = true;
        }
        else
        {
            tweenPositionComplete();
        }
    }

    private void tweenPositionComplete()
    {
        // Restores the ring scale recorded in Initialize after the punch has changed it.
        Round.transform.localScale = roundScale;
        tweenPos.PlayForward();
    }

    private void tweenCompleteFirstStage()
    {
        tweenPosSecondStage.PlayForward();
    }

    private void tweenPosFinish()
    {
		// Raised on every loop cycle, before the fade starts.
		if (OnFinished != null)
		{
			OnFinished();
		}

        tweenAlpha.PlayForward();
        if (roundTweenAlpha != null)
        {
            roundTweenAlpha.PlayForward();
        }
    }

    private void tweenPositionFadeFinish()
    {
        if (sprite != null)
        {
            // The finger stays hidden until waitStart has reset the tweens on the next frame.
            sprite.enabled = false;
        }
        StartCoroutine(waitStart());
    }

    private IEnumerator waitStart()
    {
        yield return null;
        if (sprite != null)
        {
            sprite.enabled = true;
        }
        // This tween exists only when the three-point Initialize overload was used.
        if (tweenPosSecondStage != null)
        {
            tweenPosSecondStage.ResetToBeginning();
        }
        tweenAlpha.ResetToBeginning();

        if (roundTweenAlpha != null)
        {
            roundTweenAlpha.ResetToBeginning();
        }

        tweenPos.ResetToBeginning();

        // Undoes the scale change toward fingerScaleTo, using the scale recorded in Initialize.
        Finger.transform.localScale = fingerScale;

        startTweensPosition();
    }
}
