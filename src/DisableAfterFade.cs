/*
 * Deactivates this game object whenever the assigned alpha tween finishes at fully transparent, so
 * a finished fade-in leaves it active.
 */
using UnityEngine;

public class DisableAfterFade : MonoBehaviour {

    public TweenAlpha tweenAlpha;
    void Start()
    {
        tweenAlpha.onFinished.Add(new EventDelegate(delegate ()
        {
            if (tweenAlpha.value == 0)
            {
                gameObject.SetActive(false);
            }
        }));
	}
}
