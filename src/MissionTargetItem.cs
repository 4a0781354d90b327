/*
 * Shows one mission of an open quest as a row with the target sprite, a description, "have/need"
 * progress, and buttons to search, skip or hand items over from stock. Initialization stores the
 * quest id and mission data, then runs SetLocales, CacheData and UpdateView in that order, because
 * UpdateView reads the counts that CacheData fills. Skipping and giving from stock both end in
 * CheckQuestChanges. It raises the mission's count in the open quest, re-registers the quest with
 * QuestManager and starts the completion check. It then either marks this row done or closes the
 * quest window.
 */
using System.Collections.Generic;
using System.Linq;
using Others;
using UnityEngine;

public class MissionTargetItem : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private GameObject skipButton;
    
    [SerializeField]
    private GameObject giveFromStockBtn;
    
    [SerializeField]
    private GameObject searchButton;

    [SerializeField]
    private UILabel completeButtonLabel;
    
    [SerializeField]
    private UI2DSprite itemSprite;
    
    [SerializeField]
    private UILabel missionProgressLabel;
    
    [SerializeField] 
    private UISprite checkmarkSprite;
    
    [SerializeField] 
    private UILabel descriptionLabel;
    
    [SerializeField] 
    private UILabel skipByLabel;
    
    [SerializeField]
    private UILabel skipCountLabel;

    [SerializeField]
    private UILabel giveFromStockLabel;
    #endregion

    #region Private

    private QuestItemView questItemView;

    private GameDataModel.QuestData.MissionData missionData;
    
    private int currentQuestID;

    /// <summary>
    /// Target material id and required amount, both taken from the mission data by CacheData.
    /// </summary>
    private int needSid;
    private int needCount;

    /// <summary>
    /// Snapshot of the open quest's progress, taken once at initialization; it is not re-read
    /// later, so SetComplete always judges against this value.
    /// </summary>
    private int haveCount;
        
    #endregion
    
    /// <summary>
    /// Must run before any button handler, since every handler reads missionData and the cached ids
    /// and counts set here.
    /// </summary>
    public void Initialization(int questID, GameDataModel.QuestData.MissionData mData, QuestItemView view)
    {
        currentQuestID = questID;
        missionData = mData;
        questItemView = view;

        // The label shows the mission's raw skip cost, whether or not the skip button is later
        // hidden.
        skipCountLabel.text = missionData.skip.ToString();
        
        SetLocales();
        CacheData();
        UpdateView();
    }

    private void SetLocales()
    {
        skipByLabel.text = "Пропустить";
        completeButtonLabel.text = Lang.localeDictionary["flash:1493998313216"];
        giveFromStockLabel.text = Lang.localeDictionary["flash:1514996672526"];
    }

    private void CacheData()
    {
        // Only the first target entry is used; an empty target list would throw here.
        needSid = missionData.target[0];
        needCount = missionData.need;

        haveCount = QuestManager.instance.GetOpenQuest(currentQuestID).missionAndCount[missionData.ID];
    }

    private void UpdateView()
    {
        itemSprite.sprite2D = SpriteManager.instance.GetSprite(needSid);

        // Fallback when SpriteManager has no sprite for the target id: SearchAnotherSprite picks a
        // named sprite by mission event, and any other event leaves the sprite null.
        if (itemSprite.sprite2D == null)
        {
            SearchAnotherSprite();
        }
        
        descriptionLabel.text = Lang.localeDictionary[missionData.title];
        // For example, 3 collected of 5 needed shows "3/5".
        missionProgressLabel.text = haveCount + "/" + needCount;
        SpriteManager.MakeSpritePerfect(itemSprite, 84, 84);
        SetComplete();
    }

    private void SearchAnotherSprite()
    {
        // The three checks compare against different strings, so at most one of them can assign a
        // sprite.
        if (missionData.mis_event == "visit")
        {
            itemSprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("MaryQuest");
        }
        if (missionData.mis_event == "rate")
        {
            itemSprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("RateQuest");
        }
        if (missionData.mis_event == "facebook")
        {
            itemSprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName("FBIcon");
        }
    }
    
    /// <summary>
    /// The "visit", "rate" and "facebook" events open their own screens and return early without
    /// the click sound; every other event plays the click and searches for the target id with the
    /// mission's search parameters.
    /// </summary>
    public void Search()
    {
        if (missionData.mis_event == "visit")
        {
            // The window queue is cleared before switching to the friend panel.
            WindowManager.instance.ClearQueue();
            InterfaceManager.instance.SwitchFriendPanel();
        
            FriendsPresenterNew presenter = TopPanelBridge.UIPanel.GetFriendsPresenter();
            // The help view opens only if the friends presenter is found.
            if (presenter)
                presenter.OnHelp(null);

            return;
        }
        if (missionData.mis_event == "rate")
        {
            FindManager.OpenRateChecked();
            return;
        }
        if (missionData.mis_event == "facebook")
        {
            FindManager.OpenFacebookChecked();
            return;
        }
        
        SoundManager.Instance.PlaySingle("Click");
        FindManager.Find(needSid, missionData.searchParameters);
    }

    public void SkipQuest()
    {
        SoundManager.Instance.PlaySingle("Click");
        
        // There are three outcomes. If stock holds less of material 3 than the skip cost, the
        // purchase window opens and nothing is spent. A cost above 1000 asks for confirmation,
        // with ConfirmedSkip as the callback. Otherwise the skip runs at once. For example, a cost
        // of 1500 with 2000 in stock opens the confirm window, and with 1000 in stock it opens the
        // purchase window.
        if (Stock.instance.GetMaterialCount(3) < missionData.skip)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(3, WindowPriority.Normal, null);
        }
        else if (missionData.skip > 1000)
        {
            WindowManager.instance.helper.OpenConfirmWindow(3, missionData.skip, ConfirmedSkip);
        }
        else
        {
            ConfirmedSkip();
        }
    }

    /// <summary>
    /// Takes the full needed amount of the target from stock, with no stat record. SetComplete
    /// shows this button only for gift missions whose stock already covers that amount.
    /// </summary>
    public void GiveFromStock()
    {
        Stock.instance.Take(needSid, missionData.need, null);
        CheckQuestChanges();
    }

    public void ConfirmedSkip()
    {
        // The negative price hint is shown at the skip button before the material is taken.
        PurchaseTip.InitHint(skipButton.transform, missionData.skip * -1, false);

        StatData stat = new StatData
        {
            StatType = StatisticType.actions,
            Controller = "quests",
            Action = "skip"
        };
        // Spends the skip cost of material 3 and records a quests/skip action with it.
        Stock.instance.Take(3, missionData.skip, stat);

        CheckQuestChanges();
    }

    private void CheckQuestChanges()
    {
        // Forces the mission's count up to 99999 in the open quest before the completion check
        // runs.
        QuestManager.instance.GetOpenQuest(currentQuestID).missionAndCount[missionData.ID] = 99999;

        // Removing before adding replaces the dictionary entry; calling Add alone on an existing
        // key would throw.
        QuestManager.instance.questDataDictionary.Remove(currentQuestID);
        QuestManager.instance.questDataDictionary.Add(currentQuestID, QuestManager.instance.GetOpenQuest(currentQuestID));
        
        var questIdList = new System.Collections.Generic.List<int>();
        questIdList.Add(currentQuestID);

        // StartCoroutine runs CheckQuestComplete up to its first yield before returning.
        // IsOpenQuest below therefore sees only what that first part has done, while the rest
        // continues on QuestManager.
        QuestManager.instance.StartCoroutine(QuestManager.instance.CheckQuestComplete(questIdList, 0f));
        
        // If the quest is still open, only this row is shown as done; otherwise the whole quest
        // window closes.
        if (QuestManager.instance.IsOpenQuest(currentQuestID))
        {
            UpdateMissionItem();
        }
        else
        {
            WindowManager.instance.GetWindow(WindowUtility.questWindow).CloseWindow();
        }
    }
    
    /// <summary>
    /// Hides the progress label and all buttons and shows the checkmark, without consulting
    /// haveCount.
    /// </summary>
    private void UpdateMissionItem()
    {
        NGUITools.SetActive(missionProgressLabel.gameObject, false);
        NGUITools.SetActive(searchButton, false);
        NGUITools.SetActive(skipButton, false);
        NGUITools.SetActive(giveFromStockBtn, false);
        NGUITools.SetActive(giveFromStockBtn, false);

        NGUITools.SetActive(checkmarkSprite.gameObject, true);
    }

    /// <summary>
    /// Returns at most one entry, the first target with its full need, and only when stock is below
    /// that need; otherwise it returns an empty map.
    /// </summary>
    private Dictionary<int, int> GetNotEnough()
    {
        var notEnough = new Dictionary<int, int>();

        var needs = missionData.need;
        if (Stock.instance.GetMaterialCount(missionData.target[0]) < needs)
        {
            if (!notEnough.Keys.Contains(missionData.target[0]))
                notEnough.Add(missionData.target[0], missionData.need);
        }

        return notEnough;
    }

    /// <summary>
    /// The row is complete when the cached have count reaches the need, for example 5 of 5. The
    /// later steps then override the button states set here.
    /// </summary>
    public void SetComplete()
    {
        var complete = haveCount >= needCount;

        NGUITools.SetActive(checkmarkSprite.gameObject, complete);
        NGUITools.SetActive(searchButton.gameObject, !complete);
        NGUITools.SetActive(skipButton, !complete);
        NGUITools.SetActive(missionProgressLabel.gameObject, !complete);

        // For a gift mission whose stock covers the need, while the row is incomplete, the give
        // button is shown and search is hidden in its place.
        if (missionData.mis_event == "gift" && Stock.instance.GetMaterialCount(needSid) >= missionData.need)
        {
            NGUITools.SetActive(giveFromStockBtn, !complete);
            NGUITools.SetActive(searchButton,!(giveFromStockBtn.activeSelf && !complete));
        }
        else
        {
            NGUITools.SetActive(giveFromStockBtn, false);
        }

        // Skipping is hidden when the mission forbids it, when it costs 0, or when giving from
        // stock is offered.
        if (missionData.no_skip == 1 || missionData.skip == 0 || giveFromStockBtn.activeSelf)
        {
            NGUITools.SetActive(skipButton, false);
        }

        // The progress label stays visible only if it was already visible and the give button is
        // not showing.
        NGUITools.SetActive(missionProgressLabel.gameObject, !giveFromStockBtn.activeSelf && missionProgressLabel.gameObject.activeSelf);
    }
}
