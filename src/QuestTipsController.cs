/*
 * Drives a quest tip window that guides the player toward a quest target when clicked. Handle
 * takes the unit from param, wires the window's click event and the interface on/off event, and
 * UnHandle removes both and destroys the object. A click with a known unit picks it and calls
 * OnHelp with the first target of mission 1. Without a unit, it searches by mission 1's first map
 * id and opens the shop if nothing is found outside the treasure island world. The tip is shown
 * two seconds after the interface turns on, once the window queue is empty, and hidden when the
 * interface turns off; in a friend world neither happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using SearchUnit;

public class QuestTipsController : TipController
{
    private QuestTipWindow tipWindow;
    private Unit unit;
    public int sid;

    public override void Handle(object param = null, int _sid = 0)
    {
        unit = param as Unit;
        if (unit == null)
        {
            Debug.LogWarning("QuestTipsController.Handle: unit = null");
        }
        tipWindow = GetComponent<QuestTipWindow>();
        tipWindow.ClickEvent += clickHandler;
        // A zero _sid keeps the sid already set on the component.
        if (_sid != 0)
        {
            sid = _sid;
        }

        InterfaceManager.OnInterfaceSwitch += uiOnOffHandler;
    }

    public override void UnHandle()
    {
        tipWindow.ClickEvent -= clickHandler;

        InterfaceManager.OnInterfaceSwitch -= uiOnOffHandler;
        Destroy(gameObject);
    }

    private void clickHandler(object sender, System.EventArgs e)
    {
        var quest = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(sid);
        if (unit != null)
        {
            RaycastThrow.Instance.pickedUnit = unit.gameObject;
            int trgt = 150;
            List<int> targets = quest.GetMission(1).target;
            // Mission 1's first target is used; an empty target list throws here.
            trgt = targets[0];
            OnHelpParameter vParam = new OnHelpParameter();
            vParam.QuestID = string.Empty;
            // A target of 7, for example, gives the JSON {"target" : [7]}.
            vParam.jsonData = JsonMapper.ToObject("{\"target\" : [" + trgt + "]}");
            unit.OnHelp(vParam);
        }
        else
        {
            // The found unit is stored in the field, so later clicks take the first branch.
            unit = findUnit(sid);
            if (unit == null && !WorldManager.instance.IsTreasureIslandWorld)
            {
                int shopID = quest.GetMission(1).map[0];
                WindowManager.instance.AddWindowToQueue(WindowUtility.shopWindow, WindowPriority.Normal);
                Helper.GoToShop(shopID);
            }
            else if (unit != null)
            {
                RaycastThrow.Instance.pickedUnit = unit.gameObject;
                unit.OnHelp(string.Empty);
            }
        }
    }

    private void uiOnOffHandler(bool enabled)
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            return;
        }
        if (enabled)
        {
            // Started by name so that StopCoroutine("showTip") can cancel a pending show.
            StartCoroutine("showTip");
        }
        else
        {
            StopCoroutine("showTip");
            if (tipWindow != null)
            {
                tipWindow.tween.PlayForward();
            }
        }
    }

    private IEnumerator showTip()
    {
        yield return new WaitForSeconds(2f);
        // Polls every 0.2 s until no windows are queued, so the tip does not appear while queued
        // windows are still pending.
        while (WindowManager.instance.WindowsQueue.Count > 0)
        {
            yield return new WaitForSeconds(0.2f);
        }
        if (tipWindow != null)
        {
            tipWindow.tween.PlayReverse();
        }
    }

    private Unit findUnit(int quest_id)
    {
        // Mission 1's first map id is the only search target; the result's unit may be null.
        int mapId = GameData.GetModel<GameDataModel.QuestDataModel>().GetQuest(quest_id).GetMission(1).map[0];
        List<int> targets = new List<int>();
        targets.Add(mapId);
        SearchUnitModule.UnitSearchResult result = SearchUnitModule.Instance.FindUnitFromHelp(targets, false);
        Unit unit = result.unit;
        return unit;
    }

    private void OnDestroy()
    {
        InterfaceManager.OnInterfaceSwitch -= uiOnOffHandler;
    }
}
