/*
 * Shows one sale entry. Initialization fills the labels and sprites from plain values, stores the
 * buy callback and sid, and uses canBuy to show either the three buy groups or the sold group.
 * Start wires the button to Buy, which passes this item back to the callback, and sets two
 * localized texts. ResetToBlank hides all four groups and clears the title and the item image.
 */
using UnityEngine;

public class UISaleItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _oldPriceLabel;
    [SerializeField]
    private UILabel _buyDescription;
    [SerializeField]
    private UILabel _buyPrice;
    [SerializeField]
    private UILabel _buyCount;
    [SerializeField]
    private UILabel _soldLabel;
    [SerializeField]
    private UIButton _buyButton;
    [SerializeField]
    private UI2DSprite _itemSprite;
    [SerializeField]
    private UI2DSprite _priceSprite;
    [SerializeField]
    private UI2DSprite _OldPriceSprite;

    public int sid;

    private System.Action<UISaleItem> onBuyButtonPress;

    void Start()
    {
        // The button works only after Start has run, and Buy does nothing until Initialization has
        // supplied a callback.
        _buyButton.onClick.Add(new EventDelegate(Buy));
        SetLocales();
    }

    void SetLocales()
    {
        _buyDescription.text = Lang.localeDictionary["flash:1528200141516"];
        _soldLabel.text = Lang.localeDictionary["flash:1528199813635"];
    }

    public void Initialization(System.Action<UISaleItem> buyCallBack, int sid, string title, int oldPrice, int priceSid, int buyPrice, int buyCount, Sprite itemSprite, Sprite priceSprite, Sprite oldPriceSprite, bool canBuy)
    {
        this.onBuyButtonPress = buyCallBack;
        this.sid = sid;
        _title.text = title;
        _oldPriceLabel.text = oldPrice.ToString();
        _buyPrice.text = buyPrice.ToString();
        _buyCount.text = ("x" + buyCount);
        _itemSprite.sprite2D = itemSprite;
        _priceSprite.sprite2D = priceSprite;
        _OldPriceSprite.sprite2D = oldPriceSprite;

        // Each label's parent object is toggled, so the whole group shows or hides together. When
        // canBuy is false, only the sold group stays visible.
        NGUITools.SetActive(_oldPriceLabel.transform.parent.gameObject, canBuy);
        NGUITools.SetActive(_buyDescription.transform.parent.gameObject, canBuy);
        NGUITools.SetActive(_buyCount.transform.parent.gameObject, canBuy);
        NGUITools.SetActive(_soldLabel.transform.parent.gameObject, !canBuy);
    }

    public void ResetToBlank()
    {
        NGUITools.SetActive(_oldPriceLabel.transform.parent.gameObject, false);
        NGUITools.SetActive(_buyDescription.transform.parent.gameObject, false);
        NGUITools.SetActive(_buyCount.transform.parent.gameObject, false);
        NGUITools.SetActive(_soldLabel.transform.parent.gameObject, false);

        _itemSprite.sprite2D = null;
        // Prices, counts and price sprites are not cleared, so they keep their old values while
        // hidden until the next Initialization.
        _title.text = string.Empty;
    }

    private void Buy()
    {
        if (onBuyButtonPress != null)
        {
            onBuyButtonPress(this);
        }
    }
}
