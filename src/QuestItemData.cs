using System.Collections.Generic;

/// <summary>
/// A class for the quest game model.
/// </summary>
public class QuestItemData
{
    /// <summary>
    /// An amount of collected mission goals.
    /// </summary>
    public int finish;

    /// <summary>
    /// A model of endless mission.
    /// List of goalSids and goalCounts. 
    /// </summary>
    public Dictionary<int, int> missionAndCount;
    public int level;
    public int qId;

    /// <summary>
    /// This overload leaves level at 0.
    /// </summary>
    public QuestItemData(int finish, Dictionary<int,int> missionAndCount, int qId)
    {
        this.qId = qId;
        this.finish = finish;
        this.missionAndCount = missionAndCount;
    }

    public QuestItemData(int finish, Dictionary<int, int> missionAndCount, int level, int qId)
    {
        this.finish = finish;
        this.missionAndCount = missionAndCount;
        this.level = level;
        this.qId = qId;
    }

}
