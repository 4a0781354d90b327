/*
 * Fills a shop cell for a purchasable item and runs its purchase. Initialize keeps the
 * ShopItemBuyData in _data and creates the BuyShopItemCommand, so it must run before Buy. The
 * price stays XOR-encrypted in _data. It is decrypted once for the label and again in Buy, which
 * hands the sid, plain price, currency and this transform to the command.
 */
using CustomLogger;
using System;
using UnityEngine;

public class ShopItemBuyState : ShopItemState
{
    [SerializeField] private UILabel price;
    [SerializeField] private UILabel buyLabel;
    [SerializeField] private UILabel countLabel;
    [SerializeField] protected GameObject GemIco;
    [SerializeField] protected GameObject CoinIco;
    [SerializeField] protected UI2DSprite MaterialIco;
    protected ShopItemBuyData _data;

    private BuyShopItemCommand _buyCommand;

    public override void Initialize(ShopWindowItemData data)
    {
        ShopItemBuyData specData = data as ShopItemBuyData;
        if (specData == null)
        {
            throw new ArgumentNullException("ShopItemBuyState! state data is null");
        }
        _buyCommand = new BuyShopItemCommand();
        _data = specData;
        name.text = specData.Name;
        ico.sprite2D = specData.Ico;
        // The parser encrypts each price with its own key, so it decrypts only with the XORKey
        // stored beside it.
        price.text = XOREncryptor.DencryptValue(specData.Price, specData.XORKey).ToString();
        buyLabel.text = specData.BuyBtnText;
        ActivateCurrencyIco();
        SetPossibleItemCount();
    }

    private void ActivateCurrencyIco()
    {
        // Calls the int overload, which uses the currency value as a sprite id and shows that
        // sprite in MaterialIco.
        ChangeCurrencyIcoStatus(_data.Currency);
    }

    private void SetPossibleItemCount()
    {
        // The parser sets CurrentCount to -1 for item types it does not count, so those cells hide
        // the count label instead of showing "-1/n".
        if (_data.CurrentCount == -1)
        {
            NGUITools.SetActive(countLabel.gameObject, false);
            return;
        }

        countLabel.text = _data.CurrentCount + "/" + _data.TotalCount;

    }

    private void ChangeCurrencyIcoStatus(bool isCoinActive, bool isGemActive)
    {
        NGUITools.SetActive(CoinIco, isCoinActive);
        NGUITools.SetActive(GemIco, isGemActive);
    }


    public void Buy()
    {
        DebugLogger.Log("Item bought, sid= " + _data.Sid);
        _buyCommand.Execute(_data.Sid, XOREncryptor.DencryptValue(_data.Price,_data.XORKey), _data.Currency, transform);
    }

    private void ChangeCurrencyIcoStatus(int sid)
    {
        SpriteManager spriteManager = SpriteManager.instance;
        MaterialIco.sprite2D = spriteManager.GetSprite(sid);
    }


}
