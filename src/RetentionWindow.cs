/*
 * Builds the retention reward chain from entry 1 of RetentionDataModel: one RetentionItem per step
 * plus a main reward shown after the last step. For each step, Initialization compares the step
 * with RetentionManager's current count and remaining time to decide whether it is taken, takeable
 * or counting down. The main reward's timer or button is set only once every step is past.
 * RetentionItems are kept by step number so the manager can restart a step's countdown through
 * UpdateNextRetentionItem. CloseWindow unloads the reward sprite, clears the item map and rows,
 * and stops the timer.
 */
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RetentionWindow : Window
{
	[SerializeField]
	private GameObject mainWindowObject;

	[SerializeField]
	private UIGrid MainGrid;

	[SerializeField]
	private GameObject retentionItemPrefab;

	[SerializeField]
	private UILabel rewardTitleLabel;

	[SerializeField]
	private GameObject rewardButtonObject;

	[SerializeField]
	private UILabel rewardButtonLabel;

	[SerializeField]
	private UI2DSprite rewardSprite;

	[SerializeField]
	private UISprite rewardMarkSprite;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel okButtonLabel;

	[SerializeField]
	private GameObject timeObject;

	[SerializeField]
	private UILabel timeLabel;

	[SerializeField]
	private ClickTipOnCollider clickTip;

	private Sprite loadedSprite;

	private bool canTake;

	private bool isBonusTake;

	private bool lastRetentionBonusTake;

	private int time;

	private RetentionData retentionData;

	/// <summary>
	/// Keyed by 1-based step number; Dictionary.Add throws on a duplicate key, so CloseWindow must
	/// clear this before the next open.
	/// </summary>
	private Dictionary<int, RetentionItem> retentionItems = new Dictionary<int, RetentionItem>();

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, contentParams);
		Initialization();
		ScaleAnimation(mainWindowObject);
	}

	public void Initialization()
	{
		retentionData = GameData.GetModel<RetentionDataModel>().GetData(1);
		int currentRetentionItem = RetentionManager.instance.CurrentRetentionItem;
		int timeForNextRetentionItem = RetentionManager.instance.TimeForNextRetentionItem;
		// With current 2, 5 steps and 300 seconds left: steps 1 and 2 are taken, step 3 counts
		// down 300 and cannot be taken, and steps 4 and 5 show neither.
		for (int i = 1; i <= retentionData.devel.Obj.Count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(MainGrid.gameObject, retentionItemPrefab);
			RetentionItem component = gameObject.GetComponent<RetentionItem>();
			retentionItems.Add(i, component);
			objectsToClear.Add(gameObject);
			bool isNextItem = currentRetentionItem + 1 == i;
			// Only the next step gets the remaining time; every other step gets 0.
			time = ((!isNextItem) ? 0 : timeForNextRetentionItem);
			canTake = (isNextItem && time <= 0);
			isBonusTake = currentRetentionItem + 1 > i;
			component.Initialization(i, time, canTake, isBonusTake);
		}
		MainGrid.Reposition();
		clickTip.Initialization(base.gameObject, retentionData.mainRewardSid, true);
		SetLocales();
		SetMainRewardSprite();
		// The main reward is handled only when every step is past, e.g. current 5 with 5 steps.
		if (currentRetentionItem + 1 > retentionData.devel.Obj.Count)
		{
			if (timeForNextRetentionItem > 0)
			{
				UpdateMainReward();
			}
			else
			{
				NGUITools.SetActive(timeObject, false);
				NGUITools.SetActive(rewardButtonObject, true);
			}
		}
	}

	private void SetLocales()
	{
		// The main reward is labeled as the step after the last one, e.g. 5 items give 6.
		int mainRewardIndex = retentionItems.Count + 1;
		titleLabel.text = Lang.localeDictionary["bonus:1:title"];
		okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
		StringBuilder stringBuilder = new StringBuilder(Lang.localeDictionary["flash:1447939811359"]).Append(' ');
		rewardTitleLabel.text = stringBuilder.Append(mainRewardIndex).ToString();
		rewardButtonLabel.text = Lang.localeDictionary["flash:1382952379737"];
	}

	private void SetMainRewardSprite()
	{
		loadedSprite = Resources.Load<Sprite>("BigSprites/Actions/Biggle");
		rewardSprite.sprite2D = loadedSprite;
		rewardSprite.MakePixelPerfect();
	}

	public void GetMainReward()
	{
		// Adds exactly one of the main reward item, flies it, marks it taken, then notifies
		// RetentionManager.
		Stock.instance.Add(retentionData.mainRewardSid, 1);
		RetentionManager.instance.MakeFly(retentionData.mainRewardSid, base.transform);
		ConfirmGettingMainReward(true);
		RetentionManager.instance.GotMainReward();
	}

	private void ConfirmGettingMainReward(bool isBonusTake)
	{
		NGUITools.SetActive(timeObject, false);
		NGUITools.SetActive(rewardMarkSprite.gameObject, isBonusTake);
		NGUITools.SetActive(rewardButtonObject, !isBonusTake);
		rewardSprite.alpha = (isBonusTake ? 0.5f : 1f);
	}

	public void UpdateNextRetentionItem(int currentRetentionItem)
	{
		// Throws KeyNotFoundException for a step outside 1 through the number of built items.
		retentionItems[currentRetentionItem].UpdateRetentionItem(currentRetentionItem);
	}

	public void UpdateMainReward()
	{
		NGUITools.SetActive(timeObject, true);
		timeLabel.text = TimeConverter.timeToString(RetentionManager.instance.TimeForNextRetentionItem);
		// Removes before adding so repeated calls keep a single subscription.
		Timer.OnTick -= Timer_OnTick;
		Timer.OnTick += Timer_OnTick;
	}

	private void Timer_OnTick()
	{
		timeLabel.text = TimeConverter.timeToString(RetentionManager.instance.TimeForNextRetentionItem);
		// Unlike RetentionItem, the button appears as soon as the time reaches zero.
		if (RetentionManager.instance.TimeForNextRetentionItem <= 0)
		{
			Timer.OnTick -= Timer_OnTick;
			NGUITools.SetActive(timeObject, false);
			NGUITools.SetActive(rewardButtonObject, true);
		}
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		// The sprite is detached before the loaded asset is unloaded.
		rewardSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
		base.CloseWindow(CascadeClose);
		retentionItems.Clear();
		ClearObjects();
		Timer.OnTick -= Timer_OnTick;
	}
}
