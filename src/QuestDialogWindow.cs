/*
 * A window that shows a quest's title, description and character picture, and reveals its OK
 * button after a 1.5 second delay. OpenWindow expects an int under "questId" in contentParams.
 * Closing the window unloads the picture, raises QuestManager's no-missions close event and then
 * completes the quest.
 */
using System.Collections;
using UnityEngine;

public class QuestDialogWindow : Window
{
#region Inspector

    public UILabel titleLabel;    
    public UILabel messageLabel;
    public UILabel okButtonLabel;
    public UI2DSprite characterSprite;
    
#endregion

#region Private


    private Sprite _loadedSprite;
    
    private int qid;
#endregion
    public void Initialization(int questId)
    {
        // Kept so that CloseWindow can report and complete this quest.
        qid = questId;
        GameDataModel.QuestData questData = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(questId);

        titleLabel.text = Lang.localeDictionary[questData.title];
        messageLabel.text = Lang.localeDictionary[questData.description];
        SetPersonage(questData.character);
        
        SetLocales();
        StartCoroutine(ShowButtonWithDelay());
    }

    private void SetLocales()
    {
        // The OK button's parent starts hidden; ShowButtonWithDelay turns it back on.
        NGUITools.SetActive(okButtonLabel.transform.parent.gameObject, false);
        okButtonLabel.text = Lang.localeDictionary["flash:1382952380242"];
    }
    
    
    private void SetPersonage(int personageID)
    {
        // For example, character 7 loads "BigSprites/Quests/QuestPic_v_7"; the quest list row
        // loads the "QuestPic_" variant instead.
        string pathToResource = "BigSprites/Quests/QuestPic_v_" + personageID.ToString();
        _loadedSprite = Resources.Load<Sprite>(pathToResource);
        characterSprite.sprite2D = _loadedSprite;
    }

    
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        // The base receives null rather than the params, which are read only here; a missing
        // "questId" or a non-int value makes the cast throw.
        base.OpenWindow(id, null);
        Initialization((int)contentParams["questId"]);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        // The sprite reference is cleared before the asset is unloaded.
        characterSprite.sprite2D = null;
        Resources.UnloadAsset(_loadedSprite);

        base.CloseWindow(CascadeClose);
        // Restores full scale in case the window closes while the opening scale tween is still
        // below 1.
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
            
        // The close event is raised before CompleteQuest, and every close path completes the
        // quest.
        QuestManager.instance.CallNoneMissionsQuestCloseEvent(this, new QuestEventArgs{QuestID = qid});
        QuestManager.instance.CompleteQuest(qid);
    }

    private IEnumerator ShowButtonWithDelay()
    {
        yield return new WaitForSeconds(1.5f);
        NGUITools.SetActive(okButtonLabel.transform.parent.gameObject, true);
    }

}
