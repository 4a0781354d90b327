/*
 * Window that plays a queue of quest dialogs. OpenWindow reads quest ids from
 * contentParams["dialogQuests"], builds a DialogWindowModel from the quest data and hands the
 * first dialog to the view. Each UpdateDialogs call takes the next dialog from the model and
 * passes it on, closing the window once the queue is empty. UpdateDialogs relies on OpenWindow
 * having run, because _model is created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using GameDataModel;
using UnityEngine;

public class DialogWindowController : Window
{
    [SerializeField]
    private DialogWindowView view = default;
    
    private DialogWindowModel _model = default;

    private void Initialize(List<int> dialogQuests)
    {
        QuestDataModel questData = GameData.GetModel<QuestDataModel>();
        _model = new DialogWindowModel(questData, dialogQuests);
        
        // Takes one dialog off the queue, so UpdateDialogs continues with the second one.
        var firstInitDialogs = _model.GetDialogQuests(1);
        if (firstInitDialogs.Count != 0)
        {
            view.Initialize(firstInitDialogs[0]);
        }
        else
        {
            // With an empty id list the view is left as it was, and the window stays open.
            DebugLogger.Log(null, "Failed to initialize DialogWindowView!", LogColor.Red, default(LogPriority));
        }
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        NGUITools.SetActive(gameObject, true);
        // The as cast yields null both when the key is missing and when the value is not a
        // List<int>; either case throws below.
        var dialogQuests = contentParams["dialogQuests"] as List<int>;
        if (dialogQuests == null)
        {
            throw new ArgumentNullException("DialogWindowController! DialogQuests is null");
        }
        
        Initialize(dialogQuests);
    }

    public void UpdateDialogs()
    {
        var newDialog = _model.GetDialogQuests(1);
        if(newDialog.Count == 0)
        {
            CloseWindow();
        }
        else
        {
            view.UpdateDialogs(newDialog[0]);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }
    
}
