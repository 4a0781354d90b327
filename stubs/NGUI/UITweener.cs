// Stands in for NGUI's UITweener (global namespace): the base of the Tween* components. While enabled it
// moves tweenFactor from 0 to 1 (or back when reversed) over duration seconds, after delay, one step per
// engine frame, applies it through OnUpdate, and on reaching the end (style Once) disables itself and runs
// onFinished. Loop starts over; PingPong turns around.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// <summary>Kept for the caller; the engine stand-in's AnimationCurve cannot be evaluated, so the factor is not reshaped by it.</summary>
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] private float mFactor = 0f;
	private float mDirection = 1f;
	private bool mStarted;
	private float mDelayLeft;

	/// <summary>Where the tween is, 0 (start) .. 1 (end). Setting it applies nothing until the next step.</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	private void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -1f;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = 1f;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}
		else if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			enabled = false;
			Sample(mFactor, true);
			EventDelegate.Execute(onFinished);
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Applies the tween at this point (0..1), shaped by the method.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseInOut) val = 0.5f - 0.5f * Mathf.Cos(val * Mathf.PI);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play()
	{
		PlayForward();
	}

	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	public void PlayReverse()
	{
		mDirection = -1f;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction (0 forward, 1 reversed), delay included, and applied.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public virtual void SetStartToCurrentValue()
	{
	}

	public virtual void SetEndToCurrentValue()
	{
	}

	/// <summary>The T on go (added when missing), restarted to play forward once over duration after delay.</summary>
	public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.duration = duration;
		comp.delay = delay;
		comp.enabled = true;
		return comp;
	}
}
