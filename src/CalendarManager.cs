/*
 * Runs a monthly calendar of daily rewards in which each day can be opened once, either free or
 * for hard currency. Opening every day of a month unlocks that month's reward. State lives in two
 * static collections, opened days per month and months whose reward was taken; InvokedStart
 * rebuilds them from the user save and ClearTheYear then trims them. The static getters hand these
 * same collections to the save code. View events drive collecting, buying, rewards and month
 * navigation, and reaching calendarLevel queues the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CalendarManager : MonoBehaviour
{
	private static CalendarManager _instance;

	public static CalendarManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CalendarManager>();
			}
			return _instance;
		}
	}

	private CalendarWindowView _calendarView;
	private Transform[] itemTransform;
	private Transform rewardTransform;
	private int rewardId;
	private DateTime currDate;
	private int _currentMonth;
	private int _currentYear;
	private int _currentDay;
	public const int CalendarItemHardPrice = 1;
	private int calendarLevel = 6;

	/// <summary>
	/// Navigation may move at most this many months ahead of, or behind, the real current month;
	/// see ClickNext and ClickPrew.
	/// </summary>
	private int maximumForwardMoveMonth = 1;
	private int maximumBackMoveMonth = 1;

	/// <summary>
	/// Month number 1 to 12 mapped to the 1-based day numbers opened in that month.
	/// </summary>
	public static Dictionary<int, List<int>> openedMonth;
	public static List<int> collectedMonthReward;


	private void Start()
	{
		Invoke("InvokedStart", 0.1f);
	}

	/// <summary>
	/// Runs 0.1 s after Start. It caches the view's day and reward transforms, reads today's date
	/// from UnixTime and subscribes to the view and level-up events. It then rebuilds both static
	/// collections from the save and trims them.
	/// </summary>
	void InvokedStart()
	{
		_calendarView = WindowManager.instance.GetWindow(WindowUtility.calendarWindow) as CalendarWindowView;

		itemTransform = _calendarView.itemTransform;
		rewardTransform = _calendarView.rewardTransform;

		currDate = UnixTime.instance.DateTimeFromUnixTime();
		_currentYear = currDate.Year;
		_currentMonth = currDate.Month;
		_currentDay = currDate.Day;


		_calendarView.OnItemGetToday += TryCollectSelected;
		_calendarView.OnItemBuy += TryBuySelected;
		_calendarView.OnRewardGet += GetReward;
		_calendarView.NextClicked += ClickNext;
		_calendarView.PrewClicked += ClickPrew;
		UserManager.UserLvlUp += CheckCalendar;

		//Читаем даные из сохранения
		
		openedMonth = new Dictionary<int, List<int>>();
		collectedMonthReward = new List<int>();
		if (DataContainsInUserSave("calendarGifts"))
		{
			// The saved calendarGifts object maps a month number string to an array of day
			// numbers; each element is parsed through ToString.
			var collected = SceneGameDataManager.instance.userJsonFile["calendarGifts"];
			foreach (string month in collected.Keys)
			{
				openedMonth.Add(int.Parse(month), new List<int>());
				for (int i = 0; i < collected[month].Count; i++)
				{
					openedMonth[int.Parse(month)].Add(int.Parse(collected[month][i].ToString()));
				}
			}
		}
		else
		{
			// Without a save, every month configured in the calendar data gets an empty list.
			var data = GameData.GetModel<GameDataModel.CalendarDataModels>();
			foreach (int month in data._calendarData.Keys)
			{
				openedMonth.Add(month, new List<int>());

			}
		}

		// During one fixed month, before a set day, every earlier day of that month is marked
		// opened, skipping days already present.
		if (_currentYear == 2017 && _currentMonth == 10 && _currentDay < 24)
		{
			for (int i = 1; i < _currentDay; i++)
			{
				if (!openedMonth[_currentMonth].Contains(i))
				{
					openedMonth[_currentMonth].Add(i);
				}
			}

			
		}

		if (DataContainsInUserSave("collectedReward"))
		{
			var reward = SceneGameDataManager.instance.userJsonFile["collectedReward"];
			for (int i = 0; i < reward.Count; i++)
			{
				collectedMonthReward.Add(int.Parse(reward[i].ToString()));
			}
		}
		else
		{
			collectedMonthReward = new List<int>();
		}

		ClearTheYear();
		
	}

	private void OnDestroy()
	{
		UserManager.UserLvlUp -= CheckCalendar;
	}

	/// <summary>
	/// Discards progress that is ahead of the current date. Months after the current one, up to
	/// November, lose their days and reward, and from March to November January and December are
	/// cleared as well. In May, months 6 to 11 plus 1 and 12 are emptied; in January or February,
	/// January and December are kept; in December nothing is cleared. Every month indexed here
	/// needs a key in openedMonth.
	/// </summary>
	void ClearTheYear()
	{
		for (int i = 1; i <= 11; i++)
		{
			if (i > _currentMonth)
			{
				if (openedMonth[i].Count > 0)
				{
					openedMonth[i].Clear();
				}

				if (collectedMonthReward.Contains(i))
				{
					collectedMonthReward.Remove(i);
				}
			}
		}

		if (_currentMonth > 2 && _currentMonth != 12)
		{
			if (openedMonth[1].Count > 0)
			{
				openedMonth[1].Clear();
			}
			
			if (openedMonth[12].Count > 0)
			{
				openedMonth[12].Clear();
			}

			if (collectedMonthReward.Contains(1))
			{
				collectedMonthReward.Remove(1);
			}
			
			if (collectedMonthReward.Contains(12))
			{
				collectedMonthReward.Remove(12);
			}
			
		}


	
	}

	/// <summary>
	/// True only when the save has the key with a non-null value holding at least one element, so
	/// an empty saved object counts as absent.
	/// </summary>
	bool DataContainsInUserSave(string searchingKey)
	{
		if (SceneGameDataManager.instance.userJsonFile.Keys.Contains(searchingKey) &&
		    SceneGameDataManager.instance.userJsonFile[searchingKey] != null &&
		    SceneGameDataManager.instance.userJsonFile[searchingKey].Count > 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The level arrives as a string and goes through int.Parse; only reaching exactly
	/// calendarLevel schedules StartInit two seconds later.
	/// </summary>
	public void CheckCalendar(string lvl)
	{
		var level = int.Parse(lvl);

		if (level == calendarLevel)
		{
			Invoke("StartInit", 2f);
		}
	}

	public void StartInit()
	{
		WindowManager.instance.AddWindowToQueue(WindowUtility.calendarWindow, WindowPriority.EndOfQueue);
		
		InitializeContent(_currentMonth);
	}

	/// <summary>
	/// Switches the shown month and pushes its title, opened days, length and items to the view.
	/// Today is highlighted only when the shown month is the real current month and year; otherwise
	/// 0 is passed. Month length always uses the real current year, even after wrapping past a year
	/// boundary.
	/// </summary>
	private void InitializeContent(int month)
	{
		_currentMonth = month;
		
		var openedItems = openedMonth[_currentMonth];
		var title = Lang.localeDictionary[ GameData.GetModel<GameDataModel.CalendarDataModels>().GetCalendar(_currentMonth).Title];
		int curDay = _currentMonth == currDate.Month && _currentYear == currDate.Year? currDate.Day : 0;
		_calendarView.SetCalendarMonth(title, openedItems, curDay,
			System.DateTime.DaysInMonth(currDate.Year, _currentMonth), _currentMonth, GameData.GetModel<GameDataModel.CalendarDataModels>().GetCalendar(_currentMonth).Items);

		rewardId = GameData.GetModel<GameDataModel.CalendarDataModels>().GetCalendar(_currentMonth).Reward;
		var rewardTitle = Lang.GetTitle(rewardId);
		var rewardImg = SpriteManager.instance.GetSprite(rewardId);
		_calendarView.SetReward(rewardImg, rewardTitle, rewardId);
		
		_calendarView.SetPuzzleImage();
		
		CheckRewardAvailable();
	}

	/// <summary>
	/// Day ids are 1-based, so itemTransform is indexed with id minus 1. The day's item entry is a
	/// dictionary whose first key is the item sid and whose value is the amount added to Stock. A
	/// day that is already open is ignored.
	/// </summary>
	private void TryCollectSelected(int calendarItemId)
	{
		if (!IsItemAvailable(calendarItemId)) return;

		openedMonth[_currentMonth].Add(calendarItemId);
		int itemCount = GameData.GetModel<GameDataModel.CalendarDataModels>().GetCalendar(_currentMonth).Items.Count;


		int itemSid = GameData.GetModel<GameDataModel.CalendarDataModels>()
			.GetCalendar(_currentMonth).Items[calendarItemId].Keys.First();

		int itemCountToCollect = GameData.GetModel<GameDataModel.CalendarDataModels>()
			.GetCalendar(_currentMonth).Items[calendarItemId][itemSid];

		Stock.instance.Add(itemSid, itemCountToCollect);
		MakeFly(itemSid, itemTransform[calendarItemId - 1]);
		MakeParticles(itemTransform[calendarItemId - 1]);
		
		EverydayBonusManager.instance.GetTodayDayRewardInCalendar();
		
		CheckRewardAvailable();
	}

	void MakeParticles(Transform transform)
	{
		ParticleManager.instance.
			GenerateParticleForSprite(ParticleType.StarsUI, _calendarView.Background.GetComponent<UISprite>(),
			transform.localPosition, "OverUILayer");
		
		ParticleManager.instance.
			GenerateParticleForSprite(ParticleType.SplashUI, _calendarView.Background.GetComponent<UISprite>(),
				transform.localPosition, "OverUILayer");
	}

	/// <summary>
	/// Grants the same item as TryCollectSelected and also takes CalendarItemHardPrice units of
	/// stock item 3 with statistics data, but does not notify EverydayBonusManager.
	/// </summary>
	private void TryBuySelected(int calendarItemId)
	{
		if (!IsItemAvailable(calendarItemId)) return;

		openedMonth[_currentMonth].Add(calendarItemId);
		
		var itemSid = GameData.GetModel<GameDataModel.CalendarDataModels>()
			.GetCalendar(_currentMonth).Items[calendarItemId].Keys.First();

		int itemCountToCollect = GameData.GetModel<GameDataModel.CalendarDataModels>()
			.GetCalendar(_currentMonth).Items[calendarItemId][itemSid];
		
		Stock.instance.Add(itemSid, itemCountToCollect);
		MakeFly(itemSid, itemTransform[calendarItemId - 1]);
		MakeParticles(itemTransform[calendarItemId - 1]);
		
		var data = new StatData
		{
			StatType = StatisticType.actions,
			Controller = "Calendar",
			Action = "open"
		};
		
		Stock.instance.Take(3, CalendarItemHardPrice, data);

		CheckRewardAvailable();
	}

	private bool IsItemAvailable(int calendarItemId)
	{
		List<int> openedItems = openedMonth[_currentMonth];

		return !openedItems.Contains(calendarItemId);
	}

	/// <summary>
	/// The reward unlocks once the count of opened days equals the month's length, for example 30
	/// of 30 in a 30-day month. A month already in collectedMonthReward is then set back to locked
	/// and marked collected.
	/// </summary>
	private void CheckRewardAvailable()
	{
		if (openedMonth[_currentMonth].Count == DateTime.DaysInMonth(_currentYear, _currentMonth))
		{
			_calendarView.SetRewardLocked(false, false);
		}
		else
		{
			_calendarView.SetRewardLocked(true, false);
		}

		if (collectedMonthReward.Contains(_currentMonth))
		{
			_calendarView.SetRewardLocked(true, true);
		}


		_calendarView.SetDaysCount(openedMonth[_currentMonth].Count, DateTime.DaysInMonth(_currentYear, _currentMonth));
		
	}

	private void GetReward()
	{
		Stock.instance.Add(rewardId, 1);
		MakeFly(rewardId, rewardTransform);
		collectedMonthReward.Add(_currentMonth);
	}

	/// <summary>
	/// Генерация анимации полёта приза (кубик в инвентарь)
	/// </summary>
	/// <param name="rewardId">Id приза</param>
	/// <param name="parentTrans">Родительский трансформ с позицией старта</param>
	private void MakeFly(int rewardId, Transform parentTrans)
	{
		// Spawns cunt fly-away items, here one, under OverDepthItems at the start transform,
		// scaled by 1.6.
		int cunt = 1;
		var scale = new Vector3(1.6f, 1.6f, 1.6f);
		OverDepthItems.instance.SetActive(true);

		for (int i = 0; i < cunt; i++)
		{
			GameObject _dropGO =
				NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
			
			_dropGO.transform.position = parentTrans.position;
			_dropGO.transform.localScale = scale;
			int leftOrRight;
			// Items left of x = -100 burst with direction 1, all others with -1.
			if (_dropGO.transform.position.x < -100)
			{
				leftOrRight = 1;
			}
			else
			{
				leftOrRight = -1;
			}
			_dropGO.GetComponent<CollectedItem>().sid = rewardId;
			_dropGO.GetComponent<CollectedItem>().achievement = true;
			NGUITools.SetActive(_dropGO.GetComponent<CollectedItem>().shine, true);
			_dropGO.GetComponent<CollectedItem>()
				.StartCoroutine(_dropGO.GetComponent<CollectedItem>().boom(true, new Vector3(0, 0, 0), 2.5f, leftOrRight));
			OverDepthItems.instance.LastObjectSpawned(_dropGO);
		}
	}

	/// <summary>
	/// Moving past December always wraps to January. Otherwise the month may not exceed the real
	/// month plus maximumForwardMoveMonth, so with a real month of 5 the view stops at 6.
	/// </summary>
	private void ClickNext()
	{
		if (_currentMonth + 1 == 13)
		{
			InitializeContent(1);
			return;
		}

		if (_currentMonth + 1 > currDate.Month + maximumForwardMoveMonth)
		{
			return;
		}

		InitializeContent(_currentMonth + 1);
	}

	/// <summary>
	/// Moving before January always wraps to December. Otherwise the month may not drop below the
	/// real month minus maximumBackMoveMonth.
	/// </summary>
	private void ClickPrew()
	{
		if (_currentMonth - 1 == 0)
		{
			InitializeContent(12);
			return;
		}

		if (_currentMonth - 1 < currDate.Month - maximumBackMoveMonth)
		{
			return;
		}

		InitializeContent(_currentMonth - 1);
	}

	#region - отдать массив на сохранку

	/// <summary>
	/// Both getters return the live static collections rather than copies, so later edits show up
	/// in what the save code holds.
	/// </summary>
	public static Dictionary<int, List<int>> GetCalendarDataToSave()
	{
		return openedMonth;
	}

	public static List<int> GetRewardDataToSave()
	{
		return collectedMonthReward;
	}

	#endregion
}
