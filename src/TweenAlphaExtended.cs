/*
 * NGUI tween that fades alpha on the target it finds on this object: a UIRect, a SpriteRenderer, a
 * Renderer's material or a UIPanel. Children may be searched when the object has neither a UIRect
 * nor a SpriteRenderer. Each update lerps from from to to by the tween factor and writes the
 * result through value.
 */
using UnityEngine;

[AddComponentMenu("NGUI Extended/Tween/Tween Alpha Extended")]
public class TweenAlphaExtended : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	/// <summary>
	/// Targets are looked up once, on the first use of value, so components added afterwards are
	/// not picked up.
	/// </summary>
	bool mCached = false;
	UIRect mRect;
    Material mMat;
    SpriteRenderer mSr;
	UIPanel mPanel;
    

    [System.Obsolete("Use 'value' instead")]
	public float alpha { get { return this.value; } set { this.value = value; } }

	void Cache ()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
        mSr = GetComponent<SpriteRenderer>();
        mPanel = GetComponent<UIPanel>();
        if (mRect == null && mSr == null)
        {
            Renderer ren = GetComponent<Renderer>();
            // Renderer.material gives this renderer its own material instance, so the fade affects
            // only this object.
            if (ren != null) mMat = ren.material;

            if (mMat == null)
            {
                mRect = GetComponentInChildren<UIRect>();
            }
            if (mPanel == null)
            {
                mPanel = GetComponentInChildren<UIPanel>();
            }
        }
    }
    

		/// <summary>
		/// Tween's current value.
		/// </summary>

		public float value
	{
		// The getter checks UIPanel before the material, while the setter checks the material
		// first. With no target found, the getter reports 1 and the setter does nothing.
		get
		{
			if (!mCached) Cache();
			if (mRect != null) return mRect.alpha;
            if (mSr != null) return mSr.color.a;
			if (mPanel != null) return mPanel.alpha;
			return (mMat != null) ? mMat.color.a : 1f;
		}
		set
		{
			if (!mCached) Cache();

			if (mRect != null)
			{
				mRect.alpha = value;
			}
            else if(mSr != null)
            {
                Color c = mSr.color;
                c.a = value;
                mSr.color = c;
            }
			else if (mMat != null)
			{
				Color c = mMat.color;
				c.a = value;
				mMat.color = c;
			}
			else if (mPanel != null)
			{
				mPanel.alpha = value;
			}
		}
	}

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenAlphaExtended Begin (GameObject go, float duration, float alpha)
	{
		TweenAlphaExtended comp = UITweener.Begin<TweenAlphaExtended>(go, duration);
		// Starts from the current alpha, so the fade continues from wherever the object already
		// is.
		comp.from = comp.value;
		comp.to = alpha;

		// A zero or negative duration applies the end alpha at once and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
