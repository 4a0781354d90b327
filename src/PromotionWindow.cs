/*
 * A promotional popup window that loads a fixed sprite from Resources once, fills its image and
 * two localized labels each time it opens, replays a scale tween and opens an external store page
 * when its play action is invoked.
 */
using System.Collections;
using UnityEngine;

public class PromotionWindow : Window
{
    public UI2DSprite cloudFarmSprite;
    Sprite sprite;
    public UILabel promoText;
    public UILabel mainLabel;

    void Awake()
    {
        // Loaded once in Awake and reused by every later call to Initialization.
        sprite = Resources.Load<Sprite>("BigSprites/CrossPromotion/TotemLumEn");
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        Initialization();
        gameObject.transform.localScale = Vector3.one;
        // Resetting before PlayForward makes the scale-in animation start from its first frame on
        // every open, not only the first.
        GetComponent<TweenScale>().ResetToBeginning();
        GetComponent<TweenScale>().PlayForward();
    }

    protected override void Initialization()
    {
        cloudFarmSprite.sprite2D = sprite;
        promoText.text = Lang.localeDictionary["flash:1478514171489"];
        mainLabel.text = Lang.localeDictionary["flash:1478515582601"];
    }

    public void PlayCloudFarmGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.drasarex.FantasyGarden");
    }
}
