/*
 * Builds one quest entry in the quest list: mission rows, reward icons, texts, the new mark,
 * background size, character picture and skip price. Initialize runs its steps in a fixed order,
 * with InitializeItemData first because every later step reads questData. OnDisable destroys the
 * mission rows and clears the view's sprite. Reward slots are created once and reused on every
 * later Initialize.
 */
using System.Linq;
using UnityEngine;

public class QuestItemController : MonoBehaviour
{
#region Inspector

    [SerializeField]
    private GameObject missionItem;
    
    [SerializeField]
    private UIGrid targetsGrid;

    /// <summary>
    /// Fixed number of reward slots; bonuses beyond this count are not shown.
    /// </summary>
    [SerializeField]
    private int maxRewardElements;
    
    [SerializeField]
    private GameObject questRewardItem;
    
    [SerializeField]
    private UIGrid rewardsGrid;

    [SerializeField]
    private QuestItemView view;
#endregion

#region Private

    private GameDataModel.QuestData questData;

    /// <summary>
    /// Sum of the skip costs of the missions whose targets stock does not yet cover.
    /// </summary>
    private int skipQuestPrice;

    private int currentQuestID;

    private GameObject[] missionObjects;
    private GameObject[] createdRewardItems;
#endregion

    public void Initialize(int qId)
    {
        InitializeItemData(qId);
        
        CreateMissionItems();
        
        RenewRewardItems();
        
        UpdateViewText();
        
        UpdateNewMark(qId);
        
        UpdateBack();
        
        UpdateViewSprites();
        
        UpdateSkipCost();
    }

    private void InitializeItemData(int questId)
    {
        currentQuestID = questId;
        questData = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(questId);
    }

    
    private void CreateMissionItems()
    {
        // One row per mission, created in ascending mission ID order.
        missionObjects = new GameObject[questData.missions.Count];
        var currentMissionIdx = 0;
        var missionList = questData.missions.OrderBy(item => item.ID).ToList();
        foreach (var mis in missionList)
        {     
            var item = NGUITools.AddChild(targetsGrid.gameObject, missionItem);

            var missionTarget = item.GetComponent<MissionTargetItem>();
            missionTarget.Initialization(currentQuestID, mis, view);

            missionObjects[currentMissionIdx] = item;
            currentMissionIdx++;
        }
        
        // The grid is enabled and repositioned so that the new rows are laid out.
        targetsGrid.enabled = true;
        targetsGrid.Reposition();
    }

    private void RenewRewardItems()
    {
        // First the reward tab visibility is set, then the slots are created once, all slots are
        // hidden, and only as many slots are shown as there are bonuses.
        CheckRewardVisibility();

        CreateRewardItems();
        DisableRewardItems();
        UpdateRewardItems();
    }

    private void CheckRewardVisibility()
    {
        if (questData.bonus.Count > 0)
        {
            view.EnableDisableRewardTab(true);
        }
        else
        {
            view.EnableDisableRewardTab(false);
        }
    }

    private void CreateRewardItems()
    {
        // Only the first call creates slots; later calls reuse them.
        if (createdRewardItems != null)
            return;

        createdRewardItems = new GameObject[maxRewardElements];
        for (var i = 0; i < maxRewardElements; i++)
        {
            var item = NGUITools.AddChild(rewardsGrid.gameObject, questRewardItem);
            createdRewardItems[i] = item;
        }
        
        rewardsGrid.Reposition();
    }
    
    private void UpdateRewardItems()
    {
        var itemIdx = 0;
        foreach (var item in questData.bonus)
        {
            // Bonus keys are strings parsed as material ids; int.Parse throws FormatException on a
            // non-numeric key.
            var sid = int.Parse(item.Key);
            var value = item.Value;

            // Bonuses past the slot count are skipped; for example, with 4 slots and 6 bonuses,
            // only the first 4 are shown.
            if (itemIdx >= maxRewardElements)
                continue;

            var uItem = createdRewardItems[itemIdx].GetComponent<QuestUniversalItem>();
            uItem.InitializationForRewardSmall(sid, value);
            NGUITools.SetActive(uItem.gameObject, true);
            
            itemIdx++;
        }
    }

    private void DisableRewardItems()
    {
        for (int i = 0; i < maxRewardElements; i++)
            NGUITools.SetActive(createdRewardItems[i], false);
    }

    private void UpdateViewText()
    {
        string title = Lang.localeDictionary[questData.title];
        string description = Lang.localeDictionary[questData.description];
        
        view.UpdateText(title, description);
    }

    private void UpdateNewMark(int questId)
    {
        // The coroutine runs on this controller, so disabling the entry stops it.
        StartCoroutine(view.UpdateNewMark(questId));
    }

    private void UpdateBack()
    {
        StartCoroutine(view.UpdateSpriteAndCollider(questData.missions.Count));
    }
    
    private void UpdateViewSprites()
    {
        view.UpdatePersonage(questData.character);
    }

    private void UpdateSkipCost()
    {
        // For example, with two missions costing 10 and 20 to skip where only the first lacks
        // stock, the price is 10.
        GameDataModel.QuestData quest = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(currentQuestID);

        var skip = 0;
        foreach (var mis in quest.missions)
        {
            if (!Stock.instance.CheckMaterial(mis.target[0], mis.need))
            {
                skip += mis.skip;
            }
        }
        
        skipQuestPrice = skip;
    }

    private void OnDisable()
    {
        ClearOldItems();
        MakeViewDefault();
    }

    private void ClearOldItems()
    {
        // The array stays null until the first Initialize.
        if (missionObjects == null)
            return;
 
        foreach (var item in missionObjects)
        {
            // DestroyImmediate removes the rows within this call rather than at the end of the
            // frame.
            DestroyImmediate(item);
            
        }
    }

    private void MakeViewDefault()
    {
        view.ClearViewOnDisable();
    }
}
