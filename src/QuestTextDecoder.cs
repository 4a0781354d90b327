using GameDataModel;

/// <summary>
/// Turns a quest into the text of its tip bubble: the quest's description, read from the locale.
/// </summary>
public static class QuestTextDecoder
{
	/// <summary>
	/// Empty for a quest the quest table does not have.
	/// </summary>
	public static string GetTipText(int questId)
	{
		QuestDataModel quests = GameData.GetModel<QuestDataModel>();
		if (quests == null || !quests.Contains(questId))
		{
			return string.Empty;
		}
		return Lang.localeDictionary[quests.GetQuest(questId).description];
	}
}
