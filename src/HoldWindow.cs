/*
 * Implements a modal message dialog that reports which button closed it, carried in SimpleArgs.
 * OpenWindow reads the title, message, buttons and an optional sprite id from its table.
 * Initialization fills the labels, picks the picture and spawns one or two buttons. Listeners
 * subscribe either to CloseSimpleEvent or to the closeDelegate chain through AddCallback or the +
 * operator. Every close path calls the base close and then notifies both, passing the clicked
 * button or CANCEL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SimpleArgs : EventArgs
{
	public enum button
	{
		OK,
		CANCEL,
		HOLD,
		SHOP
	}
	
	public SimpleArgs( )
	{
	}
	
	public button buttonID { get; set; }
}

public class HoldWindow : Window
{
	public delegate void closeDelegate(object sender, SimpleArgs e);

	public event EventHandler<SimpleArgs> CloseSimpleEvent;

	public UILabel titleWindow;
	public UILabel descriptionText;

	public UISprite spriteDefault;
	public UI2DSprite bearBigSprite;

	public UI2DSprite outline;

	public GameObject buttonGO;

	/// <summary>
	/// Both limits are 240, so the portrait and landscape branches in MakePixelPerfect give the
	/// same long side.
	/// </summary>
	private static int MAX_WIDTH = 240; 
	private static int MAX_HEIGHT = 240;
	private static float SCALE = 1.05f;

	private ButtonHoldWindow[] buttons;

	private List<GameObject> buttonsGO;

	private Sprite sprite;

	private closeDelegate holdDel;

	public void AddCallback(closeDelegate m)
	{
		holdDel += m;
	}

	public void RemoveCallback(closeDelegate m)
	{
		if(checkDelegate(m))
		{
			holdDel -= m;
		}
	}

	/// <summary>
	/// Compares each entry of the chain by delegate equality, meaning the same method and target;
	/// an empty chain gives false.
	/// </summary>
	public bool checkDelegate(Delegate m)
	{
		if(holdDel != null)
		{
			foreach(Delegate i in holdDel.GetInvocationList())
			{
				if(i == m)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the same window, so win += handler adds the callback and reassigns the variable to
	/// that window.
	/// </summary>
	public static HoldWindow operator+(HoldWindow x, closeDelegate m)
	{
		x.AddCallback(m);
		return x;
	}

	public static HoldWindow operator-(HoldWindow x, closeDelegate m)
	{
		x.RemoveCallback(m);
		return x;
	}

	public static void MakePixelPerfect(UI2DSprite sprite)
	{
		// Free aspect lets MakePixelPerfect set the native size first, and the chosen mode then
		// derives the short side. For example, 300 by 600 becomes 120 by 240, with the 10
		// replaced.
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		
		if(sprite.height > sprite.width)
		{
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			sprite.SetDimensions (10, MAX_WIDTH);
		} 
		else
		{
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			sprite.SetDimensions (MAX_HEIGHT, 10);
		}
	}

	public void Initialization(string Title, string Message, ButtonHoldWindow[] _buttons, string spriteID = "")
	{
		titleWindow.text = Title;
		descriptionText.text = Message;

		// Any non-empty id hides the default sprite and loads the same fixed error image; the id
		// text is not used further.
		if(spriteID != string.Empty)
		{
			SpriteDefaultTurnOn(false);
			sprite = Resources.Load<Sprite>("BigSprites/HoldWindow/error");
			bearBigSprite.sprite2D = sprite;
		}
		else
		{
			SpriteDefaultTurnOn(true);
		}
		
		buttons = _buttons;

		GenerateButtons(_buttons);
	}

	private void SpriteDefaultTurnOn(bool turn)
	{
		NGUITools.SetActive(spriteDefault.gameObject, turn);
	}

	private void GenerateButtons(ButtonHoldWindow[] buttons)
	{
		Vector3 firstPos = new Vector3(90f, -154f, 0);
		Vector3 secondPos = new Vector3(-115f, -154.8688f, 0);
		Vector3 centerButton = new Vector3(13.1f, -154.87f, 0);

		// One button is centered; otherwise only the first two are placed, and an empty array
		// throws.
		if(buttons.Length == 1)
		{
			GenerateConcreteButton(centerButton, buttons[0]);
		}
		else
		{
			GenerateConcreteButton(firstPos, buttons[0]);
			GenerateConcreteButton(secondPos, buttons[1]);
		}
	}

	private void GenerateConcreteButton(Vector3 pos, ButtonHoldWindow btn)
	{
		GameObject newButton = NGUITools.AddChild(gameObject, buttonGO);
		newButton.transform.localPosition = pos;
		buttonsGO.Add(newButton);

		UIButton comp = newButton.GetComponent<UIButton>();
        if (comp == null)
        {
            Debug.LogError("BUTTON_NULL");
        }
		// The closure captures btn, so each button reports its own handlerArg.
		EventDelegate.Add(comp.onClick, delegate {
			
			Click(btn.handlerArg);
			
		});
		comp.gameObject.SetActive(true);

		// записываем текст с кнопки
		UILabel label = comp.GetComponentInChildren<UILabel>();
		if(label != null)
		{
			label.text = btn.Title;
		}
	}

	private void Click(SimpleArgs.button arg)
	{
		Resources.UnloadAsset(sprite);

		for(int i = 0; i < buttonsGO.Count; i++)
		{
			Destroy(buttonsGO[i]);
		}

		// Calls the base close directly so the override does not also report CANCEL.
		base.CloseWindow(false);
		
		// Copying to a local before the null check keeps the invoked list fixed even if a listener
		// unsubscribes meanwhile.
		EventHandler<SimpleArgs> handler = CloseSimpleEvent;

		if(handler != null)
		{
			handler(gameObject, new SimpleArgs{buttonID=arg});
		}

		closeDelegate tmp = holdDel;
		if(tmp != null)
		{
			tmp(gameObject, new SimpleArgs{buttonID=arg});
		}
	}

	#region Base Methods

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{	
		base.OpenWindow(id);

		// The list is recreated on each opening, so only this session's buttons are destroyed on
		// close; contentParams must not be null.
		buttonsGO = new List<GameObject>();

		if(contentParams.ContainsKey("spriteID"))
		{
			Initialization((contentParams["title"] as string), (contentParams["message"] as string),
		             (contentParams["buttons"] as ButtonHoldWindow[]), (contentParams["spriteID"] as string));
		}
		else
		{
			Initialization((contentParams["title"] as string), (contentParams["message"] as string),
		             			(contentParams["buttons"] as ButtonHoldWindow[]), string.Empty);
		}

		//Animation
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}
	
	/// <summary>
	/// Closing through this method, not a button, reports CANCEL to all listeners; both ways destroy
	/// the generated buttons.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);

		Resources.UnloadAsset(sprite);

		for(int i = 0; i < buttonsGO.Count; i++)
		{
			Destroy(buttonsGO[i]);
		}

		EventHandler<SimpleArgs> handler = CloseSimpleEvent;
		
		if(handler != null)
		{
			handler(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.CANCEL});
		}

		closeDelegate tmp = holdDel;
		if(tmp != null)
		{
			tmp(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.CANCEL});
		}
	}

	#endregion

	#region Click

	public void HoldClick()
	{
		// Unlike Click and CloseWindow, this path leaves the generated buttons and the loaded
		// sprite in place.
		base.CloseWindow(false);
		
		EventHandler<SimpleArgs> handler = CloseSimpleEvent;
		
		if(handler != null)
		{
			handler(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.HOLD});
		}

		closeDelegate tmp = holdDel;
		if(tmp != null)
		{
			tmp(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.HOLD});
		}
	}
	
	public void OKClick()
	{
		base.CloseWindow(false);

		EventHandler<SimpleArgs> handler = CloseSimpleEvent;
		
		if(handler != null)
		{
			handler(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.OK});
		}

		closeDelegate tmp = holdDel;
		if(tmp != null)
		{
			tmp(gameObject, new SimpleArgs{buttonID=SimpleArgs.button.OK});
		}
	}
#endregion
	
	/// <summary>
	/// Searches only CloseSimpleEvent, not the closeDelegate chain; a null argument gives false.
	/// </summary>
	public bool IsEventHandlerRegistered(Delegate searchDel)
	{
		if(CloseSimpleEvent != null)
		if(searchDel != null)
		foreach(Delegate del in CloseSimpleEvent.GetInvocationList())
			if(del == searchDel)
				return true;
		
		return false;
	}

	private void OnPress(bool isDown)
	{
		// NGUI calls this on press and release, so the first camera flag is true only while the
		// press is held.
		if (isDown)
		{
			AppManager.instance.EnableDisableCamera(true, false, false);
		}
		else
		{
			AppManager.instance.EnableDisableCamera(false, false, false);
		}
	}

	public void ClearDelegate()
	{
		holdDel = null;
	}

	/// <summary>
	/// Dropping the chain releases its references to subscribers; CloseSimpleEvent is not cleared
	/// here.
	/// </summary>
	void OnDestroy()
	{
		ClearDelegate();
	}
}
