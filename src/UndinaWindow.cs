/*
 * Sets the localized texts once in Start. Each time the object is enabled it loads the character
 * sprite from Resources, and it releases the sprite on disable, so the asset is held only while
 * the object is enabled.
 */
using UnityEngine;

[IAP]
public class UndinaWindow : MonoBehaviour
{
	public UI2DSprite characterSprite;
	private Sprite loadedSprite;
	public UILabel titleLabel;
	public UILabel star1Description;
	public UILabel star2Description;
	public UILabel star3Description;
	public UILabel star4Description;
	public UILabel descriptionLabel;

	private void Start()
	{
		titleLabel.text = Lang.localeDictionary["flash:1382952379793"];
		star1Description.text = Lang.localeDictionary["flash:1406895121425"];
		star2Description.text = Lang.localeDictionary["flash:1406895143591"];
		star3Description.text = Lang.localeDictionary["flash:1406895282697"];
		star4Description.text = Lang.localeDictionary["flash:1406895320506"];
		descriptionLabel.text = Lang.localeDictionary["flash:1406900643082"];
	}

	private void OnEnable()
	{
		loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/spirit");
		characterSprite.sprite2D = loadedSprite;
		characterSprite.MakePixelPerfect();
		// The size is set to 237 by 392 after the pixel-perfect pass, which would otherwise keep
		// the texture's own size.
		characterSprite.SetDimensions(237, 392);
	}

	private void OnDisable()
	{
		// The reference is cleared before unloading so the sprite widget no longer uses the
		// released asset.
		characterSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
	}
}
