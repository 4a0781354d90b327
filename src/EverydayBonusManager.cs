/*
 * Runs a daily bonus cycle and a calendar shine from stored preferences. After UnitPool reports
 * all units loaded, it seeds a missing checkpoint. Outside tutorial and friend worlds, at user
 * level 2 or above, once the current time passes the checkpoint it queues the bonus window a
 * second later with a day number from 1 to 5. SetNewPrefs advances the day and moves the
 * checkpoint to GetTommorowTime. The shine shows whenever the current time has reached its stored
 * time.
 */
using System.Collections;
using SaveManagerNamespace;
using UnityEngine;

public class EverydayBonusManager : MonoBehaviour
{
	private static EverydayBonusManager _instance;

	private int dayNumber;

	private int timeChecpoint;

	private const int DayInSeconds = 86400;

	public GameObject calendarShine;

	public static EverydayBonusManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<EverydayBonusManager>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		SubscribeonLoad();
	}

	private void SubscribeonLoad()
	{
		UnitPool.OnAllUnitsLoad += InvokedStart;
	}

	private void InvokedStart()
	{
		if ((int)PrefsManager.GetObj(PrefsTypes.TimeCheckpoint) == 0)
		{
			// A zero checkpoint becomes one day before GetTommorowTime, so a bonus is due on the
			// first qualifying check.
			int num = UnixTime.instance.GetTommorowTime() - 86400;
			PrefsManager.SetObj(PrefsTypes.TimeCheckpoint, num);
		}
		CheckForBonus();
		CheckShineInCalendarButton();
		// Unsubscribing keeps this startup logic to a single run.
		UnitPool.OnAllUnitsLoad -= InvokedStart;
	}

	private void CheckForBonus()
	{
		if (!WorldManager.instance.IsTutorial && UserManager.instance.userLevel >= 2 && !WorldManager.instance.IsFriendWorld)
		{
			timeChecpoint = (int)PrefsManager.GetObj(PrefsTypes.TimeCheckpoint);
			if (UnixTime.instance.GetNowTime() >= timeChecpoint)
			{
				dayNumber = (int)PrefsManager.GetObj(PrefsTypes.DayNumber);
				// Values outside 1 to 5, such as 6 saved after day 5, restart the cycle at 1.
				if (dayNumber <= 0 || dayNumber > 5)
				{
					dayNumber = 1;
				}
				StartCoroutine(OpenDailyWindow());
			}
		}
	}

	private IEnumerator OpenDailyWindow()
	{
		yield return new WaitForSeconds(1f);
		Hashtable hashtable = new Hashtable();
		// The window receives the day under the enum member's name as key.
		string text = PrefsTypes.DayNumber.ToString();
		hashtable.Add(text, dayNumber);
		WindowManager.instance.AddWindowToQueue(WindowUtility.everydayBonusWindow, WindowPriority.Normal, hashtable);
	}

	public void SetNewPrefs()
	{
		// Increments the value loaded by CheckForBonus, so it relies on that having run this
		// session.
		dayNumber++;
		PrefsManager.SetObj(PrefsTypes.DayNumber, dayNumber);
		PrefsManager.SetObj(PrefsTypes.TimeCheckpoint, UnixTime.instance.GetTommorowTime());
	}

	private void CheckShineInCalendarButton()
	{
		int num = (int)PrefsManager.GetObj(PrefsTypes.TimeForCalendarShine);
		if (UnixTime.instance.GetNowTime() < num)
		{
			SetCalendarShineEnabled(false);
		}
		else
		{
			SetCalendarShineEnabled(true);
		}
	}

	public void GetTodayDayRewardInCalendar()
	{
		int tommorowTime = UnixTime.instance.GetTommorowTime();
		PrefsManager.SetObj(PrefsTypes.TimeForCalendarShine, tommorowTime);
		SetCalendarShineEnabled(false);
	}

	public void SetCalendarShineEnabled(bool enabled)
	{
		NGUITools.SetActive(calendarShine, enabled);
	}
}
