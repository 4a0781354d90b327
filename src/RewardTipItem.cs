/*
 * Fills one reward slot with a sprite and an x-prefixed count. The count label is hidden when sid
 * is 0, as RewardTipPanel sets for its last slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardTipItem : MonoBehaviour
{
	[SerializeField]
	private int _sid;
	[SerializeField]
	private UILabel _countLabel;

	[SerializeField]
	private UI2DSprite _materialSprite;

	public void SetParametres(Sprite materialSprite, int sid, int count)
	{
		_sid = sid;
		_materialSprite.sprite2D = materialSprite;
		NGUITools.SetActive(_countLabel.gameObject, sid != 0);
		_countLabel.text = "x" + count;
	}
}
