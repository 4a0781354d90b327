/*
 * Shows one material slot of a collection row: the material's sprite scaled to 94 by 94, its title
 * and the owned count from Stock. The slot is drawn full strength with "xN" when the count is
 * above 0, and dimmed to alpha 140 with no count otherwise. It refreshes on enable and when the
 * parent row calls UpdateItem. Pressing the slot shows a tooltip for the material, opening to the
 * left for grid indexes above 2.
 */
using UnityEngine;

public class CollectionItemElment : MonoBehaviour
{
    public UILabel elementNameLabel;
    public UILabel countLabel;
    public UI2DSprite itemSprite;
    public int arr_ind = 0;
    bool _top = false;

    private int sid;
    private int count;

    public void Initialization(int sid, int arr_ind, bool top)
    {
        this.sid = sid;
        this.arr_ind = arr_ind;
        _top = top;

        itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        SpriteManager.MakeSpritePerfect(itemSprite, 94, 94);

        UpdateItem();
        SetLocales();
    }

    void SetLocales()
    {
        elementNameLabel.text = Lang.GetTitle(sid);
    }

    public void UpdateItem()
    {
        // A material missing from Stock, or with a count of 0, is shown as dimmed.
        if (Stock.instance.CheckMaterial(sid))
        {
            count = Stock.instance.GetMaterialCount(sid);
            SetActive(count > 0 ? true : false);
        }
        else
        {
            SetActive(false);
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // The tooltip stays open for 60 units of ToolTipManager's showTime and is raised by
            // 34.
            bool left = arr_ind > 2;
            int heightOffset = 34;
            ToolTipManager.instance.showTime = 60;
            ToolTipManager.instance.ShowToolTipBySid(gameObject, sid.ToString(), Vector2.zero, Vector2.zero, left, _top, heightOffset);
        }
    }

    void SetActive(bool value)
    {
        if (value)
        {
            countLabel.text = "x" + count;
            itemSprite.color = Color.white;
        }
        else
        {
            countLabel.text = "";
            itemSprite.color = new Color32(255, 255, 255, 140);
        }
    }

    void OnEnable()
    {
        UpdateItem();
    }
}
