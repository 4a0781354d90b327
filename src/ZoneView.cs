/*
 * Drives one zone cloud sprite. Awake caches the renderer and its starting color, unhighlighting
 * tweens the color from white back to that color, and DestroyObject fades the sprite and destroys
 * it. After DestroyObject, the blocked flag makes highlight changes do nothing.
 */
using UnityEngine;
using System.Collections;

public class ZoneView : MonoBehaviour
{
	private Color zoneColor;
	private SpriteRenderer sr;
	#region HighlightingProperties
	
	private Color zoneAlfaColor;
	private const float AlfaTime=1.2f;
	private bool _isBlocked=false;
	public bool _isTweened=false;

	private int _zoneSid=0;
	#endregion
	// Use this for initialization
	public void InitHighlighter(int zoneSid)
	{
        _zoneSid = zoneSid;
    }

	public void HighlightZone(bool highlight) 
	{
		if (highlight)
		{
			return;
        }
        UnHighlightZone();
    }

    private void HighlightZone()
    {
        if (_isBlocked)
        {
            return;
        }
        sr.color = Color.white;
    }
    private void UnHighlightZone()
    {
		if (_isBlocked)
		{
			return;
		}
		UnhighlightSprite ();
    }

	private void TweenIsFinish()
	{
		_isTweened = false;
	}
	/// <summary>
	/// _isTweened stays true until iTween calls TweenIsFinish by name at the end of the 1.2-second
	/// tween, so calls during a running fade are ignored and do not restart it.
	/// </summary>
	private void UnhighlightSprite()
	{
		if (_isTweened)
		{
			return;
		}
		Hashtable colorHash = new Hashtable
		{
			{"from",Color.white},
			{"to",zoneColor},
			{"time",AlfaTime},
			{"onupdate","OnColorUpdated"},
			{"oncomplete","TweenIsFinish"}
		};

		iTween.ValueTo(gameObject, colorHash);

		_isTweened = true;
	}

	/// <summary>
	/// iTween calls this by name on each update, passing the interpolated color.
	/// </summary>
	private void OnColorUpdated(Color color)
	{
		sr.color = color;
	}
	/// <summary>
	/// The destroy is delayed by AlfaTime, so the 1.2-second fade can finish first.
	/// </summary>
	public void DestroyObject()
	{
		iTween.ColorTo(gameObject, zoneAlfaColor, AlfaTime);
		Destroy(gameObject, AlfaTime);
		_isBlocked = true;
	}
	private void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		zoneColor = sr.color;
	}

	private static bool IsMultiTouchNow()
	{
		return Input.touches.Length!=1;
	}
}
