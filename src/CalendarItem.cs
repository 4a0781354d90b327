/*
 * Draws one day cell of a calendar. Assigning State redraws which child widgets show: a question
 * mark for future days, a buy control for past days, a get-today control for the current day, and
 * a check mark with a dimmed reward for bought days. Start wires both buttons and fills the texts.
 * Get-today raises OnGetToday with the item id. Buy either opens a purchase window or raises
 * OnBuy, shows a price tip and marks the day bought. The reward sid and count must be set before
 * the state that shows them.
 */
using System;
using UnityEngine;

public class CalendarItem : MonoBehaviour 
{

	public enum CallendarDayState
	{
		None,
		Bought,
		Past,
		Current,
		Future,
	}

	[SerializeField]
	int _itemId;

	[SerializeField]
	GameObject _buyControl;
	[SerializeField]
	GameObject _getTodayControl;
	[SerializeField]
	UILabel _itemText;

	[SerializeField]
	UIButton _buttonGetToday;
	[SerializeField]
	UIButton _buttonBuy;
	[SerializeField]
	UILabel _priceText;
	[SerializeField]
	UILabel _rewardCount;
	[SerializeField]
	UISprite _questionMark;
	[SerializeField]
	UISprite _checkMark;
	[SerializeField]
	UISprite _background;

	[SerializeField]
	UI2DSprite _rewardSprite;

    /// <summary>
    /// Only a value above 0 updates the reward sprite and count text; otherwise they keep whatever
    /// they showed before.
    /// </summary>
    int dayRewardSid;
    int dayRewardCount;

	CallendarDayState _state;

    public event Action<int> OnBuy;
    public event Action<int> OnGetToday;

	/// <summary>
	/// One price feeds both the label and the purchase tip, where it is negated: 1 shows as -1.
	/// </summary>
	private const int CalendarItemHardPrice = 1;


	public int ItemId
	{
		get { return _itemId; }
		set { _itemId = value; }
	}

    public int DayRewardSid
    {
        get { return dayRewardSid; }
        set { dayRewardSid = value; }
    }

    public int DayRewardCount
    {
        get { return dayRewardCount; }
        set { dayRewardCount = value; }
    }

    /// <summary>
    /// The setter redraws even when the value has not changed.
    /// </summary>
    public CallendarDayState State
	{
		get { return _state; }
		set 
		{
			_state = value;
			UpdateView();			
		}
	}

	public void Start()
	{
		SpriteManager.MakeSpritePerfect(_rewardSprite, 65, 65);
		_buttonBuy.onClick.Add(new EventDelegate(OnBuyButtonClick));
		_buttonGetToday.onClick.Add(new EventDelegate(OnGetTodayButtonClick));

		SetLocales ();
	}

	private void SetLocales()
	{
		_priceText.text = CalendarItemHardPrice.ToString();
		_getTodayControl.GetComponent<UILabel> ().text = Lang.localeDictionary ["flash:1382952379737"];
		_buyControl.GetComponent<UILabel> ().text = Lang.localeDictionary ["flash:1382952379890"];

	}

	/// <summary>
	/// Only the controls and the day text are touched here; the other widgets keep their last
	/// state.
	/// </summary>
	public void SetDefaultState()
	{
		NGUITools.SetActive (gameObject, true);

		NGUITools.SetActive (_buyControl.gameObject, false);
		NGUITools.SetActive (_getTodayControl.gameObject, false);
		NGUITools.SetActive (_itemText.gameObject, true);
	}


	/// <summary>
	/// These Set methods change widgets directly without updating _state, so the next State
	/// assignment overrides them.
	/// </summary>
	public void SetAvailable(bool isTodayItem)
	{
		NGUITools.SetActive(_itemText.gameObject, !isTodayItem);
		_buyControl.SetActive(!isTodayItem);
		_getTodayControl.SetActive(isTodayItem);

		_itemText.text = "День " + _itemId;
	}

	public void SetUnavailable()
	{
		_buyControl.SetActive(false);
		_getTodayControl.SetActive(false);
		_itemText.text = "День " + _itemId;
	}



	public void OnBuyButtonClick()
	{
		// With fewer than 1 of material 3 in stock, a purchase window for material 3 opens
		// instead; OnBuy is not raised and the state does not change.
		if(Stock.instance.GetMaterialCount(3) < 1)
		{
			WindowManager.instance.helper.OpenPurchaseWindow(3);
		}
		else
		{
			ConfirmedBuy();
		}
	}

    /// <summary>
    /// This is public and skips the stock check, so callers going through it directly must check
    /// stock themselves. OnBuy is raised before the state becomes Bought.
    /// </summary>
    public void ConfirmedBuy()
    {
        if (OnBuy!= null) OnBuy(_itemId);
        PurchaseTip.InitHint(_buttonBuy.transform, CalendarItemHardPrice * -1);
		State = CallendarDayState.Bought;
    }

