/*
 * Shows a storage item's sprite, title and description for the sid passed in the open parameters.
 */
using UnityEngine;
using System.Collections;

public class TipsWindow : Window 
{
	public UI2DSprite sprite;
	public UILabel title;
	public UILabel description;
	public void Initialization(int sid)
	{
		sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		var data = GameData.GetModel<GameDataModel.StorageDataModel>().GetData(sid);
		title.text = data.Title;
		description.text = data.Description;
	}
	
	public override void OpenWindow (int id,Hashtable contentParams)
	{
		base.OpenWindow(id,null);
		// contentParams must hold a boxed int under "sid", otherwise the unboxing cast throws.
		Initialization((int)contentParams["sid"]);
	}
	
	public override void CloseWindow (bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
	}
}
