/*
 * Fills a shop cell for an item that is not available in the current world. It keeps only the sid,
 * name and button caption, and Find passes the sid to a FindShopItemCommand that Initialize
 * creates.
 */
using System;
using UnityEngine;

public class ShopItemFindState : ShopItemState
{
    [SerializeField] private UILabel findLabel;
    private int _sid;
    private FindShopItemCommand _findCommand;

    public override void Initialize(ShopWindowItemData data)
    {
        ShopItemFindData specData = data as ShopItemFindData;
        if (specData == null)
        {
            throw new ArgumentNullException("ShopItemFindState! state data is null");
        }
        _sid = specData.Sid;
        _findCommand = new FindShopItemCommand();
        name.text = specData.Name;
        findLabel.text = specData.FindBtnText;
    }

    public void Find()
    {
        _findCommand.Execute(_sid);
    }
}
