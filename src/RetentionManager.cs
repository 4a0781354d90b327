/*
 * Drives a timed chain of retention rewards on the main world. Initialization restores the reward
 * index and start time from the user save, then does one of three things: hides the root icon,
 * waits for the gating quest, or calls Run. When the quest completes later, the chain waits one
 * second, then waits for the last window to close, then runs and opens the reward window after
 * FirstRunDelayTime. Timer_OnTick counts down from TotalTime and swaps the label for a pulsing
 * glow when time runs out.
 */
using System;
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using SaveManagerNamespace;
using UnityEngine;

public class RetentionManager : MonoBehaviour{

	const float FirstRunDelayTime = 1.5f;

	private static RetentionManager _instance;

	/// <summary>
	/// Looked up lazily in the scene. Unity's null check also treats a destroyed instance as null,
	/// so a new one is searched for. The result stays null if the scene has none.
	/// </summary>
	public static RetentionManager instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<RetentionManager> ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// This and StartTime read and write saveData directly, so LoadSave must have run through
	/// Initialization before either is used.
	/// </summary>
	public int CurrentRetentionItem
	{
		get => saveData.RetentionItem;
		private set => saveData.RetentionItem = value;
	}
        
        public int StartTime
        {
        	get => saveData.StartTime;
        	private set => saveData.StartTime = value;
        }
        
        public int TimeForNextRetentionItem
        {
        	get;
        	private set;
        }
        
        /// <summary>
        /// Gives the current step's wait in seconds: the entry from devel.Req while the index is
        /// inside that list, else retentionData.time. With three Req entries, index 3 uses
        /// retentionData.time.
        /// </summary>
        public int TotalTime => retentionData.devel.Req.Count <= CurrentRetentionItem ? retentionData.time : retentionData.devel.Req[CurrentRetentionItem].t;
        
        
        //UI
        [SerializeField]
        GameObject retentionButton;
        [SerializeField]
        UILabel timeLabel;
        [SerializeField]
        UISprite glowSprite;
        [SerializeField]
        TweenScale tweenScaleSprite;

        RetentionData retentionData;
	RetentionSave saveData;


	void Start () { 
	}

	public void Initialization() {
                
		LoadSave(out saveData);
                retentionData = GameData.GetModel<RetentionDataModel>().GetData(1);
                // Hides the icon when the index is greater than devel.Obj.Count, or on any world
                // other than the main one.
                if (CurrentRetentionItem > retentionData.devel.Obj.Count || !WorldManager.instance.IsMainWorld) {
                    HideIconInRoot();
                    return;
                }
                
                var isRetentionQuestComplete = QuestManager.instance.IsComplete(retentionData.questId);
                if (!isRetentionQuestComplete){
                	// Run happens later, through the quest-complete chain, instead of here.
                	QuestManager.OnQuestComplete += QuestCompleteEventDelayed;
                	return;
                }
                Run();
	}
        
	void Run() {
                ShowIconInRoot();
                
                // Seconds elapsed since the step began, measured from the RetentionTime pref that
                // StepToNextRetentionItem writes.
                var timePast = UnixTime.instance.GetNowTime() - (int)PrefsManager.GetObj(PrefsTypes.RetentionTime);
                if (retentionData.devel.Req.Count == CurrentRetentionItem) {
                    TimeForNextRetentionItem = retentionData.time - timePast;
                }
                else {
                    TimeForNextRetentionItem = retentionData.devel.Req[CurrentRetentionItem].t - timePast;
                }

		// On a friend world the icon shows but the countdown is never subscribed.
		if (WorldManager.instance.IsFriendWorld)
			return;

                // Removing before adding keeps a single subscription when Run is reached more than
                // once.
                Timer.OnTick -= Timer_OnTick;
                Timer.OnTick += Timer_OnTick;
	}
	
	//Subscrive hook to open Retention window when the first quest is complete
	void QuestCompleteEventDelayed(object sender, QuestEventArgs args) {
		// Other quests are ignored, and the handler removes itself so the chain starts once.
		if (args.QuestID == retentionData.questId){
			//Never call another time
			QuestManager.OnQuestComplete -= QuestCompleteEventDelayed;
			StartCoroutine(QuestCompleteEvent_Coro(args));
		}
	}
	
	IEnumerator QuestCompleteEvent_Coro(QuestEventArgs args){
		//Wait for Quest complete windows to close, then open retention window
		yield return new WaitForSeconds(1f);
                // Subscribed only after the wait, so windows closing during that second do not
                // start the chain.
                WindowManager.OnCloseLastWindow += OpenWindowAndRunDelayed;
	}
        
        void OpenWindowAndRunDelayed(){
		WindowManager.OnCloseLastWindow -= OpenWindowAndRunDelayed;
		StartCoroutine(OpenWindowAndRun_Coro());
        }
        
        /// <summary>
        /// Run goes first so the icon and timer are live; the window is queued only if it did not
        /// open during the delay.
        /// </summary>
        IEnumerator OpenWindowAndRun_Coro(){
		Run();
		yield return new WaitForSeconds(FirstRunDelayTime);
		if(!WindowManager.instance.IsWindowOpen(WindowUtility.retentionWindow)){
			OpenRetentionWindow();
		}
	}
        
