/*
 * Fills the today's-bonus panel. Initialization loads two large sprites from Resources, sets the
 * reward icon, the count and the day text, and starts the gift scaling up. UnloadResouces releases
 * those sprites and clears the widgets that show them, so it should follow an Initialization.
 */
using UnityEngine;

public class EverydayBonusTodayItem : MonoBehaviour {

    [SerializeField] UILabel everydayBonusLabel;

    [SerializeField] UILabel dayNumber;
    [SerializeField] UI2DSprite bonusIcon;
    [SerializeField] UI2DSprite glow;
    [SerializeField] UILabel coinsAmount;
    [SerializeField] GameObject gift;
    [SerializeField] UI2DSprite bear;
    [SerializeField] UI2DSprite cloudBacking;

    Sprite loadedBear;
    Sprite loadedCloud;

    public void Initialization(int sid, int count, int dayNumber)
    {
        LoadBigSprites();
        SetView(sid, count, dayNumber);
        Effects();
    }

    void LoadBigSprites()
    {
        loadedCloud = Resources.Load<Sprite> ("BigSprites/EverydayBonusWindow/CloudBacking");
        loadedBear = Resources.Load<Sprite> ("BigSprites/EverydayBonusWindow/Bear");

        bear.sprite2D = loadedBear;
        cloudBacking.sprite2D = loadedCloud;
    }

    void SetView(int sid, int count, int dayNumber)
    {
        bonusIcon.sprite2D = SpriteManager.instance.GetSprite(sid);
        // The count is shown with an "x" prefix, for example "x50".
        coinsAmount.text = "x" + count;
        this.dayNumber.text = Lang.localeDictionary["flash:1509714619308"] + " " + dayNumber;
        everydayBonusLabel.text = Lang.localeDictionary["flash:1509714791755"];
    }

    void Effects()
    {
        // After a 1 s delay the gift grows over 1 s from its scale in the scene to scale 1.
        iTween.ScaleTo (gift, iTween.Hash ("x", 1f, "y", 1f, "time", 1f,  "delay", 1f));
    }

    public void UnloadResouces()
    {
        // Both assets are unloaded before the widgets drop their references, so they must not be
        // shown again without reloading.
        Resources.UnloadAsset(loadedBear);
        Resources.UnloadAsset(loadedCloud);
        bear.sprite2D = null;
        cloudBacking.sprite2D = null;
    }
}
