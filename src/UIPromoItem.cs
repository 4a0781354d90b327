/*
 * One reward tile in a promo display. Initialize shows the item's title, sprite and count, turns
 * the ribbon and plus marks on for bonus items, and starts the punch animation. A bonus tile is
 * moved right and scaled up by 10% a tenth of a second later, through Invoke. ItemEffect punches
 * the image once after a second, then again at random intervals of 2 to 6 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPromoItem : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel countLable;
	[SerializeField]
	private UI2DSprite image;
	[SerializeField]
	private GameObject ribbon;
	[SerializeField]
	private GameObject plus;
	
	private bool _isBonus = false;

	void CorrectPosition()
	{
		transform.localPosition += Vector3.right * 51.4f;
		transform.localScale *= 1.1f;
	}

	public void Initialize(int sid, int count, bool isBonus)
	{
	    _isBonus = isBonus;
		titleLabel.text = Lang.GetTitle(sid);
		image.sprite2D = SpriteManager.instance.GetSprite(sid);
		image.GetComponent<ClickTipOnCollider>().Initialization(
			transform.parent.parent.gameObject, sid, true, true);
		SpriteManager.MakeSpritePerfect(image, 160, 140);
        countLable.text = "x" + count;
		NGUITools.SetActive(ribbon, isBonus);
		NGUITools.SetActive(plus, isBonus);

		if (isBonus) 
		{
			Invoke ("CorrectPosition", 0.1f);	
		}
		StartCoroutine(ItemEffect());
	}
	
	IEnumerator ItemEffect()
	{
		yield return new WaitForSeconds(1f);
		iTween.PunchScale(image.gameObject, iTween.Hash("y", 0.4f, "time", 1.5f, "easetype", iTween.EaseType.easeOutElastic));
		// enabled is checked only after each wait. A disabled component's coroutine keeps running
		// until that check; deactivating the object stops it at once.
		while (this.enabled)
		{
			float delay = Random.Range(2f, 6f);
			yield return new WaitForSeconds(delay);
			iTween.PunchScale(image.gameObject, iTween.Hash("y", 0.4f, "time", 1.5f, "easetype", iTween.EaseType.easeOutElastic));
		}
	}
	
	/// <summary>
	/// Spawns particles on the image on the "OverUILayer" layer every 3 to 6 seconds while the
	/// component is enabled.
	/// </summary>
	IEnumerator EffectStarCor(Vector2 offset, ParticleType type)
    {
        while (this.enabled)
        {
            ParticleManager.instance.GenerateParticleForSprite(type, image, offset, "OverUILayer");
			yield return new WaitForSeconds(Random.Range(3f, 6f));
		}
		yield return null;
	}
}
