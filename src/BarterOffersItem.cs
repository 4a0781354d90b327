/*
 * Fills one offered item row with its title, a count such as x5, a sprite fitted to 120 by 120,
 * and a press tooltip bound to the object three parents up.
 */
using UnityEngine;

public class BarterOffersItem : MonoBehaviour
{
	public UILabel titleLabel;
	public UI2DSprite itemSprite;
	public UILabel countLabel;

	public void Init(int sid, int count) 
	{
		titleLabel.text = Lang.GetTitle(sid);
		countLabel.text = 'x' + count.ToString();
		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		SpriteManager.MakeSpritePerfect(itemSprite, 120, 120);
		itemSprite.GetComponent<ClickTipOnCollider>().Initialization(transform.parent.parent.parent.gameObject, sid, true, true, null);
	}
}
