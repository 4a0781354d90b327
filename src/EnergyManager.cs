/*
 * Regenerates material 4 from Stock over time, granting one unit for each full _delay seconds
 * since lastGetTime, capped at the room left below energyLimit. LoadEnergy restores the saved
 * timestamp. Start sets the period, counts leftTime down on Timer ticks and calls AddEnergy at
 * zero. AddEnergy also runs once two seconds after Start and on the first server time sync after a
 * pause.
 */
using System.Collections;
using UnityEngine;

public class EnergyManager : MonoBehaviour
{
	private static EnergyManager _instance;

	public int leftTime;

	private const int ENERGY_COUNT = 1;

	private int _delay = 180;

	private int TIME_FOR_ONE = 60;

	public static EnergyManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<EnergyManager>();
			}
			return _instance;
		}
	}

	public int lastGetTime { get; private set; }

	public void LoadEnergy()
	{
		lastGetTime = int.Parse(SceneGameDataManager.instance.userJsonFile["energy"].ToString());
		CheckTime();
	}

	/// <summary>
	/// A non-positive saved time counts as none, so counting starts from now.
	/// </summary>
	private void CheckTime()
	{
		if (lastGetTime <= 0)
		{
			lastGetTime = UnixTime.instance.GetNowTime();
		}
	}

	private void AddEnergy()
	{
		int nowTime = UnixTime.instance.GetNowTime();
		// Example with _delay 60: 150 seconds elapsed gives 2 periods with 30 left over. If only 1
		// unit of room remains, 1 is added, and lastGetTime becomes now minus 30, so the partial
		// period carries over. With under one period elapsed, nothing changes.
		int num = nowTime - lastGetTime;
		int num2 = num % _delay;
		int num3 = num / _delay;
		if (num3 > 0)
		{
			int num4 = Stock.instance.energyLimit - Stock.instance.GetMaterialCount(4);
			if (num4 > 0)
			{
				if (num3 > num4)
				{
					num3 = num4;
				}
				Stock.instance.Add(4, num3);
			}
			lastGetTime = nowTime - num2;
			leftTime = _delay;
		}
	}

	private void Start()
	{
		CheckTime();
		Timer.OnTick += Tick;
		// The 180 initializer is replaced by TIME_FOR_ONE here, so a period is 60 seconds.
		_delay = TIME_FOR_ONE;
		leftTime = _delay;
		StartCoroutine(DelayedAddenenergy());
	}

	private IEnumerator DelayedAddenenergy()
	{
		yield return new WaitForSeconds(2f);
		AddEnergy();
	}

	private void Tick()
	{
		leftTime--;
		if (leftTime <= 0)
		{
			AddEnergy();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			UnixTime.OnServerTimeSync += SyncAddEnergy;
		}
	}

	private void SyncAddEnergy()
	{
		AddEnergy();
		// Unsubscribing here makes each pause trigger at most one sync-driven grant.
		UnixTime.OnServerTimeSync -= SyncAddEnergy;
	}

	private void OnDestroy()
	{
		Timer.OnTick -= Tick;
	}
}
