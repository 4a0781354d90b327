/*
 * Scene-wide access point for pinata state, found in the scene on first use. It loads the pinata
 * config, reads the saved cooldown end time, derives the playable level from how much of the
 * needed material the stock holds, and opens the pinata, friends-resources, viral or notice
 * windows. StartGame sets the next cooldown and takes that level's material, and GetSaveData
 * returns the cooldown for saving. Initialization must run first, since most members read
 * pinataData.
 */
using System;
using UnityEngine;

public class PinataGameManager : MonoBehaviour
{
	private static PinataGameManager _instance;
	public static PinataGameManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PinataGameManager>();
			}
			return _instance;
		}
	}

	private const int PinataCutsceneQid = 207;

	private int pinataLevel;

	public int PinataLevel
	{
		get {
			// Recomputed from stock on every read, so spending material changes the level.
			GetPinataLevel();
			return pinataLevel;
		}
		private set {
			pinataLevel = value;
		}
	}

	public bool CanPlay
	{
		get
		{
			if (PinataLevel == -1)
				return false;
			// Playable only when some level is affordable and the current time is past the saved
			// cooldown end.
			return UnixTime.instance.GetNowTime() > cooldownEndTime;
		}
	}

	public int PinataCapacity
	{
		get
		{
			if (PinataLevel == -1)
				return 0;
			return pinataData.pinataLevels[PinataLevel].capacity;
		}
	}

	private const int viralActionID = 1;

	private int cooldownEndTime;

	private bool _isFirstStart;
	void Start()
	{
	}

	private void SwitchPinataButtonEnabled()
	{
		if (InterfaceManager.instance.PinataBttn == null)
		{
			Debug.LogError("PinataBttn reference is null");
			return;
		}

		// A zero quest id is taken to mean the config was not loaded.
		if (pinataData.questId == 0)
		{
			Debug.LogError("PinataData is not loaded");
			return;
		}

		int pinataQuestId = pinataData.questId;

		if (QuestManager.instance.questDataDictionary.ContainsKey(pinataQuestId))
		{
			InterfaceManager.instance.PinataBttn.SetActive(true);
		}
		else
		{
			InterfaceManager.instance.PinataBttn.SetActive(false);
		}
	}

	public int CooldownEndTime {
		get {
			return cooldownEndTime;
		}
	}

	public GameDataModel.PinataDataModel pinataData { get; private set; }
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
		}
	}

	public void OpenPinataWindow()
	{
		if (pinataData == null)
			return;

		if (ResourcesFromFriendsManager.instance.IsResourcesAvalible())
		{
			// When friends' resources are waiting, their window shows first and the pinata window
			// opens when it closes.
			System.Action a = () => {
				WindowManager.instance.ClearQueue();
				WindowManager.instance.AddWindowToQueue(WindowUtility.pinataWindow, WindowPriority.High, null);
			};

			WindowManager.instance.ClearQueue();
			WindowManager.instance.AddWindowToQueue(WindowUtility.resourcesFromFriendsWindow, WindowPriority.High, new System.Collections.Hashtable {
				{ "onClose", a }
			});
		}
		else
		{
			WindowManager.instance.ClearQueue();
			WindowManager.instance.AddWindowToQueue(WindowUtility.pinataWindow, WindowPriority.High, null);
		}
		// The cutscene plays only when no pinata save was found or it failed to load.
		if(_isFirstStart)
			CutsceneController.CreateAndStartCutscene(PinataCutsceneQid);
	}

	public void OpenFriendsViralWindow()
	{
		if (NetworkManager.checkInternetQuick())
		{
			Debug.Log(FacebookManager.IsLoggedToFB);
			if (FacebookManager.IsLoggedToFB)
			{
				WindowManager.instance.ClearQueue();
				WindowManager.instance.AddWindowToQueue(WindowUtility.friendsViralWindow, WindowPriority.High, new System.Collections.Hashtable {
				{ "actID", viralActionID }
			});
			}
			else
			{
				WindowManager.instance.ClearQueue();
				WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.OverOtherWindows, null);
			}
		}
		else
		{
			WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows, null);
		}
	}

	public void Initialization()
	{
		LoadData();
		if (pinataData == null)
			return;

		GetPinataLevel();
		LoadSave();
	}

	private void LoadData()
	{
		pinataData = GameData.GetModel<GameDataModel.PinataDataModel>();
	}

	private void LoadSave()
	{
		try {
			if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("Pinata"))
			{
				// The key's presence marks a previous play; without it cooldownEndTime keeps its
				// current value.
				cooldownEndTime = int.Parse(SceneGameDataManager.instance.userJsonFile["Pinata"].ToString());
				_isFirstStart = false;
			}
			else
			{
				_isFirstStart = true;
			}
		}
		catch {
			// A parse failure is handled as a first start.
			Debug.LogError("Cant Load Pinata Save");
			_isFirstStart = true;
		}
	}

	public void EndGame()
	{
	}

	public void StartGame()
	{
		cooldownEndTime = (UnixTime.instance.GetNowTime() + pinataData.coldawnTime);
		// PinataLevel is recomputed here, just before the material for that level is taken.
		Stock.instance.Take(pinataData.needSid, pinataData.pinataLevels[PinataLevel].needMaterialCount, null);
	}

	public int GetSaveData()
	{
		return cooldownEndTime;
	}

	private void GetPinataLevel()
	{
		int materialCount = Stock.instance.GetMaterialCount(pinataData.needSid);
		pinataLevel = -1;
		// No break: the last index in array order whose cost fits wins, e.g. costs 10, 20, 40 with
		// 25 in stock give level 1; with less than every cost it stays -1.
		for (int i = 0; i < pinataData.pinataLevels.Length; i++)
		{
			if (pinataData.pinataLevels[i].needMaterialCount <= materialCount)
			{
				pinataLevel = i;
			}
		}
	}
}
