/*
 * Shows the guest action reward tiers and the progress toward the next one. OpenWindow unpacks the
 * tier list and the action counts from its table and passes them to Initialization. Initialization
 * builds one item per tier under the grid, fills the labels and then sizes the progress bar.
 * SetProgressBar reads the tier list and last reached count that Initialization stores first, so
 * those fields must be set before it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;

public class GuestActionRewardWindow : Window
{
	#region Inspector   
	[SerializeField]
	private GameObject guestRewardItemPrefab;
	
	[SerializeField]
	private GameObject mainWindowObject;
	
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel descriptionLabel;
	
	[SerializeField]
	private UILabel takeButtonLabel;
	
	[SerializeField]
	private UILabel progressBarStatusLabel;
	
    [SerializeField]
    private UISprite progressBar;
	
	#endregion
	
	/// <summary>
	/// Maps tier order to a guest bonus sid; the SortedList keeps tiers in ascending key order for
	/// both loops.
	/// </summary>
	private SortedList<int, int> localOrderAndSid;
	private int _lastTargetCount;
	
	private void Initialization(int madeActions, int targetActions, int lastTargetCount, SortedList<int, int> orderAndSid)
	{
		localOrderAndSid = orderAndSid;
		_lastTargetCount = lastTargetCount;
		// Holds the previous tier's action count; starting at -1 lets the first tier be
		// highlighted from zero actions up.
		int last = -1;
		foreach(KeyValuePair<int, int> pair in orderAndSid)
		{
			var actData = GameData.GetModel<GuestBonusDataModel>().GetGBbySid(pair.Value);
			
			GameObject item = NGUITools.AddChild(grid, guestRewardItemPrefab);
			objectsToClear.Add(item);
			
			var key = actData.ActionsCount;
			var value = 0;
			var resourceSid = 0;
			
			// Only the first entry the Outs enumeration yields is shown as the tier's reward.
			foreach(int res in actData.Outs.Keys)
			{
				resourceSid = res;
				value = actData.Outs[res];
				break;
			}
			
			var getReward = madeActions >= key;
			// Marks the tier in progress. With tiers 5, 10, 20 and 7 made, tier 5 is reached, 10
			// is highlighted and 20 is neither; at exactly 5 made, no tier is highlighted.
			var highlight = (madeActions > last && madeActions < key);
			
			GuestActionRewardItem itemClass = item.GetComponent<GuestActionRewardItem>();
			itemClass.Initialization(resourceSid, value, key, getReward, highlight);
			
			last = key;
		}
		grid.GetComponent<UIGrid>().Reposition();

		SetLocalization();
		SetProgressBar(madeActions, targetActions);
	}

	#region Base Methods

	public override void OpenWindow(int id, Hashtable contentParams)
	{	
		base.OpenWindow(id);
		
		// A missing count key makes the int casts below throw, since unboxing null fails.
		var content = contentParams["dict"] as SortedList<int, int>;
		
		Initialization((int) contentParams["madeAct"], (int) contentParams["targAct"],
		               (int) contentParams["lastCount"], content);
		
		ScaleAnimation(mainWindowObject);
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		if(transform.localScale.x < 1)
		{
			transform.localScale = new Vector3(1, 1, 1); // для правильной анимировании смены окон
		}
		// Removes the tier items that Initialization added to objectsToClear.
		ClearObjects();
	}

	#endregion
	
	// шкала очков
	private void SetProgressBar(int madeActions, int targetActions)
	{
		var max = targetActions;
		
		// Once the target is met, max moves to the first tier count above madeActions. For
		// example, target 10, made 12 and tiers 5, 10, 20 give 20; with no higher tier, max stays
		// at the target.
		if(madeActions >= targetActions)
		{
			foreach(KeyValuePair<int, int> pair in localOrderAndSid)
			{
				var actData = GameData.GetModel<GuestBonusDataModel>().GetGBbySid(pair.Value);
				int value = actData.ActionsCount;

				if(madeActions < value)
				{
					max = value;
					break;
				}
			}
		}

		// Fill is measured from the last reached count, e.g. made 7, last 5, max 10 gives 2/5 =
		// 0.4. Equal max and last count gives a full bar.
		var span = max - _lastTargetCount;
		var fillValue = span != 0 ? (float) (madeActions - _lastTargetCount) / span : 1f;
		progressBar.fillAmount = fillValue;
		progressBarStatusLabel.text = Mathf.Min(madeActions, max) + "/" + max;
	}
	
	// запись текста в лейблы
	private void SetLocalization()
	{
		titleLabel.text = Lang.localeDictionary["flash:1509699264497"];
		descriptionLabel.text = Lang.localeDictionary["flash:1423055726862"];
		takeButtonLabel.text = Lang.localeDictionary["flash:1382952380242"];
	}
	
	// обработка нажатия кнопок ОК
	public void TakeReward()
	{
		this.CloseWindow();
    }
}
