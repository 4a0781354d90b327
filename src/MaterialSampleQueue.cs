using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

/// <summary>
/// The products a building has queued, shown above it (PrefabsManager.materialSampleQueue): the
/// icon of the product being made and, while it is made, the time it still needs. The building
/// keeps the real times; this display counts down on Timer ticks and is corrected through
/// RefreshTime, TakeOffProductTime and Finish. Take removes the collected product, and the display
/// goes away with the last one.
/// </summary>
public class MaterialSampleQueue : MonoBehaviour
{
	private class QueuedProduct
	{
		public string CraftId;
		public int LeftTime;
	}

	[SerializeField]
	private SpriteRenderer _icon;

	[SerializeField]
	private TextMesh _timeLabel;

	private readonly List<QueuedProduct> _queue = new List<QueuedProduct>();
	/// <summary>
	/// First product of the building that owns this display (it parents the display itself).
	/// </summary>
	public void Create(Unit owner, string craftId, int workTime)
	{
		_queue.Clear();
		Timer.OnTick -= Tick;
		Timer.OnTick += Tick;
		Add(craftId, workTime);
	}

	public void Add(string craftId, int workTime)
	{
		_queue.Add(new QueuedProduct { CraftId = craftId, LeftTime = Mathf.Max(0, workTime) });
		UpdateView();
	}

	/// <summary>
	/// The building's own count of the seconds left for the current product.
	/// </summary>
	public void RefreshTime(int workTime)
	{
		if (_queue.Count == 0)
		{
			return;
		}
		_queue[0].LeftTime = Mathf.Max(0, workTime);
		UpdateView();
	}

	/// <summary>
	/// A boost took these seconds off the current product.
	/// </summary>
	public void TakeOffProductTime(int seconds)
	{
		if (_queue.Count == 0)
		{
			return;
		}
		_queue[0].LeftTime = Mathf.Max(0, _queue[0].LeftTime - seconds);
		UpdateView();
	}

	/// <summary>
	/// The current product is ready at once (speed-up).
	/// </summary>
	public void Finish()
	{
		if (_queue.Count == 0)
		{
			return;
		}
		_queue[0].LeftTime = 0;
		UpdateView();
	}

	/// <summary>
	/// The ready product was collected.
	/// </summary>
	public void Take()
	{
		if (_queue.Count > 0)
		{
			_queue.RemoveAt(0);
		}

		if (_queue.Count == 0)
		{
			Destroy(gameObject);
			return;
		}
		UpdateView();
	}

	private void Tick()
	{
		if (_queue.Count == 0 || _queue[0].LeftTime <= 0)
		{
			return;
		}
		_queue[0].LeftTime--;
		UpdateView();
	}

	private void UpdateView()
	{
		if (_queue.Count == 0)
		{
			return;
		}

		QueuedProduct current = _queue[0];
		if (_icon != null)
		{
			int craftId;
			CraftingDataModels craftings = GameData.GetModel<CraftingDataModels>();
			if (craftings != null && int.TryParse(current.CraftId, out craftId))
			{
				CraftingData crafting = craftings.GetCrafting(craftId);
				if (crafting != null)
				{
					_icon.sprite = SpriteManager.instance.GetSprite(crafting.Out);
				}
			}
		}

		if (_timeLabel != null)
		{
			// Empty once the product is ready to be collected.
			_timeLabel.text = current.LeftTime > 0 ? TimeConverter.timeToString(current.LeftTime) : string.Empty;
		}
	}

	private void OnDestroy()
	{
		Timer.OnTick -= Tick;
	}
}
