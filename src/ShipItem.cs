/*
 * One stack of items in the ship UI. It shows its sprite and count, takes its sort order from
 * storage data, shows a tooltip on click and raises dragedToShipEvent when a drag starts.
 * CreateUnitFromShop spawns a copy of the unit at the grid cell under the pointer and flags it as
 * coming from shop or stock. It then centers the camera on the copy and sets it as the active unit
 * to place.
 */
using System;
using UnityEngine;

public class ShipItem : MonoBehaviour, ISortable
{
    public UI2DSprite sprite;
    public UILabel countLabel;
    public GlowController glowControl;
    public event EventHandler dragedToShipEvent;

    public int sid;
    public int count;
    void Start()
    { 
        sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
        countLabel.text = count.ToString();

        SortOrder = GameData.GetModel<GameDataModel.StorageDataModel>().GetOrder(sid);
        SpriteManager.MakeSpritePerfect(sprite, 86, 86);//Need proper size for scalling
     }

    public int SortOrder
    {
        get;set;
    }

    void OnClick()
    {
        // The tooltip is anchored to the item's grandparent object.
        ToolTipManager.instance.ShowToolTipBySidAuto(transform.parent.parent.gameObject, gameObject, sid.ToString(), Vector2.zero, Vector2.zero, true);
    }

    public void CreateUnitFromShop()
    {
        Vector2Int pos = RaycastSingle.GetPositionInGrid();
        GameObject unit = DuplicateManager.instance.DuplicateUnit(pos, true, sid, 26, 1, 1);
        Replace replace = unit.GetComponentInChildren<Replace>();
        replace.fromShopOrStock = true;
        replace.isStart = true;

        CameraScale.Instance.cameraControl.CenterToGameObject(unit);
        RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
    }

    void OnDragStart()
    {
        EventHandler handler = dragedToShipEvent;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}
