/*
 * Shows a tooltip that wraps its text at spaces and lives for lifeTime seconds, then fades out
 * while growing before it destroys itself. A mouse press followed by a release during the lifetime
 * destroys it early, and OnDisable also destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToolTipWindow : LitheWindow
{
	public float lifeTime;
	public int maxCharInLine;
	
	protected TweenAlpha tweenAlpha;
	protected TweenScale tweenScale;
	
	IEnumerator Start()
	{
	
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenScale = GetComponent<TweenScale>();
		
		bool click = false;
		// lifeTime counts down once per frame. A release destroys the tip only after a press has
		// been seen inside this loop.
		while (lifeTime > 0)
		{
			if ((Input.GetMouseButtonDown(0)))
			{
				click = true;
			}
			else
			if ((Input.GetMouseButtonUp(0)) && (click))
			{
				Destroy(gameObject);
			}
			lifeTime -= Time.deltaTime;
			yield return null;
		}
		
		StartTweens();
		
		background.transform.localPosition+=new Vector3(-150, -150, 0);
	}
	
	public override void SetText(string text)
	{
		int indexToNewLine = 0; // место для переноса строки, т.е. строчка будет в пределах maxChar, но не больше т.к. она наверняка в слове
		int currentSymbol = 0; // кол-во символов сейчас
		
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == ' ')
			{
				indexToNewLine = i;
			}
			
			// maxCharInLine must be positive because it is the modulus. Whenever the
			// visited-character count reaches a multiple of it, the last space seen becomes a
			// newline. With maxCharInLine 5, "ab cd efgh" breaks at index 5 and gives "ab
			// cd\nefgh".
			if ((currentSymbol%maxCharInLine == 0) && (indexToNewLine > 0))
			{
				text = text.Remove(indexToNewLine, 1);
				text = text.Insert(indexToNewLine, "\n");
				i = indexToNewLine;
				indexToNewLine = 0;
			}
			
			currentSymbol++;
		}
		
		base.SetText(text);
	}
	
	public override void DestroyTip()
	{
		base.DestroyTip();
		Destroy(gameObject);
	}
	
	public virtual void StartTweens()
	{
		if ((tweenAlpha != null)&&(tweenScale != null))
		{
			// The fade runs from the tween's current end alpha down to 0, and DestroyTip runs when
			// the fade finishes; if either tween component is missing, the tip is destroyed at
			// once.
			tweenAlpha.from = tweenAlpha.to;
			tweenAlpha.to = 0;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.onFinished.Add(new EventDelegate(this, "DestroyTip"));
			
			tweenScale.from= new Vector3(1, 1);
			tweenScale.to=new Vector3(1.3f, 1.3f);
			tweenScale.ResetToBeginning();
			
			tweenAlpha.PlayForward();
			tweenScale.PlayForward();
		}
		else
		{
			DestroyTip();
		}
	}
	
	protected virtual void OnDisable()
	{
		DestroyTip();
	}
}