        /// <summary>
        /// Restarts the clock at now and writes it to both the save and the RetentionTime pref. The
        /// next wait comes from Req[CurrentRetentionItem + 1], or retentionData.time past the
        /// list's end, and is computed before the index is set to nextRetentionItem - 1. The open
        /// window then shows either the next item or the main reward.
        /// </summary>
        public void StepToNextRetentionItem(int nextRetentionItem, bool isFinalReward) {
                StartTime = UnixTime.instance.GetNowTime();
                PrefsManager.SetObj(PrefsTypes.RetentionTime, StartTime);
                
                retentionData = GameData.GetModel<RetentionDataModel>().GetData(1);
                if (CurrentRetentionItem + 1 < retentionData.devel.Req.Count) {

                    TimeForNextRetentionItem = retentionData.devel.Req[CurrentRetentionItem + 1].t;
                }
                else {
                    TimeForNextRetentionItem = retentionData.time;
                }

                var retentionWindow = WindowManager.instance.GetWindow("RetentionWindow").GetComponent<RetentionWindow>();

                Timer.OnTick -= Timer_OnTick;
                Timer.OnTick += Timer_OnTick;

                CurrentRetentionItem = nextRetentionItem - 1;
                if (!isFinalReward)
                    retentionWindow.UpdateNextRetentionItem(nextRetentionItem);
                else {
                    retentionWindow.UpdateMainReward();
                }
	}

	public void GotMainReward()
	{
		CurrentRetentionItem++;
		HideIconInRoot();
	}
        
        /// <summary>
        /// Each tick resets the label, glow and tween to the counting state, then recomputes the
        /// remaining time. With TotalTime 3600, StartTime 1000 and now 1600, the label shows 3000.
        /// Once the value is negative, the handler unsubscribes and shows the glow with its scale
        /// tween.
        /// </summary>
        void Timer_OnTick() {

            NGUITools.SetActive(timeLabel.gameObject, true);
            NGUITools.SetActive(glowSprite.gameObject, false);
            tweenScaleSprite.ResetToBeginning();
            tweenScaleSprite.enabled = false;

            TimeForNextRetentionItem = TotalTime - (UnixTime.instance.GetNowTime() - StartTime);
            timeLabel.text = TimeConverter.timeToString(TimeForNextRetentionItem);
            if (TimeForNextRetentionItem < 0) {
                
                Timer.OnTick -= Timer_OnTick;
                NGUITools.SetActive(timeLabel.gameObject, false);
                NGUITools.SetActive(glowSprite.gameObject, true);
                tweenScaleSprite.ResetToBeginning();
                tweenScaleSprite.PlayForward();
            }
        }


	public void  HideIconInRoot()
	{
		SetButtonActive(false);
	}

	public void  ShowIconInRoot()
	{
		SetButtonActive(true);
	}

	public void OpenRetentionWindow()
	{
		WindowManager.instance.AddWindowToQueue (WindowUtility.retentionWindow, WindowPriority.Normal, null);
	}

	/// <summary>
	/// Falls back to item 0 and start time 0 when the save has no "Retention" entry or it is null.
	/// Stored values go through int.Parse, so non-integer text throws. Also refreshes
	/// retentionData.
	/// </summary>
	public void LoadSave(out RetentionSave SaveData)
	{
		var retentionItem = 0;
		var startTime = 0;

                retentionData = GameData.GetModel<RetentionDataModel>().GetData(1);
		if (SceneGameDataManager.instance.userJsonFile.Keys.Contains("Retention"))
		{
			var json = SceneGameDataManager.instance.userJsonFile["Retention"];
			if(json != null) {
                            retentionItem = int.Parse(json["RetentionItem"].ToString());
                            startTime = int.Parse(json["StartTime"].ToString());
			}
		}
		
		SaveData = new RetentionSave(retentionItem, startTime);
	}

	public RetentionSave GetSaveData()
	{
		return saveData;
	}

	void SetButtonActive(bool value)
	{
		if (retentionButton != null)
		{
			NGUITools.SetActive(retentionButton, value);
		}
	}

	/// <summary>
	/// Spawns a copy of the bought-item prefab on the over-depth layer at parent's position, scaled
	/// to 1.6. Its boom coroutine runs on the spawned CollectedItem, with x sign 1 when the item is
	/// left of x = -100 and -1 otherwise.
	/// </summary>
	public void MakeFly(int sid, Transform parent)
	{
		var scalevECTOR = new Vector3(1.6f, 1.6f, 1.6f);

		OverDepthItems.instance.SetActive(true);
		var newCollected = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
		newCollected.transform.position = parent.position;
		newCollected.transform.localScale = scalevECTOR;
	
		int xSgn;
		if(newCollected.transform.position.x < -100){
			xSgn = 1;
		}else{
			xSgn = -1;
		}
		
		newCollected.GetComponent<CollectedItem>().sid = sid;
		newCollected.GetComponent<CollectedItem>().achievement = true;
		NGUITools.SetActive(newCollected.GetComponent<CollectedItem>().shine, true);
		newCollected.GetComponent<CollectedItem>().StartCoroutine(newCollected.GetComponent<CollectedItem>().boom(true, Vector3.zero, FirstRunDelayTime, xSgn));
		OverDepthItems.instance.LastObjectSpawned(newCollected);
	}

        /// <summary>
        /// The events are static, so without this they would keep calling into the destroyed
        /// component.
        /// </summary>
        public void OnDestroy() {
            QuestManager.OnQuestComplete -= QuestCompleteEventDelayed;
            WindowManager.OnCloseLastWindow -= OpenWindowAndRunDelayed;
            Timer.OnTick -= Timer_OnTick;
        }
}
