/*
 * Stores the item sid and count for one wheel slot, shows its sprite and count, and hands both
 * back through GetSidAndCount.
 */
using UnityEngine;

public class GambleWheelItem : MonoBehaviour
{
    private int sid;
    private int count;
    public UI2DSprite sprite;
    public UILabel countLabel;

    public void Initialization(int sid, int count)
    {
        this.sid = sid;
        this.count = count;
        sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        countLabel.text = count.ToString();
    }

    public void GetSidAndCount(out int sid, out int count)
    {
        sid = this.sid;
        count = this.count;
    }
}
