/*
 * Shows a slide-in panel when a quest mission completes, and keeps a badge counting new quests.
 * The count is stored in PlayerPrefs under "newQuests", and UpdateLabel always rereads it from
 * there, so the stored value is what the badge shows. Quest events are subscribed in OnEnable and
 * removed in OnDisable. Each completion fills in the description, lowers the count and restarts
 * the Tween coroutine, which slides the panel in, pops the tick after a second and slides the
 * panel out after 2.5 s.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using GameDataModel;

public class QuestReminder : MonoBehaviour
{
    [SerializeField] private GameObject missionComplete;
    [SerializeField] private GameObject tick;
    [SerializeField] private UILabel missionTitle;
    [SerializeField] private UILabel missionDescription;
    [SerializeField] private GameObject counter;
    [SerializeField] private UILabel counterLabel;
	private int questsCount;

    public Vector3 hidePanelPos;
    private Vector3 showPanelPos;
	private TweenPosition tween;
	private float aspect;

    private QuestData.MissionData missionData;

	void Start () {
        aspect = Camera.main.aspect;
        missionTitle.text = Lang.localeDictionary["flash:1505997842799"];

        hidePanelPos = new Vector3(-835, -25, 0);

        // The shown position depends on camera aspect: 1.7 or wider, 1.5 or narrower, or in
        // between. For example, a 16:9 screen (about 1.78) takes the first branch.
        if(aspect >= 1.7)
        {
            showPanelPos = new Vector3(-555, -25, 0);
        }
        else if(aspect <= 1.5)
        {
            showPanelPos = new Vector3(-381, -25, 0);
        }
        else if(aspect < 1.7 && aspect > 1.5)
        {
            showPanelPos = new Vector3(-482, -25, 0);
        }

        // One TweenPosition serves both opening and closing; OpenPanel and ClosePanel rewrite its
        // endpoints each time.
        tween = missionComplete.GetComponent<TweenPosition>();
		UpdateLabel();
	}

	private void AddOneQuest()
	{
		questsCount++;
		PlayerPrefs.SetInt("newQuests", questsCount);
		UpdateLabel();
	}

	public void WindowWasOpened()
	{
		PlayerPrefs.SetInt("newQuests", 0);
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		// Reading back from PlayerPrefs keeps questsCount in step with WindowWasOpened, which
		// clears only the stored value.
		questsCount = PlayerPrefs.GetInt("newQuests", 0);
		if(questsCount>0)
		{
			NGUITools.SetActive(counter, true);
		}
		else
		{
			NGUITools.SetActive(counter, false);
		}

		// For example, 150 shows "99+" and 42 shows "42".
		if (questsCount>99)
		{
			counterLabel.text = "99+";
		}
		else counterLabel.text = questsCount.ToString();
	}

	void OnEnable () {

		QuestManager.OnNewQuestAdded += AddOneQuest;
        // OnNewQuestAdded is static, while MissionCompleteEvent needs QuestManager.instance to
        // exist by OnEnable. OnDisable checks the instance for null before unsubscribing.
        QuestManager.instance.MissionCompleteEvent += Progress;
	}

	void OnDisable () {

		QuestManager.OnNewQuestAdded -= AddOneQuest;
        if (QuestManager.instance != null)
            QuestManager.instance.MissionCompleteEvent -= Progress;
	}

	public void Progress(object sender, MissionEventArgs e)
	{
	    int questID = e.QuestID;
	    int missionID = e.MissionID;

	    // Looks up the completed mission so its localized title can be shown.
	    missionData = GameData.GetModel<QuestDataModel>().GetQuest(questID).GetMission(missionID);

        missionDescription.text = Lang.localeDictionary[missionData.title];
        int enterCount = 0;
        StringBuilder desText = new StringBuilder(missionDescription.text);
         // Titles longer than 20 characters get a line break at the second space and a font size
         // of 28. For example, "Grow three red roses today" becomes "Grow three" and "red roses
         // today". Otherwise the font size is left as it was.
         if (desText.Length > 20)
            for(int i = 0; i < desText.Length; i++)
            {
                if(desText[i] == ' ')
                {                  
                    enterCount++;
                    if (enterCount > 1)
                    {
                        desText[i] = '\n';
                        enterCount = 0;
                        missionDescription.fontSize = 28;
                        missionDescription.text = desText.ToString();
                        break;
                    }                    
                }
                              
            }

        // Lowers the counter without going below zero: Clamp(count - 1, 0, count) turns 0 into 0
        // and 3 into 2.
        questsCount = Mathf.Clamp(questsCount - 1, 0, questsCount);
        PlayerPrefs.SetInt("newQuests", questsCount);
		UpdateLabel();

        // Stopping first restarts the slide-in when another mission completes while the panel is
        // still showing.
        StopCoroutine("Tween");

		StartCoroutine("Tween");
	}

    System.Collections.IEnumerator Tween()
    {
        // Snaps to hidePanelPos so each showing starts from the same place.
        missionComplete.transform.localPosition = hidePanelPos;
        OpenPanel();

        StartCoroutine(PunchTick());

        yield return new WaitForSeconds(2.5f);
        ClosePanel();
    }

    System.Collections.IEnumerator PunchTick()
    {
        // Hides the tick, then after one second shows it again and scales it in from double size.
        NGUITools.SetActive(tick, false);
        yield return new WaitForSeconds(1f);
        NGUITools.SetActive(tick, true);
        iTween.ScaleFrom(tick,
            iTween.Hash("scale", new Vector3(2, 2, 1), "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack)
        );
    }

    private void OpenPanel()
    {
        tween.from = hidePanelPos;
        tween.to = showPanelPos;
        // Resetting tweenFactor to 0 makes PlayForward run from the new from value instead of
        // carrying on from a part-finished tween.
        tween.tweenFactor = 0;
        tween.PlayForward();
    }

    private void ClosePanel()
    {
        tween.from = showPanelPos;
        tween.to = hidePanelPos;
        tween.tweenFactor = 0;
        tween.PlayForward();
    }
}
