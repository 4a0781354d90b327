/*
 * Shows a resource sprite by id with its count prefixed by "x", e.g. count 5 shows "x5".
 */
using UnityEngine;

public class ResourcesFromFriendsResourceItem : MonoBehaviour
{
	[SerializeField]
	private UI2DSprite materialSprite;

	[SerializeField]
	private UILabel countText;

	public void Initialization(int sid, int count)
	{
		materialSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		countText.text = "x" + count;
	}
}
