/*
 * Tracks game quests: it loads saved quest progress, counts reported game actions against quest
 * missions, completes quests, pays their rewards and opens the quests that follow them. An action
 * enters through CheckAction and raises the mission counters of matching open quests. The
 * CheckQuestComplete coroutine then compares those counters with each mission's need and calls
 * CompleteQuest, which pays bonuses, queues windows and calls OpenChildQuests to start the
 * children. openQuests holds only open quests, while questDataDictionary holds every recorded
 * quest, open or finished. A quest therefore counts as complete when it is in the dictionary but
 * not in the list. LoadQuests must run first, because it fetches the quest data model and the
 * index that most other methods read.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using SaveManagerNamespace;

public class QuestManager : MonoBehaviour
{
	private const float stepWaitWindowTime = 0.25f;
	private const float maxWaitWindowTime = 5f;
	/// <summary>
	/// Cached instance, filled on first access by the instance getter.
	/// </summary>
	private static QuestManager _instance;


	/// <summary>
	/// Looks up the scene's QuestManager on first use and caches it; stays null while no such
	/// object exists.
	/// </summary>
	public static QuestManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<QuestManager>();
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Open quests only; new ones go in at index 0, so the newest quest comes first.
	/// </summary>
	public List<QuestItemData> openQuests;
	public event EventHandler<MissionEventArgs> MissionCompleteEvent;
	public event EventHandler<QuestEventArgs> NoneMissionsQuestAddEvent;
	public event EventHandler<QuestEventArgs> NoneMissionsQuestCloseEvent;

	/// <summary>
	/// Every recorded quest, open or finished, keyed by quest ID. Entries are kept after
	/// completion, and the opening methods check this dictionary so they never reopen a quest.
	/// </summary>
	public Dictionary<int, QuestItemData> questDataDictionary = new Dictionary<int, QuestItemData>();
	public static event Action OnNewQuestAdded;

	[SerializeField] private string needOpenQuest;

	private GameDataModel.QuestIndexDataModels questsIndex;
	/// <summary>
	/// Quest IDs flagged as new with an update. OpenChildQuests copies the flag from a parent to
	/// its children.
	/// </summary>
	private List<int> newUpdateQuestsID = new List<int>();
	private GameDataModel.QuestDataModel questDataModel;
	private JsonData _userQuests;
	/// <summary>
	/// Holds one cutscene quest ID found at load; a later match in the same load overwrites an
	/// earlier one.
	/// </summary>
	private int qIdCutscene;
	/// <summary>
	/// Dialog quests waiting to be shown together by OpenDialogQuestsIfNeed.
	/// </summary>
	private List<int> newDialogQuests = new List<int>();
	private Dictionary<int, int> questsSortingOrder = new Dictionary<int, int>();

	/// <summary>
	/// Counts down from 300, so the first quest sorted gets 299 and the next gets 298.
	/// </summary>
	private int questOrder = 300;
	private const int CHAPTER_START = 2;
	private const int CHAPTER_END = 4;
	private const int CHAPTER_STORY = 6;
	private const int CUT_SCENE = 8;
	private const int DIALOG = 1;
	private const int minStartLevel = 3;
	private List<int> newQuestsMarked = new List<int>();

	/// <summary>
	/// Records the delay of the most recent CheckQuestComplete run.
	/// </summary>
	public float currentQuestCompleteDelay = 0f;

	/// <summary>
	/// Raises the event only when it has subscribers, because invoking a null delegate throws.
	/// </summary>
	public void CallNoneMissionsQuestAddEvent(object obj, QuestEventArgs eventArgs)
	{
		if(NoneMissionsQuestAddEvent != null)
			NoneMissionsQuestAddEvent(obj, eventArgs);
	}

	public void CallNoneMissionsQuestCloseEvent(object obj, QuestEventArgs eventArgs)
	{
		if(NoneMissionsQuestCloseEvent != null)
			NoneMissionsQuestCloseEvent(obj, eventArgs);
	}

	void Start()
	{
	}



	/// <summary>
	/// Reports a game action. controller and _event select quest IDs from the index, sID must be
	/// among a mission's targets, and count is added to that mission's counter. Any failure in the
	/// index lookup is logged and the action is dropped. Each matching mission adds its quest to
	/// the check list, so a quest can appear more than once.
	/// </summary>
	public void CheckAction(string controller, string _event, int sID, int count = 1, float delay = 0.5f)
	{
		List<int> questsForChecking = new List<int>();

		try
		{
			int[] questList = questsIndex.GetControllerData(controller).GetEventQuests(_event);
			for(int i = 0; i < questList.Length; ++i)
			{
				if(IsOpenQuest(questList[i]))
				{
					questsForChecking.Add(questList[i]);
				}
			}
		}
		catch
		{
			Debug.LogWarning("Check quest error " + controller + " " + _event);
			return;
		}

		List<int> questsForCompleteChecking = new List<int>();

		// The current world name must parse as an integer, or int.Parse throws.
		int worldId = int.Parse(WorldManager.instance.currentWorldName);

		foreach(int qId in questsForChecking)
		{
			bool questAvailableInWorld = questDataModel.QuestAvailableInWorld(qId, worldId);
			if (!questAvailableInWorld) continue;

			List<GameDataModel.QuestData.MissionData> missionsData = questDataModel.GetMissions(qId);
			foreach(GameDataModel.QuestData.MissionData item in missionsData)
			{
				if(_event != item.mis_event)
					continue;

				if(item.target.Contains(sID))
				{
					questsForCompleteChecking.Add(qId);
					// Cannot be null here, because questsForChecking keeps only open quests.
					QuestItemData openQuest = GetOpenQuest(qId);

					openQuest.missionAndCount[item.ID] += count;
					

				}
			}
		}

		StartCoroutine(CheckQuestComplete(questsForCompleteChecking,delay));
	}

	/// <summary>
	/// Coroutine that settles quests whose counters changed. Missions are read in key order, and
	/// the first unmet mission stops the check for that quest. When a quest is listed twice, the
	/// second pass finds it already closed and skips it, since CompleteQuest removes it from
	/// openQuests.
	/// </summary>
	public IEnumerator CheckQuestComplete(List<int> changedQuests, float delay = .2f) {
		currentQuestCompleteDelay = delay;

		foreach(int qId in changedQuests)
		{
			QuestItemData openQuest = GetOpenQuest(qId);
			if (openQuest == null)
				continue;

			Dictionary<int, int> qData = openQuest.missionAndCount;

			bool questIsComplete = true;


			// The keys are copied because qData is written inside the loop, and changing a
			// dictionary while enumerating its keys throws.
			List<int> keyList = new List<int>(qData.Keys);
			foreach(int key in keyList)
			{
				List<GameDataModel.QuestData.MissionData> data = questDataModel.GetMissions(qId).OrderBy(
					item => item.ID).ToList();
				// Mission keys act as 1-based positions in the ID-sorted mission list, so key 2
				// reads the second mission's need.
				if (data[key-1].need <= qData[key])
				{

					// 999999 marks a mission as already reported. Example: with need 3 and count 3
					// the event fires and the counter becomes 999999; a later pass finds 999999 >=
					// 3 and stays silent.
					if(qData[key] < 999999)
					{

						var evt = MissionCompleteEvent;
						if (evt != null) evt(this, new MissionEventArgs{QuestID = qId, MissionID = key});
					}

					qData[key] = 999999;
				}
				else
				{
					questIsComplete = false;
					break;
				}   
			}

			if(questIsComplete)
			{
				// The wait comes before each completion, so several quests finishing together are
				// spaced delay seconds apart.
				yield return new WaitForSeconds(delay);
				CompleteQuest(qId);
			}
		}
		// Runs after the loop so dialog quests opened by completions show in one window.
		OpenDialogQuestsIfNeed();
	}

	/// <summary>
	/// Closes an open quest; a call for a quest that isn't open does nothing. Positive bonus values
	/// are given to the player and the others are taken from stock. For example, {"5": 10, "7": -3}
	/// adds 10 of item 5 and removes 3 of item 7.
	/// </summary>
	public void CompleteQuest(int qId)
	{
		if (!IsOpenQuest(qId))
			return;
		
		Dictionary<int, int> bonus = new Dictionary<int, int>(), paidBonus = new Dictionary<int, int>();
		GameDataModel.QuestData questData = questDataModel.GetQuest(qId);
		DictString_Int rewardData = questData.bonus;
		foreach (var reward in rewardData)
		{
			int key = int.Parse(reward.Key);
			int value = reward.Value;
			if (value > 0) bonus.Add(key, value);
			else paidBonus.Add(key, Mathf.Abs(value));
		}
		Stock.instance.AddAll(bonus);
		Stock.instance.RemoveAllFromStock(paidBonus);

		// Removes the quest from openQuests before subscribers are told, so IsComplete already
		// returns true for it inside OnQuestComplete handlers.
		QuestItemData openQuestData = ExtractQuestData(qId);

		questDataDictionary[qId] = openQuestData;

		OnQuestCompete(qId, openQuestData);

		Hashtable data = new Hashtable { { "id", qId }, { "bonuses", bonus } };

		int questType = questDataModel.GetQuest(qId).type;
		// Cutscene quests and tutorial worlds show no reward window. In the teach phase, the
		// window is queued only while buttons accept clicks.
		if (questType != CUT_SCENE && !WorldManager.instance.IsTutorial)
		{	
			if (WorldManager.instance.IsTeachPhase)
			{
				if (UIButton.canBeClicked)
				{		
					WindowManager.instance.ClearQueue();
					WindowManager.instance.AddWindowToQueue(WindowUtility.questRewardWindow, WindowPriority.High, data);
				}
			}
			else
			{
				// A waiting dialog window keeps the queue, so newly opened dialog quests are not
				// lost behind the reward window.
				if (!WindowManager.instance.IsWindowInQueue(WindowUtility.questDialogWindow))
				{
					WindowManager.instance.ClearQueue();
				}

				WindowManager.instance.AddWindowToQueue(WindowUtility.questRewardWindow, WindowPriority.High, data);
			}
		}


		foreach (var item in bonus) MakeFly(item.Key, item.Value);

		// Children open after the reward window is queued, so their windows come after it.
		OpenChildQuests(qId);

		SalesManager.Instance.UpdateOffers();

		TrySpawnRewardUnits(questData);
	}

	/// <summary>
	/// Places each reward unit on a free grid node near its configured position. When no free node
	/// is found it uses the configured position itself, and any other search result is only logged.
	/// </summary>
	private void TrySpawnRewardUnits(GameDataModel.QuestData data)
	{
		if(data.rewardUnits != null && data.rewardUnits.Count>0)
		{
			foreach(var reward in data.rewardUnits)
			{
				var nodeResult = FreeNodeSearching.NodeFinder.FindFreeNode(Island.CurrentIsland.grid, reward.positionInGrid);
				if(nodeResult.Result.Equals(FreeNodeSearching.SearchResult.Success))
				{
					UnitsCreator.CreateUnit(reward.SID, nodeResult.Position);
				}

				else if(nodeResult.Result.Equals(FreeNodeSearching.SearchResult.NotFound))
				{
					UnitsCreator.CreateUnit(reward.SID, reward.positionInGrid);
				}
				else
				{
					CustomLogger.DebugLogger.Error(this, "Unit spawn error! " + nodeResult.Result);
				}
				
			}
		}
	}

	/// <summary>
	/// Stamps the finish time and the user's level on the open quest's record, then drops it from
	/// openQuests. The same object stays in questDataDictionary; LoadQuests treats a finish value
	/// above zero as completed.
	/// </summary>
	QuestItemData ExtractQuestData(int qId)
	{
		QuestItemData qData = GetOpenQuest(qId);

		int finish = UnixTime.instance.GetNowTime();
		qData.finish = finish;

		int userLevel = UserManager.instance.userLevel;
		qData.level = userLevel;

		RemoveOpenQuest(qId);
		return qData;
	}

	private void OnQuestCompete(int qId, QuestItemData questData)
	{
		QuestEventArgs e = new QuestEventArgs();	
		e.InitializeQuestArgs(qId, questData);

		OnQuestComplete.Invoke(this, e);
	}

	/// <summary>
	/// Starts with an empty handler, so Invoke needs no null check.
	/// </summary>
	public static event EventHandler<QuestEventArgs> OnQuestComplete = delegate { };

	/// <summary>
	/// Spawns flying reward items under OverDepthItems. The number spawned comes from
	/// TreasuresManager.FindDropCount(count), not directly from count, and each item starts its own
	/// boom coroutine.
	/// </summary>
	private static void MakeFly(int id, int count)
	{
		OverDepthItems.instance.SetActive(true);

		int fCount = TreasuresManager.instance.FindDropCount(count);

		for(int i = 0; i < fCount; ++i)
		{
			GameObject dropObj = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
			dropObj.GetComponent<CollectedItem>().sid = id;
			dropObj.GetComponent<CollectedItem>().achievement = false;

			dropObj.transform.position = new Vector3(-100, 0, 0);
			CollectedItem collectedItem = dropObj.GetComponent<CollectedItem>();
			collectedItem.StartCoroutine(collectedItem.boom(false, Vector3.zero, 1.5f));

			OverDepthItems.instance.LastObjectSpawned(dropObj);
		}
	}

	//Добавление дочернего квеста
	public void OpenChildQuests(int qId)
	{

		// Scans every quest definition for children of qId that have no record yet and whose
		// update is enabled. A child with no missions is handled at once and then opens its own
		// children by recursion. A child with missions is opened with counters that may be
		// prefilled from the current game state.
		GameDataModel.UpdateDataModels updateData = GameData.GetModel<GameDataModel.UpdateDataModels>();
		Dictionary<int,int> newQuests = new Dictionary<int,int>();

		// When the parent was flagged as new with an update, each child opened here gets the flag
		// too.
		bool tmpUpdate = newUpdateQuestsID.Contains(qId);

		for(int i=0; i< questDataModel.GetCount();i++)
		{
			GameDataModel.QuestData quest = questDataModel._questData[i];
			if(IsOpenQuest(quest.ID) || questDataDictionary.ContainsKey(quest.ID))
				continue;
			if(quest.parentID == qId)
			{
				bool updateCheck = updateData.IsUpdateEnable(quest.update);

				if(!updateCheck)
					continue;

				if(quest.missions.Count == 0)
				{
					int tempId = quest.ID;
					int type = quest.type;
					Dictionary<int,int> missionAndCount = new Dictionary<int, int>();

					QuestItemData item = new QuestItemData(0,missionAndCount,tempId);

					// Chapter start, chapter end and story quests only queue windows or pay
					// bonuses; they are not added to openQuests or questDataDictionary.
					switch (type)
					{
						case CHAPTER_START:
							CheckChapterStart(tempId);
							break;
						case CHAPTER_END:
							CheckChapterEnd(tempId);
							break;
						case CHAPTER_STORY:
							CheckChapterStory(tempId);
							break;
						case CUT_SCENE:
							openQuests.Insert(0,item);
							questDataDictionary.Add(tempId,item);
							OpenDialogQuestsIfNeed();
							StartCoroutine(BeginCutSceneCoro(tempId));
							// continue skips the update flag and the recursion below, so a
							// cutscene quest's children are not opened here.
							continue;
						case DIALOG:
						default:
							newDialogQuests.Add(tempId);
							openQuests.Insert(0,item);
							questDataDictionary.Add(tempId,item);
							break;
					}

					if(tmpUpdate)
						newUpdateQuestsID.Add(quest.ID);
						
					OpenChildQuests(quest.ID);
				}
				else
				{
					Dictionary<int, int> missionAndCount = new Dictionary<int, int>();
					int checScore = 0;
					foreach(GameDataModel.QuestData.MissionData item in quest.missions )
					{
						try
						{
							missionAndCount.Add(item.ID, 0);
						}
						catch(Exception e)
						{
							Debug.LogError(e.ToString());
							Debug.LogError(missionAndCount.Count);
						}

						// Only missions with score 1 are prefilled, and they read target[0] as
						// their single target.
						if(item.score == 1)
						{
							int target = item.target[0];
							switch(item.mis_event)
							{
							case "":
								break;

							case "instance":
								// Any existing unit counts as met here, whatever the need;
								// CheckQuestComplete still compares the counter with need later.
								if (UnitsManager.instance.GetCount(target) > 0)
								{
									missionAndCount[item.ID] = UnitsManager.instance.GetCount(target);
									checScore++;
								}
								break;

							case "upgrade":
								if (UnitsManager.instance.GetCount(target) > 0)
								{
									var targetUnits = UnitsManager.instance.FindAllBySid(target);
									foreach (var unit in targetUnits)
									{
										if(unit.sid == target)
										{
											// Adds the levels of all units with this sid. Example:
											// units at levels 2 and 3, with one of them upgrading,
											// give 2 + 3 + 1 = 6.
											missionAndCount[item.ID] += unit.unitLevel;
											// if up in processing => yes, temporary add a lv to help easy create quest mission
											if (unit.upgrade > 0) missionAndCount[item.ID]++;
										}
									}
									if (missionAndCount[item.ID] >= item.need) checScore++;
								}
								break;

							case "zone":
								if (!WorldManager.instance.IsTreasureIslandWorld)
								{
									if (Island.CurrentIsland.IsOpenZoneSid(target)) missionAndCount[item.ID]++;
									if (missionAndCount[item.ID] >= item.need) checScore++;
								}
								break;


							case "facebook":
								if (item.mis_controller == "social")
								{
									int fbMiss = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.NeedConnectFb);
									if (fbMiss == 1) missionAndCount[item.ID]++;

									if (missionAndCount[item.ID] >= item.need) checScore++;
								}
								break;

							case "rate":
								if (item.mis_controller == "social")
								{

									int rateMiss = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.ClickRateButton);
									if (rateMiss == 1) missionAndCount[item.ID]++;

									if (missionAndCount[item.ID] >= item.need) checScore++;
								}
								break;

							case "state":
								if (WorldManager.instance.currentWorldName == target.ToString())
								{
									missionAndCount[item.ID]++;
									if (missionAndCount[item.ID] >= item.need) checScore++;
								}
								break;
							}

						}
					}

					// When every mission is already met, the quest goes to checkWhenClose and can
					// complete right away.
					if (checScore == quest.missions.Count)
						newQuests.Add(quest.ID, quest.ID);

					SoundManager.Instance.PlaySingle("NewQuest");
					QuestItemData item2 = new QuestItemData(0,missionAndCount, quest.ID);
					openQuests.Insert(0,item2);
					// Dictionary.Add throws if the ID is already recorded, for example a completed
					// quest whose parent completes again. The check above skips quests that are
					// already recorded, open or completed.
					questDataDictionary.Add(quest.ID,item2);

					AddQuestToNewMarked(quest.ID);
					AddQuestToSortingDictionary(quest.ID);

					if(OnNewQuestAdded != null)
						OnNewQuestAdded();

					if(tmpUpdate)
						newUpdateQuestsID.Add(quest.ID);
				}
			}
		}

		// Quests opened already met are checked with the default delay of CheckQuestComplete.
		checkWhenClose(new List<int>(newQuests.Keys));
	}

	private void checkWhenClose(List<int> list)
	{
		if(list != null && list.Count > 0)
		{
			StartCoroutine(CheckQuestComplete(list));
		}
	}
	// Добавляет квесты в лист для квестового окна
	private void OpenDialogQuestsIfNeed()
	{
		if (newDialogQuests.Count == 0) return;

		// The window gets a copy because newDialogQuests is cleared right after, and clearing a
		// shared list would empty the window's data.
		Hashtable data = new Hashtable();
		List<int> newQuestsInfo = new List<int>();
		newQuestsInfo.AddRange(newDialogQuests);
		data.Add("dialogQuests", newQuestsInfo);

		WindowManager.instance.AddWindowToQueue(WindowUtility.questDialogWindow, WindowPriority.Low, data);
		newDialogQuests.Clear();
	}

	/// <summary>
	/// Returns true when any quest whose parent is key has an entry in the saved user quests.
	/// </summary>
	private bool checkQuest (string key) 
	{
		int tempImt = int.Parse(key);
		List<string> newqst = new List<string>();
		foreach (var qst in questDataModel._questData) 
		{
			if (qst.parentID == tempImt) 
			{
				newqst.Add(qst.ID.ToString());
			}
		}

		var questList = new List<string>(_userQuests.Keys);
		return newqst.Any(t1 => questList.Any(t => t1 == t));


	}
	/// <summary>
	/// Starts the cutscene once the window queue is empty. The queue is polled every 0.25 s. After
	/// 5 s, or 20 polls, the queue is cleared and the cutscene goes ahead, unless a dialog or daily
	/// bonus window is open, in which case it keeps waiting with no limit.
	/// </summary>
	IEnumerator BeginCutSceneCoro(int qid)
	{
		yield return null;
		// Destroys an object named Cutscene left by an earlier run, since each run creates one
		// under that name.
		Destroy(GameObject.Find("Cutscene"));
		WaitForSeconds waitStep = new WaitForSeconds(stepWaitWindowTime);
		float waitTime = 0;
		while (!WindowManager.instance.IsQueueEmpty())
		{
			yield return waitStep;
			waitTime += stepWaitWindowTime;

            bool currentDialogueWindow = WindowManager.instance.IsWindowOpen(WindowUtility.questDialogWindow);
            bool currentEverydayBonusWindow = WindowManager.instance.IsWindowOpen(WindowUtility.everydayBonusWindow);
            if (waitTime >= maxWaitWindowTime)
			{
                if (!currentDialogueWindow && !currentEverydayBonusWindow)
                {
                    Debug.Log("сцена не дождалась закрытия окна");
                    WindowManager.instance.ClearQueue();
                    break;
                }
                else
                {
                    Debug.Log("окно диалога долго не закрывается");
                }
			}
		}

		GameObject go = new GameObject("Cutscene");
		// The controller is added only when SetqID accepts the quest.
		if (CutsceneController.SetqID(qid))
		{
			CutsceneController cs = go.AddComponent<CutsceneController>();
		}
    }

	/// <summary>
	/// True only for open quests that are available in the current world.
	/// </summary>
	public bool ShowThisQuestInThisWorld(int qId)
	{
		int hubWorldId = int.Parse(WorldManager.instance.currentWorldName);

        bool show = false;
		if(IsOpenQuest(qId))
			show = questDataModel.QuestAvailableInWorld(qId, hubWorldId);
		
		return show;
	}


	/// <summary>
	/// Rebuilds quest state from the user save. It loads the quest index, the saved new-quest marks
	/// and the quest model, records every saved quest, and puts the unfinished ones in openQuests.
	/// An open cutscene quest shown in this world waits for LoadManager's cutscene request. Quest
	/// children missing from the save are opened last.
	/// </summary>
	public void LoadQuests()
	{
		// Deferred by 0.7 s, so the visit action is reported after this load has filled the index
		// and the open list.
		Invoke("CheckTerritoryQuestsComplete", 0.7f);
		ReadQuestsControllers();
		ReadNewMarkedQuests();
		questDataModel = GameData.GetModel<GameDataModel.QuestDataModel>();

		openQuests = new List<QuestItemData>();

		_userQuests = SceneGameDataManager.instance.userJsonFile["quests"];
		foreach (string qId in _userQuests.Keys)
		{
			int newQId = int.Parse(qId);

			JsonData questInfo = _userQuests[newQId.ToString()];
			Dictionary<int, int> missionAndCount = LoadMissionAndCount(questInfo);

			int finished = LoadFinished(questInfo);
			int userLevel = LoadUserLevel(questInfo);

			QuestItemData item = new QuestItemData(finished, missionAndCount, userLevel, newQId);
			questDataDictionary.Add(newQId, item);

			if (finished > 0)
				continue;

			openQuests.Insert(0, item);

			if (!ShowThisQuestInThisWorld(newQId))
				continue;

			if (questDataModel.Contains(newQId) && newQId != 26)//26 фикс спец квест клубники
			{		
				int type = questDataModel.GetQuest(newQId).type;
				// 8 is the CUT_SCENE type value.
				if (type != 8)
					continue;

				qIdCutscene = newQId;
				LoadManager.OnRequestCutscene += BeginCutSceneDelayed;
			}
		}

		CheckForNewUpdateQuest();
	}

	private void BeginCutSceneDelayed()
	{
		LoadManager.OnRequestCutscene -= BeginCutSceneDelayed;
		StartCoroutine(BeginCutSceneCoro(qIdCutscene));
	}


	/// <summary>
	/// Finds quests with no record whose parent is recorded and completed, and opens the parent's
	/// children. A parent with several such children is passed more than once; the later calls skip
	/// children that are already recorded.
	/// </summary>
	private void CheckForNewUpdateQuest()
	{
		for(int i = 0; i < questDataModel._questData.Length; ++i)
		{
			int parentId = questDataModel._questData[i].parentID;
			int qId = questDataModel._questData[i].ID;

			//if questDataDictionary already has info about quest, skip checking
			if(questDataDictionary.ContainsKey(qId))
				continue;

			//if questDataDictionary has info about quest parent, check if quest already open
			if(questDataDictionary.ContainsKey(parentId))
			{
				//if parent quest is complete, and child is not - open child quest
				if(!IsOpenQuest(parentId))
                {

					OpenChildQuests(parentId);
                   
                }
					
			}
		}
	}

	/// <summary>
	/// Reads mission counters in either saved layout: a nested missionAndCount object, or numeric
	/// keys at the top level of the quest entry. Example: {"1": 3, "2": 0, "finish": 0} gives {1:
	/// 3, 2: 0}, because non-numeric keys are skipped.
	/// </summary>
	Dictionary<int, int> LoadMissionAndCount(JsonData questInfo)
	{
		Dictionary<int, int> missionAndCount = new Dictionary<int, int>();

		if (questInfo.Keys.Contains("missionAndCount"))
		{
			foreach (string missionId in questInfo["missionAndCount"].Keys)
			{
				missionAndCount.Add(int.Parse(missionId), int.Parse(questInfo["missionAndCount"][missionId].ToString()));
			}
		}
		else
		{
			foreach (KeyValuePair<string, JsonData> entry in questInfo.Cast<KeyValuePair<string, JsonData>>())
			{
				int newKey;
				bool isNewKeyNum = int.TryParse(entry.Key, out newKey);

				if (!isNewKeyNum)
					continue;

				int count = int.Parse(entry.Value.ToString());			

				missionAndCount.Add(newKey, count);
			}
		}

		return missionAndCount;
	}

	/// <summary>
	/// Reads the finish time from the key finish, or from finished when finish is absent.
	/// </summary>
	static int LoadFinished(JsonData questInfo)
	{
		string finishKey = "finish";
		if (!questInfo.Keys.Contains("finish"))
			finishKey = "finished";

		string finishStr = questInfo[finishKey].ToString();
		int finish = int.Parse(finishStr);

		return finish;
	}

	static int LoadUserLevel(JsonData questInfo)
	{
		// Saves without a level key load as level 0.
		int userLevel = questInfo.Keys.Contains("level")? int.Parse(questInfo["level"].ToString()) : 0;
		return userLevel;
	}

	void CheckTerritoryQuestsComplete()
	{
		if (Application.loadedLevelName == "193" && FriendData.instance.friendId == "1") instance.CheckAction("user", "visit", int.Parse("193"));//фикс квеста юбилей
		// Friend worlds report no visit; otherwise the current world's ID is sent as a visit
		// action.
		if (!WorldManager.instance.IsFriendWorld) instance.CheckAction("user", "visit", int.Parse(WorldManager.instance.currentWorldName));
	}

	void ReadQuestsControllers()
	{
		questsIndex = GameData.GetModel<GameDataModel.QuestIndexDataModels>();
	}

	/// <summary>
	/// Highest chapter whose start window has been shown; it only ever grows.
	/// </summary>
	int openedChapter;

	/// <summary>
	/// Queues a chapter start window only for a chapter above openedChapter. Example: with
	/// openedChapter 2, a chapter 2 quest shows nothing, while a chapter 3 quest shows the window
	/// and raises openedChapter to 3.
	/// </summary>
	void CheckChapterStart(int questId)
	{
		if (WorldManager.instance.IsTutorial) return;

		int chapterId = questDataModel.GetQuest(questId).chapter;
		if (chapterId > openedChapter)
		{
			openedChapter = chapterId;
			Hashtable data  = new Hashtable() {{"status","start"},{"chapterId",openedChapter.ToString()},{"questId",questId}};
			WindowManager.instance.AddWindowToQueue(WindowUtility.questWindowChapter, WindowPriority.Normal, data);
		}
	}
	/// <summary>
	/// Pays every bonus entry through AddAll without splitting by sign, then queues the chapter
	/// finish window. Tutorial worlds do neither.
	/// </summary>
	void CheckChapterEnd(int questId)
	{
		if (WorldManager.instance.IsTutorial) return;

		int questType = questDataModel.GetQuest(questId).type;
		bool chapterFinished = false;
		var chapterEnd = CHAPTER_END;
		if (questType == chapterEnd)
		{
			chapterFinished = true;
		}
		if (chapterFinished)
		{
			int chapterId = questDataModel.GetQuest(questId).chapter;
			Dictionary<int,int> parseBonus = new Dictionary<int, int>();
			foreach(var bonusInf in questDataModel.GetQuest(questId).bonus) {
				parseBonus.Add(int.Parse(bonusInf.Key),bonusInf.Value);
			}

			Stock.instance.AddAll(parseBonus);

			Hashtable data  = new Hashtable() {{"status","finish"},{"chapterId",chapterId.ToString()},{"questId",questId}};

			WindowManager.instance.AddWindowToQueue(WindowUtility.questWindowChapter, WindowPriority.Normal, data);
		}


	}

	void CheckChapterStory(int questId)
	{
		if (WorldManager.instance.IsTutorial) return;

		GameDataModel.QuestData data = questDataModel.GetQuest(questId);
		int characterId = data.character;

		// ToDictionary throws when two bonus keys parse to the same integer.
		var rewardMaterials = data.bonus.ToDictionary(
			rewardMaterial => int.Parse(rewardMaterial.Key),
			rewardMaterial => rewardMaterial.Value
		);
		Stock.instance.AddAll(rewardMaterials);

		// The character ID is sent under the chapterId key.
		Hashtable data1  = new Hashtable() {{"status","story"},{"chapterId",characterId.ToString()},{"questId",questId}};
		WindowManager.instance.AddWindowToQueue(WindowUtility.questWindowChapter, WindowPriority.Normal, data1);
	}



	public int GetChapterDataToSave()
	{
		return openedChapter;
	}

	/// <summary>
	/// Teach phase only. Records the completed tutorial quest as finished now, with mission 1 at
	/// count 1, replacing any existing record. The next quest, unless it is -1, is recorded as
	/// unfinished with a zero counter. Both changes are made in questDataDictionary only;
	/// openQuests is not touched.
	/// </summary>
	public void TutorialQuestComplete(int completedQuestId, int nextQuestId)
	{
		 if (WorldManager.instance.IsTeachPhase == false) return;


	// комплит первого квеста обучения 
			int firstId = completedQuestId;
			int firstFinish = UnixTime.instance.GetNowTime();
			QuestItemData firstData = new QuestItemData(firstFinish,
			                                      new Dictionary<int, int>() {
																			{ 1, 1 }
																			},
			                                      UserManager.instance.userLevel,
																						firstId);

		if (questDataDictionary.ContainsKey(firstId)) 
		{
			questDataDictionary.Remove(firstId);
		}

			questDataDictionary.Add(firstId,firstData);

		// комплит второго квеста обучения сначала проверь квест в обучение или нет .
			if (nextQuestId != -1) {
			int nextId = nextQuestId;
			int finish = 0;
			QuestItemData data = new QuestItemData(
				finish,
				new Dictionary<int, int>() {
																			{ 1, 0 }
																			},
				UserManager.instance.userLevel,
				nextId);

			if (questDataDictionary.ContainsKey(nextId)) 
			{
				questDataDictionary.Remove(nextId);
			}

			questDataDictionary.Add(nextId, data);
		}
		
		// фикс - апдейт шага в обучении если что-то сбивает юзер данные 
		SocialNetworkingManager.instance.SendTutorialQuestsWebRequest();
	}

	private void AddQuestToSortingDictionary(int questId)
	{
		// Decrements before adding, so order values follow the opening order; Add throws if the
		// quest is already sorted.
		--questOrder;
		questsSortingOrder.Add(questId, questOrder);
	}

	public Dictionary<int, int> GetQuestSortingDictionary()
	{
		return questsSortingOrder;
	}

	private void AddQuestToNewMarked(int questId)
	{
		newQuestsMarked.Add(questId);
	}

	public List<int> GetNewMarkedQuests()
	{
		return newQuestsMarked;
	}

	public bool IsThisQuestIsNew(int id)
	{
		return newQuestsMarked.Contains(id);
	}

	public void ClearListAfterOpen()
	{
		newQuestsMarked.Clear();
	}

	/// <summary>
	/// Stores the new-quest marks as a JSON array in prefs; OnDestroy writes them and LoadQuests
	/// reads them back.
	/// </summary>
	private void SaveNewMarkedQuests()
	{
		string markedQuests = Newtonsoft.Json.JsonConvert.SerializeObject(newQuestsMarked);
		PrefsManager.SetObj(PrefsTypes.NewMarkedQuests, markedQuests);
	}

	private void ReadNewMarkedQuests()
	{
		string markedQuests = PrefsManager.GetObj(PrefsTypes.NewMarkedQuests).ToString();

		if (!string.IsNullOrEmpty(markedQuests))
		{
			newQuestsMarked = LitJson.JsonMapper.ToObject<List<int>>(markedQuests);
		}
	}

	/// <summary>
	/// Opens root quests that have an openLevel above 3 and no higher than the user's level, and
	/// that list the current world in their dream list. The userLevel argument is not read; the
	/// level comes from UserManager.
	/// </summary>
	public void CheckQuestsByLevel(string userLevel)
	{
		foreach (var quest in questDataModel._questData)
		{
			int qId = quest.ID;

			if(!NeedOpenByLevel(qId))
				continue;

			if(questDataDictionary.ContainsKey(qId))
				continue;

			if(IsOpenQuest(qId))
				continue;

			string hubIdString = WorldManager.instance.currentWorldName;
			int hubId = int.Parse(hubIdString);
			bool hubCheck = false;
			for(int i=0; i<questDataModel.GetQuest(qId).dream.Count;i++)
			{
				if(questDataModel.GetQuest(qId).dream[i] == hubId)
				{
					hubCheck = true;
					break;
				}
			}
			if(!hubCheck)
				continue;
					
			if(questDataModel.GetQuest(qId).update == UpdateNewsManager.instance.UpdateId)
				newUpdateQuestsID.Add(qId);

			// A quest with no missions is recorded as finished at once and never enters
			// openQuests; its children open right away.
			if(questDataModel.GetQuest(qId).missions.Count == 0)
			{
				int tempId = questDataModel.GetQuest(qId).ID;

				var evt = NoneMissionsQuestAddEvent;
				if (evt != null) evt(this, new QuestEventArgs{QuestID = tempId});

				QuestItemData item = new QuestItemData(UnixTime.instance.GetNowTime(), new Dictionary<int, int>(){ {1, 1} }, qId);

				if (questDataDictionary.ContainsKey(qId))
				{
					questDataDictionary.Remove(qId);
				}

				questDataDictionary.Add(qId, item);

				OpenChildQuests(qId);
			}
			else
			{
				Dictionary<int, int> missions = new Dictionary<int, int>();
				for(int i=0; i<questDataModel.GetQuest(qId).missions.Count; ++i)
				{
					// Counters are keyed 1..n by position, which matches the key-1 lookup in
					// CheckQuestComplete.
					missions.Add(i + 1, 0);
				}

				QuestItemData item = new QuestItemData(0, missions, qId);

				openQuests.Insert(0, item);
				Debug.Log("add quest check by level" + qId);

				questDataDictionary.Add(questDataModel.GetQuest(qId).ID, item);

				AddQuestToNewMarked(questDataModel.GetQuest(qId).ID);
				AddQuestToSortingDictionary(questDataModel.GetQuest(qId).ID);

				Debug.LogWarning("Открыт квест по уровню "+qId+" миссий- "+ missions.Count);
			}
		}
	}

	private bool NeedOpenByLevel(int questId)
	{
		var questData = questDataModel.GetQuest(questId);
		bool notHasParent = (questData.parentID == 0) ? true : false;
		bool needLevel = (questData.openLevel > 3 && (questData.openLevel  <= UserManager.instance.userLevel)) ? true : false;

		if(notHasParent && needLevel)
			return true;
		
		return false;
	}

	/// <summary>
	/// Linear scan of openQuests by quest ID.
	/// </summary>
	public bool IsOpenQuest(int qId)
	{
		foreach (QuestItemData qItem in openQuests)
		{
			if (qItem.qId == qId)
				return true;
		}
		return false;
	}

	public void RemoveOpenQuest(int qId)
	{
		foreach (QuestItemData qItem in openQuests)
		{
			if (qItem.qId == qId)
			{
				// The loop stops right after Remove, because continuing a foreach over a changed
				// list throws.
				openQuests.Remove(qItem);
				break;
			}
		}
	}

	/// <summary>
	/// Returns null when the quest is not open, including quests that are finished.
	/// </summary>
	public QuestItemData GetOpenQuest(int qId)
	{
		foreach (QuestItemData qItem in openQuests)
		{
			if (qItem.qId == qId)
				return qItem;
		}
		return null;
	}




	/// <summary>
	/// Saves the marks and detaches the static event handlers, so the static events don't keep
	/// calling this destroyed object.
	/// </summary>
	void OnDestroy()
	{
		SaveNewMarkedQuests();
		LoadManager.OnRequestCutscene -= BeginCutSceneDelayed;
		UserManager.UserLvlUp -= CheckQuestsByLevel;
	}

	/// <summary>
	/// Replaces the whole update list with the single given quest ID.
	/// </summary>
	public void NewUpdateQuestComing(string newQuest)
	{
		newUpdateQuestsID.Clear();
		newUpdateQuestsID.Add (int.Parse(newQuest));
	}

	public List<int> GetNewQuests()
	{
		return newUpdateQuestsID;
	}



	/// <summary>
	/// Complete means recorded but not open. Chapter quests opened without missions are never
	/// recorded, so they never count as complete.
	/// </summary>
	public bool IsComplete(int qid)
	{
		if(questDataDictionary.ContainsKey(qid) && !IsOpenQuest(qid))
		{
			return true;
		}
		return false;

	}
	public bool IsCutSceneOrDialog(int qid)
	{
		if(questDataModel.Contains(qid))
		{
			// 8 and 1 are the CUT_SCENE and DIALOG type values.
			if(questDataModel.GetQuest(qid).type == 8 || questDataModel.GetQuest(qid).type == 1)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckIfNew(string newId)
	{
		if(newUpdateQuestsID.Contains(int.Parse(newId)))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Appends saved update-quest IDs to the current list without clearing it first.
	/// </summary>
	public void CheckUpdatesInSave()
	{
		JsonData newQuestsJson = null;
		if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("newUpdateQuests"))
		{
			newQuestsJson = SceneGameDataManager.instance.userJsonFile["newUpdateQuests"];
			for (int i = 0; i < newQuestsJson.Count; ++i)
			{
				newUpdateQuestsID.Add(int.Parse(newQuestsJson[i].ToString()));
			}
		}  
	}

	/// <summary>
	/// Queues the quest window only while at least one quest is open.
	/// </summary>
	void ShowQuestWindowAfterNonMission(object sender, QuestEventArgs e)
	{
		if (openQuests.Count > 0)
			WindowManager.instance.AddWindowToQueue(WindowUtility.questWindow, WindowPriority.Normal, null);
	}

	private static void ShowQuestDialogWindow(object sender, QuestEventArgs e)
	{
		var data = new Hashtable { { "questId", e.QuestID } };

		WindowManager.instance.AddWindowToQueue(WindowUtility.questDialogWindow, WindowPriority.Normal, data);
	}
}
