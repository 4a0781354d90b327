/*
 * Confirmation dialog shown before a unit is deleted. OpenWindow reads "panel", "unitName" and an
 * optional "incomeSprite" and passes them to Initialization, which fills the message and, if
 * asked, an image. Both buttons clear the static replace's isDuplicated flag and close; only
 * DeleteUnit forwards to the stored panel. Closing also clears the main camera's RaycastThrow
 * click object.
 */
using System.Collections;
using UnityEngine;

public class WarningDeleteWindow : Window
{

	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel deleteLabel;
	public UILabel noLabel;
    public UI2DSprite sprite;

	private ConfirmReplace panel;
	
	// Use this for initialization
	void Start()
	{
		titleLabel.text = Lang.localeDictionary["flash:1478015738627"];
		deleteLabel.text = Lang.localeDictionary["flash:1382952379774"];
		noLabel.text = Lang.localeDictionary["flash:1396963190624"];
	}

	public void Initialization(ConfirmReplace panel, string unitName, int incomeSprite = 0)
	{
		this.panel = panel;
		messageLabel.text = Locale.Concat("flash:1382952379968", unitName) ;
        // Zero means no sprite, and the image widget is left untouched.
        if (incomeSprite != 0)
        {
            sprite.sprite2D = SpriteManager.instance.GetSprite(incomeSprite);
            // Aspect locking is released first so the new sprite's size can be read. Tall images
            // are then fitted to a height of 120 and wide ones to a width of 220, and the other
            // side, passed as 10, follows from the locked aspect ratio.
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            if (sprite.height > sprite.width)
            {
                sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                sprite.SetDimensions(10, 120);
            }
            else
            {
                sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                sprite.SetDimensions(220, 10);
            }
        }
	}

	public void DeleteUnit()
	{
		SoundManager.Instance.PlaySingle("Click");
		ConfirmReplace.replace.isDuplicated = false;
		panel.DeleteUnit();
		CloseWindow();
	}

	public void NotDeleteUnit()
	{
		SoundManager.Instance.PlaySingle("Click");
		ConfirmReplace.replace.isDuplicated = false;
		CloseWindow();
	}
	
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id);
        int incomeSprite = 0;
        if (contentParams.ContainsKey("incomeSprite"))
        {
            // The value must be a boxed int, or the cast throws.
            incomeSprite = (int) contentParams["incomeSprite"];
        }
		Initialization(contentParams["panel"] as ConfirmReplace, contentParams["unitName"] as string, incomeSprite);
		// Scale is set back to one first so the ScaleFrom tween always grows from zero to full
		// size.
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{		
		base.CloseWindow(CascadeClose);
		Camera.main.GetComponent<RaycastThrow>().clickObject = null;
	}
}
