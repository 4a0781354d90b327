/*
 * Shows a help popup with three picture and caption pairs. OpenWindow stores the image names and
 * captions from its parameters, and Initialization then loads each picture from Resources, fits it
 * to 200 by 250 and restarts the fade tweens before the window scales in. CloseWindow detaches and
 * unloads the three pictures before the base close.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HelpWindow : Window
{
	public UILabel titleLabel;

	public UILabel okButtonLabel;

	public UI2DSprite HelpPic1;
	public UI2DSprite HelpPic2;
	public UI2DSprite HelpPic3;

	Sprite loadedHelpSprite1;
	Sprite loadedHelpSprite2;
	Sprite loadedHelpSprite3;

	public UILabel helpLabel1;
	public UILabel helpLabel2;
	public UILabel helpLabel3;

	public List<TweenAlpha> alphaTweens = new List<TweenAlpha>();

	private string imageName1 = string.Empty;
	private string imageName2 = string.Empty;
	private string imageName3 = string.Empty;

	private string description1 = string.Empty;
	private string description2 = string.Empty;
	private string description3 = string.Empty;
	
	private string descriptionText = string.Empty;

	protected override void Initialization()
	{
		okButtonLabel.text = Lang.localeDictionary ["flash:1382952380242"];
		titleLabel.text = Lang.localeDictionary ["flash:1382952380254"];

		// Resources.Load returns null when no sprite exists at the path, which leaves the widget
		// empty.
		loadedHelpSprite1 = Resources.Load<Sprite>("BigSprites/HelpPic/" + imageName1);
		
		HelpPic1.sprite2D = loadedHelpSprite1;
		helpLabel1.text = description1;
		SpriteManager.MakeSpritePerfect (HelpPic1, 200, 250);

		loadedHelpSprite2 = Resources.Load<Sprite>("BigSprites/HelpPic/" + imageName2);
		
		HelpPic2.sprite2D = loadedHelpSprite2;
		helpLabel2.text = description2;
		SpriteManager.MakeSpritePerfect (HelpPic2, 200, 250);

		loadedHelpSprite3 = Resources.Load<Sprite>("BigSprites/HelpPic/" + imageName3);
		
		HelpPic3.sprite2D = loadedHelpSprite3;
		helpLabel3.text = description3;
		SpriteManager.MakeSpritePerfect (HelpPic3, 200, 250);

		foreach(var item in alphaTweens)
		{
			// Resetting first replays the fade from the start on every opening, not only the
			// first.
			item.ResetToBeginning();
			item.PlayForward();
		}
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);

		// Without parameters, the names and captions from the previous opening are reused; missing
		// keys become null.
		if(contentParams != null)
		{
			imageName1 =  contentParams["image1"] as string;
			imageName2 =  contentParams["image2"] as string;
			imageName3 =  contentParams["image3"] as string;

			description1 =  contentParams["description1"] as string;
			description2 =  contentParams["description2"] as string;
			description3 =  contentParams["description3"] as string;
		}
		Initialization();
		// ScaleFrom animates from zero to the current scale, so setting the scale to one first
		// fixes the end size.
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool casscade = false)
	{
		// Each widget drops its sprite before the asset is unloaded, so it no longer references
		// it.
		HelpPic1.sprite2D = null;
		Resources.UnloadAsset(loadedHelpSprite1);

		HelpPic2.sprite2D = null;
		Resources.UnloadAsset(loadedHelpSprite2);

		HelpPic3.sprite2D = null;
		Resources.UnloadAsset(loadedHelpSprite3);

		base.CloseWindow(casscade);
	}
}
