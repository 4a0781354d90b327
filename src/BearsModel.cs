/*
 * Holds serializable bear state: a hut sid, a food amount, a mining-time map and a list of bear
 * slots. Each property setter stores its value and then raises the static OnModelChange event, so
 * a change on any instance reaches every subscriber. Tick advances bought premium bears' work time
 * and the fill of running action slots, and starts the next waiting slot when one finishes.
 * onUserLevelUp re-raises change events on the slots that the user's level has unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

[System.Serializable]
public class BearsModel
{
	public delegate void modeChangeDelegate();
	public static event modeChangeDelegate OnModelChange;

	[SerializeField]
	private int _hutSid;
	[SerializeField]
	private int _food;
	[SerializeField]
	private Dictionary<int, float> _miningTime;
	[SerializeField]
	private List<BearSlotVO> _bearVos;

	/// <summary>
	/// Skips premium slots and slots whose OpenLevel is above the current user level. The key
	/// argument is not read.
	/// </summary>
	private void onUserLevelUp(string key = "")
	{
		foreach (BearSlotVO bearSlot in _bearVos)
		{
			if (bearSlot.IsPremium || bearSlot.OpenLevel > UserManager.instance.userLevel)
			{
				continue;
			}
			bearSlot.CallChangeEvent();
		}
	}

	private void Tick()
	{
		if (_bearVos != null)
		{
			foreach (BearSlotVO bearSlot in _bearVos)
			{
				if (bearSlot.IsPremium && bearSlot.IsBought)
				{
					// A bought premium bear loses one unit of work time per tick and stops being
					// bought once that time reaches zero.
					bearSlot.WorkTimeLeft--;
					if (bearSlot.WorkTimeLeft <= 0)
					{
						bearSlot.IsBought = false;
					}
				}
				foreach (ActionSlotVO actionSlot in bearSlot.ActionSlotVos)
				{
					if (actionSlot.State != 0)
					{
						continue;
					}
					// k is the share of the work already done. With WorkTimeTotal 100,
					// WorkTimeLeft 25 and Capacity 8, k is 0.75 and the fill is floor(6.0) = 6.
					float k = 1f - (float)actionSlot.WorkTimeLeft / (float)actionSlot.WorkTimeTotal;
					actionSlot.CurrentFill = Mathf.FloorToInt((float)actionSlot.Capacity * k);
					// Caps the fill at Capacity for the case where WorkTimeLeft has gone negative
					// and k is above 1.
					actionSlot.CurrentFill = ((actionSlot.CurrentFill <= actionSlot.Capacity) ? actionSlot.CurrentFill : actionSlot.Capacity);
					if (actionSlot.WorkTimeLeft <= 0)
					{
						actionSlot.State = 1;
						// When a slot finishes, only the first slot in state 4 is started, and it
						// is stamped with the current time.
						if (bearSlot.ActionSlotVos.Any((ActionSlotVO item) => item.State == 4))
						{
							ActionSlotVO actionSlotVO = bearSlot.ActionSlotVos.First((ActionSlotVO item) => item.State == 4);
							actionSlotVO.MiningStartTime = UnixTime.instance.GetNowTime();
							actionSlotVO.State = 0;
						}
					}
				}
			}
		}
	}

	public void CallChangeEvent()
	{
		if (BearsModel.OnModelChange != null)
		{
			BearsModel.OnModelChange();
		}
	}

	public int HutSid
	{
		get
		{
			return _hutSid;
		}
		set
		{
			_hutSid = value;
			CallChangeEvent();
		}
	}

	public int Food
	{
		get
		{
			return _food;
		}
		set
		{
			_food = value;
			CallChangeEvent();
		}
	}

	public Dictionary<int, float> MiningTime
	{
		get
		{
			return _miningTime;
		}
		set
		{
			_miningTime = value;
			CallChangeEvent();
		}
	}

	public List<BearSlotVO> BearVos
	{
		get
		{
			return _bearVos;
		}
		set
		{
			_bearVos = value;
			CallChangeEvent();
		}
	}
}
