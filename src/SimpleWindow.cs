/*
 * Generic message dialog with a title, message, OK label and an icon chosen by sid, opened through
 * the window manager with its parameters in a Hashtable. On close it raises a static event for all
 * listeners. If a purchase action was set, it then opens the purchase window with the stored sid,
 * priority and table, and clears that action.
 */
using System.Collections;
using UnityEngine;

public class SimpleWindow : Window
{
    public delegate void simpleWinDelegate();
    public UILabel titleLabel;
    public UILabel messageLabel;
    public UILabel okButtonLabel;
    public UI2DSprite defaultSprite;
    public UI2DSprite sprite;
    public UI2DSprite outline;
	public GameObject closeButton;
    private int actionParamSid;
    private WindowPriority actionParamPriority;
    private Hashtable actionParamTable;
    public static event simpleWinDelegate CloseSimpleEvent;
    public System.Action<int, WindowPriority, Hashtable> CloseSimpleAction;
    public UISprite backGround;
    /// <summary>
    /// Cached singleton. The instance getter asks WindowManager for the window on first use and
    /// again after the cached object is destroyed, since a destroyed Unity object converts to
    /// false.
    /// </summary>
    static SimpleWindow _instance;

	public static SimpleWindow instance
	{
		get
		{
			if (_instance)
				return _instance;

			_instance = WindowManager.instance.GetWindow(WindowUtility.simpleWindow) as SimpleWindow;
			return _instance;
		}
	}

    // Устанавливаем сообщение, Ок, спрайт, иначе ставим дефолтный спрайт
    public void Initialization(string title,string message, int sidForSprite, WindowStyle windowStyle = WindowStyle.NormalStyle)
    {
        okButtonLabel.text = Lang.localeDictionary["flash:1382952380242"];
        titleLabel.text = title;
        messageLabel.text = message;

        // A sid of 0 means no item icon: the default sprite is shown instead of the item sprite
        // and its outline.
        if (sidForSprite == 0)
        {
            NGUITools.SetActive(defaultSprite.gameObject, true);
            NGUITools.SetActive(sprite.gameObject, false);
            NGUITools.SetActive(outline.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(defaultSprite.gameObject, false);
            NGUITools.SetActive(sprite.gameObject, true);
            sprite.sprite2D = SpriteManager.instance.GetSprite(sidForSprite);

            NGUITools.SetActive(outline.gameObject, true);
            outline.sprite2D = SpriteManager.instance.GetSprite(sidForSprite);
            // Makes the outline 5% wider using integer math: a sprite width of 80 gives 80 * 105 /
            // 100 = 84.
            outline.width = sprite.width * (100 + 5) / 100;
        }
        CheckStyle(windowStyle);
    }

    private void CheckStyle(WindowStyle style)
    {
        switch (style)
        {
            case WindowStyle.NormalStyle:
                NGUITools.SetActive(closeButton, true);
                break;
            // Pink style hides the close button and also the default sprite, even when the sid was
            // 0.
            case WindowStyle.PinkStyle:
                NGUITools.SetActive(closeButton, false);
                NGUITools.SetActive(defaultSprite.gameObject, false);
                break;
        }
    }

    // Устанавливаем при закрытии окна - открыть окно покупки
    public void SetPurchaseActionParams(int sid, WindowPriority priority = WindowPriority.Normal, Hashtable table = null)
    {
        // Only the first call takes effect until the window closes and clears the action; later
        // calls keep the earlier parameters.
        if (CloseSimpleAction != null)
            return;
        actionParamSid = sid;
        actionParamPriority = priority;
        actionParamTable = table;

        CloseSimpleAction += WindowManager.instance.helper.OpenPurchaseWindow;
    }       

   public override void OpenWindow(int id, Hashtable contentParams = null)
   {
       base.OpenWindow(id);

       if (contentParams != null)
       {
           string title = contentParams["title"] as string;
           string message = contentParams["message"] as string;
            
            // SID Object Icon
            int sid;
            // incomeSprite must be a numeric string, or int.Parse throws; a missing or empty entry
            // gives sid 0 and so the default sprite.
            if (contentParams.Contains("incomeSprite") && !string.IsNullOrEmpty(contentParams["incomeSprite"] as string))
                sid = int.Parse(contentParams["incomeSprite"] as string);
            else
                sid = 0;

            WindowStyle style = WindowStyle.NormalStyle;
            if (contentParams.Contains("style"))
                style = (WindowStyle)contentParams["style"];
            
            Initialization(title, message, sid, style);
	    }
		
		// Resets the scale before the tween, so the window grows from zero to full size over half
		// a second.
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", .5f));
	}

	public override void CloseWindow(bool casscade = false)
    {
	    if (CloseSimpleEvent!=null)
	    {
	        CloseSimpleEvent();
	    }

        if (CloseSimpleAction != null)
		{
			CloseSimpleAction(actionParamSid, actionParamPriority, actionParamTable);
            // Clearing the action after the call means the purchase window opens only once per
            // SetPurchaseActionParams.
            CloseSimpleAction = null;
		}   
        base.CloseWindow(casscade);
	}
}
