/*
 * Shows a timed premium offer. OpenWindow passes promoId and type to Initialize, which loads the
 * sale data and works out the seconds left from the offer's start plus its duration. It also fills
 * the labels and the store price and builds the character sprite and extra-item row. The Check
 * coroutine counts down once a second and closes the window at zero, and each server time sync
 * recomputes the remaining time while the window is enabled. Closing releases the loaded sprite
 * and the generated items.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[IAP]
public class PremiumSaleWindow : Window
{

	#region Components

	public GameObject mainWindowObject;

	public UILabel leftTimeLabel;

	public UILabel titleDecorLabel;

	public UILabel descriptionDecorLabel;

	public UILabel timeLabel;

	public UILabel buyButtonLabel;

	public PremiumAdditionalItem premiumItem;

    public UI2DSprite persSrite;

    private Sprite loadedSprite;

    #endregion

    public GameObject timerObject;

    private Dictionary<int, int> items;

    private PromoWindowIAP _iap;

    [SerializeField] private List<UILabel> additionalDescriptions;

    [SerializeField] private UILabel mainRewardCountLlabel;

    [SerializeField] private UILabel mainRewardColdawnLlabel;

    [SerializeField] private UI2DSprite mainMaterialSprite;

	private string _price;

	private string saleId;
	
	private int leftTime;

	private GameDataModel.PremiumActionData saleData;

    private string actType;

    public UISprite buttonSprite;

    #region Initialization

    public void Initialize(string saleId, string type)
    {
        _iap = new PromoWindowIAP();
        actType = type;

        this.saleId = saleId;

	    saleData = SalesManager.Instance.GetPromo(saleId) as GameDataModel.PremiumActionData;
        // Stops a countdown left from an earlier Initialize, so reopening never runs two.
        StopCoroutine("Check");

        var timeSp = saleData.duration;
        // Offer start plus the converted duration minus now: a start of 10000, a converted
        // duration of 7200 and a now of 15000 leave 2200 seconds.
        leftTime = (SalesManager.Instance._offers[saleId + "_" + actType].startTime + TimeExtensions.TimeExtensions.HoursToSeconds((int) timeSp) - UnixTime.instance.GetNowTime());
	    leftTimeLabel.text = TimeConverter.timeToDays(leftTime);

	  
        timeLabel.text = Lang.localeDictionary["flash:1480445283203"];

        // The Android price only keys the IAP product. The button shows the store's localized
        // price for that product.
        _price = saleData.socialPlatformPrice["Android"].ToString();

        _iap.UpdateData(_price, saleId);
        buyButtonLabel.text = IAPNative.Instance.GetProductLocalizedPriceString(_iap.GetIapType().IapName);

        // key ends as the last key enumerated, and that item's title and description fill the
        // decor labels.
        items = new Dictionary<int, int>();
        int key = 0;
        foreach (KeyValuePair<int, int> element in saleData.items)
        {
            var sid = element.Key;
            var value = element.Value;
            items.Add(sid, value);
            key = sid;
        }
        
        titleDecorLabel.text = Lang.GetTitle(key);
        descriptionDecorLabel.text = Lang.GetDescription(key);

	    StartCoroutine("Check");

	    SetCharacterSprite();

	    GenerateAdditionalItems();

	    CheckTimer();
    }

	#endregion

    private void CheckTimer()
    {
        // Only sale id "1" hides the timer.
        if (saleId == "1")
        {
            NGUITools.SetActive(timerObject, false);
        }
        else
        {
            NGUITools.SetActive(timerObject, true);
        }
    }

	#region UpdatePriceData

	private void SetCharacterSprite()
    {
        var picture = saleData.picture;
        loadedSprite = Resources.Load<Sprite>("BigSprites/Actions/" + picture);
        persSrite.sprite2D = loadedSprite;
        ResizeSprite();
    }

    /// <summary>
    /// Starts at native size. If taller than 400, the height becomes 400 and the width follows the
    /// aspect, so 300x500 becomes 240x400. If the sprite is then wider than 410, the width is fixed
    /// at 410 instead.
    /// </summary>
    private void ResizeSprite()
    {
        (persSrite).keepAspectRatio = UIWidget.AspectRatioSource.Free;
        persSrite.MakePixelPerfect();
        if (persSrite.height > 400)
        {
            (persSrite).keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            persSrite.SetDimensions(10, 400);
        }
        if (persSrite.width > 410)
        {
            (persSrite).keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            persSrite.SetDimensions(410, 10);
        }
    }

    private void GenerateAdditionalItems()
    {
        foreach (var item in saleData.extra)
        {
            // Each clone is registered in objectsToClear, so ClearObjects removes it on close.
            var panel = NGUITools.AddChild(grid, premiumItem.gameObject);
            objectsToClear.Add(panel);
            var i = panel.GetComponent<PremiumAdditionalItem>();
            i.count.text = item.Value.ToString();
            i.title.text = Lang.GetTitle(item.Key);
            i.sprite.sprite2D = SpriteManager.instance.GetSprite(item.Key);
            SpriteManager.MakeSpritePerfect(i.sprite, 70, 70);
        }
        UIGrid grd = grid.GetComponent<UIGrid>();
        grd.Reposition();
        // Set only after this first reposition, so the initial layout snaps and only later
        // repositions animate.
        grd.animateSmoothly = true;
    }
    /// <summary>
    /// When leftTime is already zero or less, the window closes at once.
    /// </summary>
    IEnumerator Check()
	{
		while (leftTime > 0)
		{
			leftTime--;
			leftTimeLabel.text = TimeConverter.timeToDays(leftTime);
			yield return new WaitForSeconds(1f);
		}
		CloseWindow(false);
	}

	#endregion

	public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        Initialize(contentParams["promoId"] as string, contentParams["type"] as string);
        iTween.ScaleFrom(mainWindowObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        persSrite.sprite2D = null;
        Resources.UnloadAsset(loadedSprite);
        ClearObjects();
        base.CloseWindow(CascadeClose);
        // Restores full scale, since the next open's ScaleFrom animates toward the current scale.
        if (transform.localScale.x < 1f)
        {
            transform.localScale = Vector3.one;
        }
    }

    public void BuyAction()
	{
        _iap.BuyIapWithReward();
    }

    /// <summary>
    /// Recomputes leftTime with the Initialize formula; the running Check continues from the new
    /// value.
    /// </summary>
    private void RefreshTime()
    {
	    var promoData = SalesManager.Instance.GetPromo(saleId);
        var timeSp = promoData.duration;
        leftTime = (SalesManager.Instance._offers[saleId + "_" + actType].startTime + TimeExtensions.TimeExtensions.HoursToSeconds((int) timeSp) - UnixTime.instance.GetNowTime());
    }

	#region Events

	/// <summary>
	/// Listens for time syncs only while enabled, and OnDisable removes the handler.
	/// </summary>
	private void OnEnable()
    {
        UnixTime.OnServerTimeSync += RefreshTime;
    }

    private void OnDisable()
    {
        UnixTime.OnServerTimeSync -= RefreshTime;
    }

    #endregion

}
