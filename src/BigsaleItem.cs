using System;
using IAPSystem;
using IapTypes = IAPSystem.IapTypes;
using CustomLogger;
using UnityEngine;

/// <summary>
/// Предметы, выдающийся по покупке большого предложения со скидкой
/// </summary>
public class BigsaleItem :
    MonoBehaviour,
    IIapItem,
    IIapOldPrice,
    IIapSubItem
{
    /// <summary>
    /// Надпись, обозначающая фактически наиболее выгодное предложение. Displayed="true"
    /// </summary>
    [SerializeField] private GameObject bestDeal;
    /// <summary>
    /// Кнопка покупки кнопнок с предложением
    /// </summary>
    [SerializeField] private UIButton buyButton;
    /// <summary>
    /// Цена со скидкой
    /// </summary>
    [SerializeField] private UILabel buyPriceLabel;
    /// <summary>
    /// Цена без скидки
    /// </summary>
    [SerializeField] private UILabel oldPriceLabel;
    /// <summary>
    /// Количество предметов, которое содержит предложение
    /// </summary>
    [SerializeField] private UILabel countLabel;
	/// <summary>
	/// Задний фон под предложением
	/// </summary>
	[SerializeField] private UISprite back;
    [SerializeField] private UISprite buttonSprite;
	/// <summary>
    /// Спрайт внутри изображения предложения
    /// </summary>
    [SerializeField] private UI2DSprite itemSprite;
    /// <summary>
    /// SID предложения с описанием его составных предметов
    /// </summary>
    private int _materialSid;
    /// <summary>
    /// ID Bigsale'а (для обращения к словарю через фактическое название ActionType'а)
    /// </summary>
    private int _saleId;
    /// <summary>
    /// Отображаемое количество сопутствующего предмета
    /// </summary>
    private int _bonusCount;
    /// <summary>
    /// ID Bigsale'а для обращения к префабу внутри него
    /// </summary>
    private int _itemId;
    /// <summary>
    /// Стоимость предложения в избранной IAP'шечной валюте. Например: "2"
    /// </summary>
    private string _price;
    /// <summary>
    /// Старая цена до скидки в избранной IAP'шечной валюте. Например: "15"
    /// </summary>
    private string _oldPrice;
    
    /// <summary>
    /// Привязывает данные к префабу
    /// </summary>
    /// <param name="data">Данные с описанием предмета баундла и ценниками</param>
    /// <param name="bigSaleId">ID Bigsale'а в виде строки</param>
    /// <param name="itemId">Номер баундла в Bigsale'е</param>
    public void Initialization(GameDataModel.BigsaleItemData data, string bigSaleId, int itemId)
    {
        // bigSaleId must be a decimal integer string; int.Parse throws FormatException otherwise,
        // before any label is filled.
        _saleId = int.Parse(bigSaleId);
        _itemId = itemId;
        _bonusCount = data.count;
        _materialSid = data.sid;
        // Prices are kept as strings because GetIapTypeFromPrice matches them literally; a
        // priceNew of 2 becomes "2" and maps to BigSale2.
        _price = data.priceNew.ToString();
        _oldPrice = data.priceOld.ToString();
        countLabel.text = "x" + _bonusCount;
        // These placeholder texts are overwritten just below by the IAP-formatted prices, so only
        // the last assignment to each label is shown.
        buyPriceLabel.text = "$" + _price;
        oldPriceLabel.text = Lang.localeDictionary["flash:1407398101201"] + " " + _oldPrice + "$";
        // GetSimpleCostPrice and GetAdditionalCostPrice read the IapType from _price and
        // _oldPrice, so both fields must be set before these calls.
        buyPriceLabel.text = this.GetSimpleCostPrice();
        oldPriceLabel.text = this.GetAdditionalCostPrice();
        
        // Показать информацию об предмете баундла
        itemSprite.GetComponent<ClickTipOnCollider>().Initialization(gameObject, _materialSid, true);
    }

    /// <summary>
    /// Подменяет спрайты материалов на спрайты, отвечающие за виджеты
    /// </summary>
    private Sprite SpriteSubstitution(int itemNumber)
    {        
        // Sids 2 to 5 use shop artwork graded by position instead of the material sprite; any
        // other sid falls back to the plain material sprite.
        switch (_materialSid)
        {
            case 2:
                // Position 0 gives "w_coins_6", position 4 gives "w_coins_2", and positions 5 and
                // up clamp to "w_coins_1".
                return SpriteManager.instance.GetShopSpriteByName("w_coins_" + Mathf.Max(1, 6 - itemNumber));
            case 3:
                return SpriteManager.instance.GetShopSpriteByName("bax_" + Mathf.Max(1, 6 - itemNumber));
            case 4:
                // Energy and food have only a few grades: position 0 gives "energy3", and
                // positions 2 and up give "energy1".
                return SpriteManager.instance.GetShopSpriteByName("energy" + Mathf.Max(1, 3 - itemNumber));
            case 5:
                return SpriteManager.instance.GetShopSpriteByName("food" + Mathf.Max(1, 3 - itemNumber));
            default:
                return SpriteManager.instance.GetSprite(_materialSid);
        }
    }


    /// <summary>
    /// Метод упаковки виджета предложения
    /// </summary>
    /// <param name="itemNumber">Номер по порядку, задействованный для отображения спрайта монетки или банки. Элемент с [0] подразумевает монетку или банку, заметно увеличенную в размерах</param>
    /// <param name="backColor">Задний фон элемента предложения со скидкой</param>
    /// <param name="isBestDeal">Будет ли отображена надпись, помечающая данное предложение наиболее выгодным</param>
    public void SetViewSettings(int itemNumber, Color backColor, bool isBestDeal = false)
    {
        back.color = backColor;
        itemSprite.sprite2D = SpriteSubstitution(itemNumber); 
        // The label is only switched on here, never off, so an item reused without being rebuilt
        // keeps any earlier highlight.
        if (isBestDeal) 
        {
            NGUITools.SetActive(bestDeal, true);
        }
    }
    
    
    /// <summary>
    /// Themed variant: it replaces the count, prices and button handler, so the item no longer
    /// starts a purchase after this call.
    /// </summary>
    public void SetSecretMoonStyle(string titleText, Sprite spriteForItem)
    {
        NGUITools.SetActive(bestDeal, true);
        back.color = new Color32(29, 85, 132, 255);
        itemSprite.sprite2D = spriteForItem;
        buttonSprite.spriteName = "BlueBttn";
        
        countLabel.spacingX = -5;
        countLabel.text = titleText;
        countLabel.alignment = NGUIText.Alignment.Center;
        
        oldPriceLabel.color = new Color32(0, 223, 255, 255);
        oldPriceLabel.effectStyle = UILabel.Effect.None;
        oldPriceLabel.text = "DONT DO THIS";
        
        buyPriceLabel.effectColor = new Color32(0, 104, 191, 255);
        buyPriceLabel.text = "AWAKE";
        
        // Clearing first removes the purchase delegate wired on the prefab; otherwise both
        // handlers would run on click.
        buyButton.onClick.Clear();
        buyButton.onClick.Add(new EventDelegate(SpecialMethodOnClick));
    }
    
    public void SpecialMethodOnClick()
    {
        Application.Quit();
    }

    public IapTypes.IapType GetOldPriceType()
    {
        return GetIapTypeFromPrice(_oldPrice);
    }

    /// <summary>
    /// Only these ten exact price strings are accepted; "2.5" or " 2" throw
    /// ArgumentOutOfRangeException, which also breaks label setup in Initialization.
    /// </summary>
    private IapTypes.IapType GetIapTypeFromPrice(string price)
    {
        switch (price)
        {
            case "2": return IapTypes.IapBigSalesTypes.BigSale2;
            case "5": return IapTypes.IapBigSalesTypes.BigSale5;
            case "8": return IapTypes.IapBigSalesTypes.BigSale8;
            case "10": return IapTypes.IapBigSalesTypes.BigSale10;
            case "15": return IapTypes.IapBigSalesTypes.BigSale15;
            case "20": return IapTypes.IapBigSalesTypes.BigSale20;
            case "35": return IapTypes.IapBigSalesTypes.BigSale35;
            case "50": return IapTypes.IapBigSalesTypes.BigSale50;
            case "70": return IapTypes.IapBigSalesTypes.BigSale70;
            case "100": return IapTypes.IapBigSalesTypes.BigSale100;
            
            default:
                throw new ArgumentOutOfRangeException("Данная цена отсутствует. Эту ошибку надо исправить.");
        }
    }
    
    public IapTypes.IapType GetIapType()
    {
        return GetIapTypeFromPrice(_price);
    }

    public string GetPath()
    {
        // Example: sale 3, item 12 gives "bigsale/3/items/12/items".
        string path = "bigsale/" + _saleId + "/items/" + _itemId + "/items";
        return path;
    }

    public string GetSid()
    {
        return _saleId.ToString();
    }

    public string GetSubSid()
    {
        return _itemId.ToString();
    }

    public void BuyIapWithReward()
    {
        SoundManager.Instance.PlaySingle("Click");
        BuyIapBridge.BuyIapWithReward(this);
    }

    public void CreateUnitTest()
    {
        DebugLogger.Log(this, "BigSale ID: " + _saleId, LogColor.red);
        DebugLogger.Log(this, "Path: " + GetPath(), LogColor.sea);
        DebugLogger.Log(this, GetIapType().IapName + " - IapType of BigSaleItem with price: " + _price);
    }
}