    public void OnGetTodayButtonClick()
    {
        // The event is skipped when it has no handler, but the cell is marked Bought either way.
        if (OnGetToday != null) OnGetToday(_itemId);
		State = CallendarDayState.Bought;
    }
	
	private void UpdateView()
	{
		switch (_state) 
		{
			case CallendarDayState.Bought:
				UpdateToBought();
				break;
			case CallendarDayState.Past:
				UpdateToPast();
				break;
			case CallendarDayState.Current:
				UpdateToCurrent();
				break;
			case CallendarDayState.Future:
				UpdateToFuture();
				break;
			case CallendarDayState.None:
				UpdateToNone();
				break;
			// Only values outside the declared enum can reach this branch, and it leaves the view
			// unchanged.
			default:
				break;
		}
	}
	
	private void UpdateToNone()
	{
		NGUITools.SetActive(_itemText.gameObject, false);
		NGUITools.SetActive(_background.gameObject, false);
		_buyControl.SetActive(false);
		_getTodayControl.SetActive(false);
		NGUITools.SetActive(_checkMark.gameObject, false);
		NGUITools.SetActive(_rewardCount.gameObject, false);
		NGUITools.SetActive(_rewardSprite.gameObject, false);
		NGUITools.SetActive(_questionMark.gameObject, false);
	}
	
	private void UpdateToFuture()
	{
		NGUITools.SetActive(_background.gameObject, true);
		NGUITools.SetActive(_itemText.gameObject, true);
		_buyControl.SetActive(false);
		_getTodayControl.SetActive(false);
		NGUITools.SetActive(_checkMark.gameObject, false);
		NGUITools.SetActive(_rewardCount.gameObject, false);
		NGUITools.SetActive(_rewardSprite.gameObject, false);
		NGUITools.SetActive(_questionMark.gameObject, true);
		_itemText.text = "День " + _itemId;
	}
	
	/// <summary>
	/// The current day hides the day text and shows the get-today control together with the reward.
	/// </summary>
	private void UpdateToCurrent()
	{
		NGUITools.SetActive(_background.gameObject, true);
		NGUITools.SetActive(_itemText.gameObject, false);
		_buyControl.SetActive(false);
		_getTodayControl.SetActive(true);

        if (DayRewardSid > 0)
        {
            _rewardSprite.sprite2D = SpriteManager.instance.GetSprite(DayRewardSid);
		    _rewardCount.text = DayRewardCount.ToString();
		    _rewardCount.color = Colors.HexToColor("562F13FF");
		    _rewardSprite.color = Colors.HexToColor("FFFFFFFF");
        }
		NGUITools.SetActive(_checkMark.gameObject, false);
		NGUITools.SetActive(_rewardCount.gameObject, true);
		NGUITools.SetActive(_rewardSprite.gameObject, true);
		NGUITools.SetActive(_questionMark.gameObject, false);
	}
	
	private void UpdateToPast()
	{
		NGUITools.SetActive(_background.gameObject, true);
		NGUITools.SetActive(_itemText.gameObject, true);
		_buyControl.SetActive(true);
		_getTodayControl.SetActive(false);
		NGUITools.SetActive(_checkMark.gameObject, false);
		NGUITools.SetActive(_rewardCount.gameObject, false);
		NGUITools.SetActive(_rewardSprite.gameObject, false);
		NGUITools.SetActive(_questionMark.gameObject, false);
		_itemText.text = "День " + _itemId;
	}
	
	/// <summary>
	/// A bought day shows the check mark and the reward, using the same hex colours as the current
	/// day except for the last two digits.
	/// </summary>
	private void UpdateToBought()
	{
		NGUITools.SetActive(_background.gameObject, true);
		NGUITools.SetActive(_itemText.gameObject, false);
		_buyControl.SetActive(false);
		_getTodayControl.SetActive(false);

        if (DayRewardSid > 0)
        {
            _rewardSprite.sprite2D = SpriteManager.instance.GetSprite(DayRewardSid);
            _rewardSprite.color = Colors.HexToColor("FFFFFF8B");
            _rewardCount.color = Colors.HexToColor("562F138B");
		    _rewardCount.text = DayRewardCount.ToString();
        }
		NGUITools.SetActive(_checkMark.gameObject, true);
		NGUITools.SetActive(_rewardCount.gameObject, true);
		NGUITools.SetActive(_rewardSprite.gameObject, true);
		NGUITools.SetActive(_questionMark.gameObject, false);
		_itemText.text = "День " + _itemId;
	}





}
