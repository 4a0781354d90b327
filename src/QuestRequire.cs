/*
 * Shows one mission requirement: the target item's icon, progress against the needed amount, and
 * either a check mark or a search button. Progress comes from the open quest's missionAndCount,
 * keyed by mission ID.
 */
using UnityEngine;

public class QuestRequire : MonoBehaviour 
{
    public UI2DSprite Icon;
    public UILabel CountlLabel;
    public GameObject CheckMark;
    public GameObject SearckButton;
    
    int targetSid;
               
    public void Initialize(GameDataModel.QuestData.MissionData data,int qID)
    {        
        // Only the first entry of data.target is used, for both the icon and the search.
        targetSid = data.target[0];
        int need = data.need;        
        int count = QuestManager.instance.GetOpenQuest(qID).missionAndCount[data.ID];
        Icon.sprite2D = SpriteManager.instance.GetSprite(targetSid);
        if (count >= data.need)
        {
            MakeAvailable();
        }
        else
        {
            MakeUnavailable();
        }
        // With count as its own minimum, Clamp only caps the value at need. For example, 7 of 5
        // shows "5/5" and 3 of 5 shows "3/5".
        int calcCount = Mathf.Clamp(count, count, need);
        CountlLabel.text = calcCount + "/" + need;
    }

    void MakeAvailable()
    {
        CheckMark.SetActive(true);
        SearckButton.SetActive(false);
        CountlLabel.color = Color.white;
    }

    void MakeUnavailable()
    {
        CheckMark.SetActive(false);
        SearckButton.SetActive(true);
        CountlLabel.color = Color.red;
    }

    public void SearchMaterial()
    {
        SoundManager.Instance.PlaySingle("Click");
        Helper.HelperSearch(targetSid);
    }
}
