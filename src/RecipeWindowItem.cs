/*
 * One ingredient row in a recipe window. Initialize requires data, logs each unassigned inspector
 * field and then fills the labels and icons from it. The buy and find buttons raise events that
 * carry the ingredient sid, the missing count and the price for a listener to act on.
 * StartOutlineAnimation pulses the icon outline only when stock lacks the needed amount.
 */
using System;
using System.Text;
using CustomLogger;
using UnityEngine;

public class RecipeWindowItem : MonoBehaviour, ITipInfo
{
    /// <summary>
    /// Serialized copy of _sid so it can be seen in the inspector; Initialize keeps both in step.
    /// </summary>
    [SerializeField]
    [ReadOnlyInInspector]
    protected int sid;

    [SerializeField]
    protected UILabel TitleLabel;

    [SerializeField]
    protected UI2DSprite Ico;

    [SerializeField]
    protected UILabel PriceLabel;

    [SerializeField]
    protected UILabel StockLabel;

    [SerializeField]
    protected UI2DSprite IcoOutline;

    [SerializeField]
    protected UISprite Sign;

    [SerializeField]
    protected UIButton BuyButton;

    private int _sid;

    public event Action<int, int, int, int> OnBuyButonClick;

    public event Action<int> OnFindButonClick;

    public RecipeWindowItemData Data { get; protected set; }

    /// <summary>
    /// The setter discards its value, so _sid changes only through Initialize and SetDefaultState.
    /// </summary>
    public int Sid
    {
        get { return _sid; }
        set { }
    }

    public void Initialize(RecipeWindowItemData data)
    {
        // A missing data argument throws, while missing inspector fields are only logged and
        // execution continues.
        if (data == null)
            throw new ArgumentNullException("RecipeWindowItem! data is null");

        if (TitleLabel == null)
            DebugLogger.Error(this, "TitleLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (PriceLabel == null)
            DebugLogger.Error(this, "PriceLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (StockLabel == null)
            DebugLogger.Error(this, "StockLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (Ico == null)
            DebugLogger.Error(this, "Ico field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (IcoOutline == null)
            DebugLogger.Error(this, "IcoOutline field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (BuyButton == null)
            DebugLogger.Error(this, "BuyButton field is not set! Please set it in Object Inspector!",
                LogColor.red);

        Data = data;

        _sid = data.Sid;
        sid = _sid;
        SetProperties(data);
    }

    private void SetProperties(RecipeWindowItemData data)
    {
        // With NeedCount 5, InStockCount 2 and Price 10, need is 3 and the shown price is 30. When
        // need is 0 or less, the buy button hides.
        var need = data.NeedCount - data.InStockCount;
        var commonPrice = need * data.Price;
        if (need <= 0)
            BuyButton.gameObject.SetActive(false);
        else
            BuyButton.gameObject.SetActive(true);

        TitleLabel.text = data.Name;
        PriceLabel.text = commonPrice.ToString();
        StockLabel.text = new StringBuilder().Append(data.InStockCount).Append('/').Append(data.NeedCount).ToString();
        Ico.sprite2D = data.Ico;

        SpriteManager.MakeSpritePerfect(Ico, 74, 74);

        IcoOutline.sprite2D = data.Ico;
        SpriteManager.MakeSpritePerfect(IcoOutline, 74, 74);
    }

    public void BuyButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        var need = Data.NeedCount - Data.InStockCount;
        if (OnBuyButonClick != null)
            OnBuyButonClick(Data.Sid, need, Data.PriceSid, Data.Price);
        PurchaseTip.InitHint(BuyButton.transform, need * Data.Price * -1);
    }

    public void FindButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (OnFindButonClick != null)
            OnFindButonClick(Data.Sid);
    }

    public void SetDefaultState()
    {
        // Only _sid is cleared; sid and Data keep their last values.
        _sid = -1;
    }

    public void DeleteSign()
    {
        if (Sign != null)
            Destroy(Sign.gameObject);
    }

    /// <summary>
    /// Skips the pulse when stock already holds NeedCount of the item.
    /// </summary>
    public void StartOutlineAnimation()
    {
        if (Stock.instance.CheckMaterial(sid, Data.NeedCount))
            return;

        iTween.PunchScale(IcoOutline.gameObject,
            iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.55f, "easetype", iTween.EaseType.easeOutElastic));
    }
}
