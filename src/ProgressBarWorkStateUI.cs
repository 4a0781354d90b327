/*
 * Shows the crafting progress of a working building and offers a speed-up paid in currency or
 * earned by a rewarded ad. Initialize casts the data to ProgressBarWorkData and sets up the bar.
 * Each timer tick reads the building's remaining work time, hides both speed-up buttons at two or
 * less, and at zero starts a coroutine that waits for the building to need collection before
 * running the finish command. A boost stops tick updates and runs BuildBoostCommand; on success it
 * animates the bar to its end, then finishes and takes the item. Ad and timer subscriptions follow
 * OnEnable and OnDisable.
 */
using System;
using System.Collections;
using UnityAds;
using CustomLogger;
using UnityEngine;

public class ProgressBarWorkStateUI : ProgressBarStateUI
{
	[SerializeField] private FinishedItem _finishedItem;
	[SerializeField] private ProgressBarExtComponent _progressBarExtComponent;
	[SerializeField] private GameObject _speedUpButton;
	[SerializeField] private UILabel _speedUpLabel;
	[SerializeField] private UILabel _creationMaterialLabel;
	[SerializeField] private UIButton _speedUpButtonAds;
	[SerializeField] private UIGrid _grid;

	private ProgressBarWorkData _progressBarWorkData;
	private BuildBoostCommand _buildBoostCommand;
	private OnProgressBarFinishCommand _onProgressBarFinishCommand;
	private RecipeWindowItemResult _recipeWindowItemResult;

	private ProgressBarWorkStateUI()
	{ }

	private void Start() {
	    // Start runs once per object, so the ad button handler is added a single time, unlike the
	    // events subscribed in OnEnable.
	    _speedUpButtonAds.onClick.Add(new EventDelegate(BostByAdsClick));
	}

	private void OnEnable()
	{
	    OnAdsStatusChange(AdvertisingManager.Instance.IsReady("rewardedVideo"));
	    // Removing before adding keeps exactly one subscription when the object is enabled again.
	    AdvertisingManager.Instance.OnStatusChange -= OnAdsStatusChange;
	    AdvertisingManager.Instance.OnStatusChange += OnAdsStatusChange;
		Timer.OnTick -= UpdateBar;
		Timer.OnTick += UpdateBar;
	}

	private void OnDisable()
	{
		AdvertisingManager.Instance.OnStatusChange -= OnAdsStatusChange;
		Timer.OnTick -= UpdateBar;
	    // When disabled while the bar is between its ends, for a timed recipe whose building has
	    // no work time left, the finished item's take action runs before the bar is reset.
	    if (_progressBarExtComponent.IsIntermediateValue() && _progressBarWorkData.FullCraftTime != 0
	        && _progressBarWorkData.TargetBuilding.workTime == 0)
	       _finishedItem.OnTakeButtonClick();

        _progressBarExtComponent.ResetComponent();
		_progressBarExtComponent.SpeedUpFinished -= BoostFinished;
		_progressBarExtComponent.SpeedUpFinished -= SpeedUpAnimFinished;
	}

	public override void Initialize(ProgressBarData progressBarData)
	{
		base.Initialize(progressBarData);

		if (_finishedItem == null)
		{
			DebugLogger.Error(this, "_finishedItem field is not set! Please set it in Object Inspector!");
		}
		if (_progressBarExtComponent == null)
		{
			DebugLogger.Error(this, "_progressBarExt field is not set! Please set it in Object Inspector!");
		}
		if (_speedUpLabel == null)
		{
			DebugLogger.Error(this, "_speedUpLabel field is not set! Please set it in Object Inspector!");
		}
		if (_creationMaterialLabel == null)
		{
			DebugLogger.Error(this, "_creationMaterialLabel field is not set! Please set it in Object Inspector!");
		}
		if (_speedUpButton == null)
		{
			DebugLogger.Error(this, "_speedUpButton field is not set! Please set it in Object Inspector!");
		}

		// Any other ProgressBarData subtype, or null, fails this cast and throws.
		_progressBarWorkData = progressBarData as ProgressBarWorkData;
		if (_progressBarWorkData == null)
		{
			throw new ArgumentNullException("ProgressBarUIWorkState: _progressBarWorkData is null!");
		}

		_buildBoostCommand = new BuildBoostCommand();
		_onProgressBarFinishCommand = new OnProgressBarFinishCommand();

		SetProperties(_progressBarWorkData);
	}

