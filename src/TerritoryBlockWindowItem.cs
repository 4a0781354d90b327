/*
 * One row of the required-materials list. It shows the title, the icon, the amount in stock
 * against the amount needed, and the price of the missing amount. Its buy and find buttons raise
 * events that the materials panel handles.
 */
using UnityEngine;
using System;
using System.Text;

public class TerritoryBlockWindowItem : MonoBehaviour, ITipInfo
{
    [SerializeField, ReadOnlyInInspector]
    private int _sid;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UI2DSprite _ico;
    [SerializeField]
    private UILabel _priceLabel;
    [SerializeField]
    private UILabel _stockLabel;
    [SerializeField]
    private UILabel _buyLabel;
    [SerializeField]
    private UIButton _buyButton;

    public event Action<int, int, int, int> OnBuyButonClick;
    public event Action<int> OnFindButonClick;

    public NeedMaterialsItemData Data { get; protected set; }
    public int Sid
    {
        get
        {
            return _sid;
        }
        set
        {
        }
    }

    public void Initialize(NeedMaterialsItemData data)
    {
        // Missing serialized references are only logged, and initialization carries on. Null data,
        // by contrast, throws.
        if (data == null)
        {
            throw new ArgumentNullException("RecipeWindowItem! data is null");
        }
        if (_titleLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "TitleLabel field is not set! Please set it in Object Inspector!");
        }
        if (_ico == null)
        {
            CustomLogger.DebugLogger.Error(this, "Ico field is not set! Please set it in Object Inspector!");
        }
        if (_priceLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "PriceLabel field is not set! Please set it in Object Inspector!");
        }
        if (_stockLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "StockLabel field is not set! Please set it in Object Inspector!");
        }
        if (_buyLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "BuyLabel field is not set! Please set it in Object Inspector!");
        }
        if (_buyButton == null)
        {
            CustomLogger.DebugLogger.Error(this, "BuyButton field is not set! Please set it in Object Inspector!");
        }
        Data = data;
        _sid = data.Sid;
        SetProperties(data);
    }

    private void SetProperties(NeedMaterialsItemData data)
    {
        // Example: need 5, have 2, unit price 10 gives needMore 3 and a price label of 30.
        var needMore = data.NeedCount - data.InStockCount;
        var price = needMore * data.Price;
        // Once nothing is missing, the stock label turns green and no buy button is offered.
        if (needMore <= 0)
        {
            _buyButton.gameObject.SetActive(false);
            _stockLabel.color = Colors.HexToColor("#3A8E1CFF");
        }
        else
        {
            // A missing entry gets a buy button only when it is not flagged IsZone; the stock
            // label turns red either way.
            if (!data.IsZone)
            {
                _buyButton.gameObject.SetActive(true);
            }
            else
            {
                _buyButton.gameObject.SetActive(false);
            }
            _stockLabel.color = Colors.HexToColor("#ED070AFF");
        }
        _titleLabel.text = data.Title;
        _priceLabel.text = price.ToString();
        _buyLabel.text = data.BuyText;
        _stockLabel.text = new StringBuilder().Append(data.InStockCount).Append('/').Append(data.NeedCount).ToString();
        _ico.sprite2D = data.Ico;
        // Fits the icon into an 80 by 80 area.
        SpriteManager.MakeSpritePerfect(_ico, 80, 80);
    }

    public void BuyButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        // The missing amount is recomputed from the stored data at click time.
        var needMore = Data.NeedCount - Data.InStockCount;
        if (OnBuyButonClick != null)
        {
            // Passes the SID, the missing count, the price SID and the unit price. The handler
            // multiplies the last two to get the cost.
            OnBuyButonClick(Data.Sid, needMore, Data.PriceSid, Data.Price);
        }
        // The tip receives the missing count negated.
        PurchaseTip.InitHint(_buyButton.transform, needMore * -1, false);
    }

    public void FindButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (OnFindButonClick != null)
        {
            OnFindButonClick(Data.Sid);
        }
    }
}
