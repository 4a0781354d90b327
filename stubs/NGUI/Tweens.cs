// Stands in for NGUI's tween components (global namespace): TweenAlpha, TweenColor, TweenPosition,
// TweenScale, TweenRotation, TweenWidth and TweenHeight. Each applies the UITweener factor between its
// from and to values on its own object (alpha/colour of the widget or panel, local position, local scale,
// local rotation, widget width/height).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private bool mCached;
	private UIRect mRect;
	private SpriteRenderer mSr;
	private float mOwnAlpha = 1f;

	/// <summary>Targets the UIRect on this object, else its SpriteRenderer, else a UIRect below it.</summary>
	private void Cache()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
		if (mRect == null)
		{
			mSr = GetComponent<SpriteRenderer>();
			if (mSr == null) mRect = GetComponentInChildren<UIRect>();
		}
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			if (mRect != null) return mRect.alpha;
			if (mSr != null) return mSr.color.a;
			return mOwnAlpha;
		}
		set
		{
			if (!mCached) Cache();
			if (mRect != null) mRect.alpha = value;
			else if (mSr != null)
			{
				Color c = mSr.color;
				c.a = value;
				mSr.color = c;
			}
			else mOwnAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	[SerializeField] private Color mFrom = Color.white;
	[SerializeField] private Color mTo = Color.white;

	private Color Current
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			return sr != null ? sr.color : mFrom;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color = value;
				return;
			}
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null) sr.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Current = new Color(
			mFrom.r + (mTo.r - mFrom.r) * factor,
			mFrom.g + (mTo.g - mFrom.g) * factor,
			mFrom.b + (mTo.b - mFrom.b) * factor,
			mFrom.a + (mTo.a - mFrom.a) * factor);
	}

	/// <summary>Tweens the object's colour from its current one to color; a duration of 0 or less applies it at once.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.mFrom = comp.Current;
		comp.mTo = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>A position the game notes on the tween (QuestTipWindow); the tween itself does not read it.</summary>
	public Vector3 temp;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	/// <summary>Tweens go's local position from where it is to pos; a duration of 0 or less moves it at once.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	[SerializeField] private Vector3 mFrom = Vector3.zero;
	[SerializeField] private Vector3 mTo = Vector3.zero;

	/// <summary>Turns the local rotation between two sets of Euler angles.</summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(mFrom + (mTo - mFrom) * factor);
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(from + (to - from) * factor);
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(from + (to - from) * factor);
	}
}