	private void SetProperties(ProgressBarWorkData progressBarWorkData)
	{
		_creationMaterialLabel.text = progressBarWorkData.CreationText;

		var workTime = _progressBarWorkData.TargetBuilding.workTime;

		_finishedItem.Initialization(progressBarWorkData.Sid,spriteSizeX: 100, spriteSizeY: 100);
		// The bar starts at the current work time on a range from 0 to the full craft time.
		_progressBarExtComponent.Initialize(workTime, 0, progressBarWorkData.FullCraftTime, true, true, true);
		int priceCount = progressBarWorkData.SpeedPriceCount;

	    // The paid speed-up button shows only when the price is positive; a price of 0 hides it.
	    if (priceCount > 0)
	    {
	        _speedUpLabel.text = progressBarWorkData.SpeedPriceCount.ToString();
	        NGUITools.SetActive(_speedUpButton, true);
	    }
	    else
	    {
	        NGUITools.SetActive(_speedUpButton, false);
        }

        UpdateBar();
    }



	private void UpdateBar()
	{
		var workTime = _progressBarWorkData.TargetBuilding.workTime;
		_progressBarExtComponent.SetProgress(workTime, true);

		// With two or fewer time units left, both speed-up buttons hide, and an ad that becomes
		// ready later can show its button again through OnAdsStatusChange.
		if (workTime <= 2)
		{
			NGUITools.SetActive(_speedUpButton, false);
		    NGUITools.SetActive(_speedUpButtonAds.gameObject, false);
        }

	    // A recipe with zero craft time is skipped here, because CraftRecipeCommand already
	    // finishes it at once.
	    if (workTime <= 0 && _progressBarWorkData.FullCraftTime != 0)
	    {
	        StartCoroutine(FinishCommandDelayed());
        }
	}

	private IEnumerator FinishCommandDelayed()
	{
		// The coroutine checks once per frame until the building reaches NeedCollect.
		while(_progressBarWorkData.TargetBuilding.unitState != Unit.UnitState.NeedCollect)
		{
			yield return null;
		}
		_onProgressBarFinishCommand.Execute(_progressBarWorkData, false);
	}

	private void OnAdsStatusChange(bool canShowReward)
	{
		_grid.enabled = true;
	    NGUITools.SetActive(_speedUpButtonAds.gameObject, canShowReward);
	    _grid.Reposition();
	}

    private void BostByAdsClick()
    {
        AdvertisingManager.Instance.ShowAds("rewardedVideo", OnAdsFinish);
    }

    private void OnAdsFinish(bool succes)
    {
        if (succes)
        {
            Boost(true);
        }
    }

	public void BoostClick()
	{
        SoundManager.Instance.PlaySingle("Click");

        Stock stock = Stock.instance;
		// Currency sid 3 is compared with the speed-up price; with too little, the purchase window
		// for sid 3 opens and no boost happens.
		if (stock.GetMaterialCount(3) < _progressBarWorkData.SpeedPriceCount)
		{
			WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal);
		} else
		{
			// The boost runs before the currency is taken, and the tip shows the price as a
			// negative amount.
			Boost(false);
			stock.Take(3, _progressBarWorkData.SpeedPriceCount);
			PurchaseTip.InitHint(_speedUpButton.transform, _progressBarWorkData.SpeedPriceCount * -1, false);
		}
	}

	private void Boost(bool IsAds)
	{
		// Tick updates stop so that timer progress no longer drives the bar during the boost
		// animation.
		Timer.OnTick -= UpdateBar;
		NGUITools.SetActive(_speedUpButton, false);
	    // Passing false hides the ad button and repositions the grid.
	    OnAdsStatusChange(false);

        var result = _buildBoostCommand.Execute(_progressBarWorkData, IsAds);
		if (result == BuildBoostCommand.Result.Success)
		{
			_progressBarExtComponent.SpeedUpFinished += BoostFinished;
			_progressBarExtComponent.SpeedUp(SpeedUpType.FromCurrentPosUpdateValueAndLabel);
		}
	}

	public override void SpeedUp()
	{
		Timer.OnTick -= UpdateBar; //if we are here during timer
		// The bar is re-initialized with 60 as both the value and the maximum before the animation
		// plays from the current position.
		_progressBarExtComponent.Initialize(60f, 0, 60f, true, true, false);
		_progressBarExtComponent.SpeedUpFinished += SpeedUpAnimFinished;
		_progressBarExtComponent.SpeedUp(SpeedUpType.FromCurrentPosUpdateValueAndLabel);
	}


	private void BoostFinished(bool finished)
	{
		_progressBarExtComponent.SpeedUpFinished -= BoostFinished;
		// The boost path passes true to the finish command and also takes the finished item.
		_onProgressBarFinishCommand.Execute(_progressBarWorkData, true);
		_finishedItem.OnTakeButtonClick();
	}

	private void SpeedUpAnimFinished(bool finished)
	{
		_progressBarExtComponent.SpeedUpFinished -= SpeedUpAnimFinished;
		// The plain speed-up path passes false and leaves the item to be taken elsewhere.
		_onProgressBarFinishCommand.Execute(_progressBarWorkData, false);
	}

}
