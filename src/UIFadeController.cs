/*
 * Fades a sprite in two ways. The tween set in the inspector replays from its start each time the
 * object is enabled. Fade and Unfade add a new TweenAlpha that moves the sprite's alpha to 1 or 0
 * over Time seconds. Only one added TweenAlpha is kept, because starting a fade destroys the
 * previous one.
 */
using UnityEngine;

public class UIFadeController : MonoBehaviour 
{	
	public UITweener tween;
	public UISprite sprite;
    private TweenAlpha tweenAlpha = null;
	
	public float Time = 2.5f;

	void Awake()
	{
		tween.enabled = false;
		sprite.enabled = false;
	}
	
	void OnEnable()
	{
		sprite.enabled = true;
		tween.duration = Time;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

    public void Fade()
    {
        if (tweenAlpha != null)
            Destroy(tweenAlpha);

        tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        sprite.enabled = true;
        tweenAlpha.from = sprite.color.a;
        tweenAlpha.to = 1f;
        tweenAlpha.duration = Time;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }

    public void Unfade()
    {
        if (tweenAlpha != null)
            Destroy(tweenAlpha);

        tweenAlpha = gameObject.AddComponent<TweenAlpha>();
        sprite.enabled = true;
        // Starting from the current alpha lets a fade reverse midway without a jump. For example,
        // Unfade called at alpha 0.6 runs from 0.6 to 0.
        tweenAlpha.from = sprite.color.a;
        tweenAlpha.to = 0f;
        tweenAlpha.duration = Time;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }
	
	void OnDisable()
	{
		DisableManualy();
	}

	public void playReverse()
	{
		tween.PlayReverse();
	}
	
	public void DisableManualy()
	{
		// Leaves any TweenAlpha added by Fade or Unfade on the object.
		tween.enabled = false;
		sprite.enabled = false;
	}
}
