/*
 * Event data for quests and missions, plus the string codes for quest types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestEventArgs : EventArgs
{
    public QuestEventArgs()
    {
    }

    public int QuestID { get; set; }
    public Dictionary<string, int> missionData { get; set; }
    public GameObject Item { get; set; }

    /// <summary>
    /// Flattens quest data into one dictionary: "finished" and "level" first, then one entry per
    /// mission keyed by its number as text. For a quest with three missions, keys "1" to "3" take
    /// missionAndCount[1] to missionAndCount[3].
    /// </summary>
    public void InitializeQuestArgs(int qId, QuestItemData qData)
    {
        Dictionary<string, int> missions = new Dictionary<string, int>()
        {
            {"finished", qData.finish},
            {"level", qData.level}
        };
        int max = qData.missionAndCount.Count;
        for (int i = 0; i < max; i++)
        {
            missions.Add((i+1).ToString(), qData.missionAndCount[i+1]);
        }

        QuestID = qId;
        this.missionData = missions;
    }
}

public class MissionEventArgs : QuestEventArgs
{
    public MissionEventArgs()
    {
    }

    public int MissionID { get; set; }
}

public static class QuestType
{
    /// <summary>
    /// Quest types are string codes from "0" to "7", not an enum.
    /// </summary>
    public static string Quest = "0";
    public static string Message = "1";
    public static string StartMission = "2";
    public static string Reminder = "3";
    public static string EndMission = "4";
    public static string Secret = "5";
    public static string Story = "6";
    public static string Narrative = "7";
}
