/*
 * Converts a list of quest ids into a first-in, first-out queue of DialogItemDTOs at construction
 * and hands them out in order. Each quest's character id selects a localized name key and a sprite
 * path. The dialog text is kept as a key for the view to localize.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using UnityEngine;

public class DialogWindowModel
{
    private readonly Queue<DialogItemDTO> _dialogs = default;

    public DialogWindowModel(QuestDataModel questsDataSO, List<int> questIDs)
    {
        if (questIDs == null)
        {
            throw new ArgumentNullException("DialogWindowModel! questIDs is null");
        }
        
        if (questsDataSO == null)
        {
            throw new ArgumentNullException("DialogWindowModel! QuestsDataSO is null");
        }
        
        _dialogs = new Queue<DialogItemDTO>(questIDs.Count);
        ConvertToDialogItemsDTO(questsDataSO, questIDs);
    }

    private void ConvertToDialogItemsDTO(QuestDataModel questsDataSO, List<int> questIDs)
    {
        foreach (int questID in questIDs)
        {
            QuestData quest = questsDataSO.GetQuest(questID);
            int characterID = quest.character;
            
            // Character ids 7 and 8 both stand for the player hero and are replaced by the current
            // hero type: 7 for Male, 8 for Female, 0 for any other type. For example, quest
            // character 8 with a Male hero gives the name key "personages:7:name" and the sprite
            // "BigSprites/Quests/QuestPic_7".
            if (characterID == 7 || characterID == 8)
            {
                switch (SceneGameDataManager.instance.HeroView)
                {
                    case (HeroType.Male):
                        characterID = 7;
                        break;
                    case (HeroType.Female):
                        characterID = 8;
                        break;
                    default:
                        characterID = 0;
                        break;
                }
            }
            // The name is looked up now, so a missing name key throws inside the constructor.
            // DialogText stays a key that DialogItemComponent resolves later.
            var dialogItem = new DialogItemDTO()
            {
                CharacterName = Lang.localeDictionary["personages:" + characterID + ":name"],
                CharacterSpriteName = "BigSprites/Quests/QuestPic_" + characterID,
                DialogText = quest.description,
            };
            _dialogs.Enqueue(dialogItem);
        }
    }

    /// <summary>
    /// Returns up to questCount dialogs and removes them from the queue, so each is returned once.
    /// For example, with 3 queued, a call with 2 returns 2 and leaves 1; the next call with 2
    /// returns 1.
    /// </summary>
    public List<DialogItemDTO> GetDialogQuests(int questCount)
    {
        List<DialogItemDTO> questItems = new List<DialogItemDTO>(questCount);
        
        // questItems.Count starts at 0 (the constructor argument is capacity, not count), so the
        // loop runs at most questCount times. Zero returns an empty list, and a negative value
        // throws in the List constructor.
        for (int i = questItems.Count; i < questCount; i++)
        {
            if (_dialogs.Count != 0)
            {
                var dequeuedElement = _dialogs.Dequeue();
                questItems.Add(dequeuedElement);
            }
            else
            {
                break;
            }
        }
        
        return questItems;
    }
}
