/*
 * One step of the retention reward chain: shows the step number, its preview sprite, a taken mark,
 * a take button or a countdown. The owning window calls Initialization with a 1-based step number.
 * Step data comes from entry 1 of RetentionDataModel and is indexed as step - 1. While a countdown
 * runs, the item listens to Timer.OnTick and shows the take button once RetentionManager's
 * remaining time drops below zero. GetReward pays the step's items into Stock and tells
 * RetentionManager to move to the next step.
 */
using GameDataModel;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RetentionItem : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel buttonLabel;

	[SerializeField]
	private GameObject takeButton;

	[SerializeField]
	private GameObject timeObject;

	[SerializeField]
	private UILabel timeLabel;

	[SerializeField]
	private UI2DSprite retentionSprite;

	[SerializeField]
	private UISprite markSprite;

	private int retentionItem;

	private int leftTime;

	private RetentionData retentionData;

	public void Initialization(int retentionItem, int leftTime, bool canTake, bool bonusTake)
	{
		this.retentionItem = retentionItem;
		this.leftTime = leftTime;
		retentionData = GameData.GetModel<RetentionDataModel>().GetData(1);
		// Step numbers start at 1, so step 1 reads Req[0].
		string open = retentionData.devel.Req[retentionItem - 1].open;
		retentionSprite.sprite2D = SpriteManager.instance.GetOtherPreviewSpriteByName(open);
		SetLocales();
		ChangeBonusItemView(bonusTake);
		// This runs after ChangeBonusItemView, so canTake decides whether the take button shows,
		// whatever bonusTake set.
		NGUITools.SetActive(takeButton, canTake);
		// A countdown starts only for a step that cannot be taken yet and still has time left.
		if (!canTake && leftTime > 0)
		{
			UpdateRetentionItem(retentionItem);
		}
	}

	private void Timer_OnTick()
	{
		timeLabel.text = TimeConverter.timeToString(RetentionManager.instance.TimeForNextRetentionItem);
		// The take button appears only once the remaining time is strictly below zero.
		if (RetentionManager.instance.TimeForNextRetentionItem < 0)
		{
			Timer.OnTick -= Timer_OnTick;
			NGUITools.SetActive(timeObject, false);
			NGUITools.SetActive(takeButton, true);
		}
	}

	private void SetLocales()
	{
		// The title is a localized prefix, a space, and the step number, e.g. step 3 ends in " 3".
		StringBuilder stringBuilder = new StringBuilder(Lang.localeDictionary["flash:1447939811359"]).Append(' ');
		titleLabel.text = stringBuilder.Append(retentionItem).ToString();
		buttonLabel.text = Lang.localeDictionary["flash:1382952379737"];
	}

	public void UpdateRetentionItem(int retentionID)
	{
		timeLabel.text = TimeConverter.timeToString(RetentionManager.instance.TimeForNextRetentionItem);
		NGUITools.SetActive(timeObject, true);
		// Removing the handler before adding it keeps repeated calls from subscribing it twice;
		// removing one that is not subscribed does nothing.
		Timer.OnTick -= Timer_OnTick;
		Timer.OnTick += Timer_OnTick;
	}

	public void GetReward()
	{
		// Pays every item of this step into Stock and flies it from this item's position.
		foreach (KeyValuePair<int, int> item in retentionData.devel.Obj[retentionItem - 1])
		{
			Stock.instance.Add(item.Key, item.Value);
			RetentionManager.instance.MakeFly(item.Key, base.transform);
		}
		ChangeBonusItemView(true);
		// With 7 steps, step 7 gives true and step 6 gives false.
		bool isLastRetentionItem = retentionItem >= retentionData.devel.Obj.Count;
		RetentionManager.instance.StepToNextRetentionItem(retentionItem + 1, isLastRetentionItem);
	}

	private void ChangeBonusItemView(bool isBonusTake)
	{
		NGUITools.SetActive(markSprite.gameObject, isBonusTake);
		NGUITools.SetActive(takeButton, !isBonusTake);
		retentionSprite.alpha = (isBonusTake ? 0.5f : 1f);
	}

	public void OnDisable()
	{
		// Unsubscribes so a disabled item no longer updates its label on each tick.
		Timer.OnTick -= Timer_OnTick;
	}
}
