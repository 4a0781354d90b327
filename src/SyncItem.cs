/*
 * Shows one saved game entry in the sync window: name, level, gems, coins and save date, plus a
 * button styled by whether the entry's version is valid. Start finds the GameSyncWindow and sets
 * up the tap tips. Initialization fills the labels, keeps the device id and validity flag, then
 * styles the button. Choose either writes this entry's device id to the window and moves the
 * highlight to this entry, or, for an invalid version, queues a simple message window.
 */
using UnityEngine;
using System.Collections;
using System;

public class SyncItem : MonoBehaviour
{
	public UILabel name;
	public UILabel level;
	public UILabel gemsCount;
	public UILabel coinsCount;

	public UILabel buttonLabel;
	public GameObject shine;
	public UILabel timeLabel;
	public UISprite buttonBack;
	public UISprite back;
	public ClickTipOnCollider gemsTip;
	public ClickTipOnCollider coinsTip;
	public ClickTipOnCollider expTip;

	private string deviceId;
	private bool isValidVersion;
	private GameSyncWindow gameSyncWindow;

	void Start()
	{
		gameSyncWindow = WindowManager.instance.GetWindow(WindowUtility.gameSyncWindow) as GameSyncWindow;
		timeLabel.GetComponent<ClickTipOnCollider>().InitializationPhoto(gameSyncWindow.gameObject, "Date");
		gemsTip.Initialization(gemsCount.gameObject, 3, false, false, null);
		coinsTip.Initialization(coinsCount.gameObject, 2, false, false, null);
		expTip.Initialization(level.gameObject, 1, false, false, null);
	}

	public void Initialization(int level, int exp, int gemsCount, int coinsCount, string name, int time, string deviceId, bool validVersion)
	{
		buttonLabel.text = Lang.localeDictionary["flash:1382952379978"];
		this.name.text = name;
		this.level.text = level.ToString();
		this.gemsCount.text = gemsCount.ToString();
		this.coinsCount.text = coinsCount.ToString();		
		this.isValidVersion = validVersion;

		// This raw number is only a placeholder, since both branches below overwrite the label.
		timeLabel.text = time.ToString();
		this.deviceId = deviceId;
		// A time of zero means there is no save date. Other values are read as Unix seconds and
		// shown as year/month/day without zero padding, so single-digit months and days appear as
		// one digit.
		if (time == 0)
		{
			back.spriteName = "PaperBacking";
			timeLabel.text = Lang.localeDictionary["flash:1482919009899"];
		}
		else
		{
			back.spriteName = "PaperBacking";
			DateTime dt = UnixTime.instance.DateTimeFromUnixTime(time);
			timeLabel.text = dt.Year + "/" + dt.Month + "/" + dt.Day;
		}
		SetItemValidOrNot();
	}

	private void SetItemValidOrNot()
	{
		if (isValidVersion)
		{
			buttonBack.spriteName = "YellowBttn50";
			buttonBack.GetComponentInParent<UIButton>().normalSprite = "YellowBttn50";
			buttonLabel.effectColor = new Color32(159, 99, 0, 255);
		}
		else
		{
			buttonBack.spriteName = "GreenBttn50";
			buttonBack.GetComponentInParent<UIButton>().normalSprite = "GreenBttn50";
			buttonLabel.effectColor = new Color32(135, 135, 135, 255);
		}
	}	

	public void Choose()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (isValidVersion)
		{
			// Only valid-version entries set the window's choosedItemId. Invalid entries only show
			// the message and never change the selection.
			gameSyncWindow.choosedItemId = deviceId;
			MakeShine();
		}
		else
		{
			Hashtable hash = new Hashtable();
			hash.Add("title", Lang.localeDictionary["flash:1382952379725"]);
			hash.Add("message", Lang.localeDictionary["flash:1478012605529"]);
			hash.Add("incomeSprite", string.Empty);
			WindowManager.instance.AddWindowToQueue(WindowUtility.simpleWindow, WindowPriority.Normal, hash);
		}
	}

	private void MakeShine()
	{
		// Turns off the highlight on every SyncItem under the grid, then turns on this one's, so
		// only this entry stays lit among the grid's items.
		SyncItem[] shines = gameSyncWindow.grid.GetComponentsInChildren<SyncItem>() as SyncItem[];
		foreach (SyncItem data in shines)
		{
			NGUITools.SetActive(data.shine, false);
		}
		NGUITools.SetActive(shine, true);
	}
}
