/*
 * Fills a shop cell for an item locked by player level and lets the player unlock it with gems.
 * The gem price stays XOR-encrypted in _data and is decrypted both for the label and in Unlock.
 * Unlock passes the sid, the plain price and FireUpdateRequired, which raises UpdateRequired, to
 * UnlockShopItemCommand as a callback.
 */
using CustomLogger;
using System;
using UnityEngine;

public class ShopItemLockedState : ShopItemState
{
    [SerializeField] private UILabel requiredLevel;
    [SerializeField] private UILabel openLabel;
    [SerializeField] private UILabel gemCount;

    private ShopItemLockedData _data;
    private UnlockShopItemCommand _unlockCommand;

    public override void Initialize(ShopWindowItemData data)
    {
        ShopItemLockedData specData = data as ShopItemLockedData;
        if (specData == null)
        {
            throw new ArgumentNullException("ShopItemLockedState! state data is null");
        }
        _unlockCommand = new UnlockShopItemCommand();
        _data = specData;
        name.text = specData.Name;
        ico.sprite2D = data.Ico;
        requiredLevel.text = specData.RequiredLeveltext;
        openLabel.text = specData.OpenText;
        // XOR holds the per-item key the parser used to encrypt PriceInGems, and only that key
        // gives the right number.
        gemCount.text = XOREncryptor.DencryptValue(specData.PriceInGems, specData.XOR).ToString();
    }

    public void Unlock()
    {
        DebugLogger.Log("Item is unlocked, sid= " + _data.Sid);
        _unlockCommand.Execute(_data.Sid, XOREncryptor.DencryptValue(_data.PriceInGems,_data.XOR), FireUpdateRequired );
    }
}
