/*
 * Carries the data for a help request: a quest id, a JSON payload, a unit, a collect flag, and an
 * OnHelpParameterNew holding the action and window types. ToString prints each field on its own
 * line, except HelpParam.
 */
using LitJson;
using System.Text;

public class OnHelpParameter
{
	public string QuestID { get; set; }

	public JsonData jsonData { get; set; }

	public Unit Unit { get; set; }

	public bool Collect { get; set; }

    public OnHelpParameterNew HelpParam { get; set; }

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append("\nQuestID:"+QuestID);
		builder.Append("\njsonData:"+jsonData);
		builder.Append("\nUnit:"+Unit);
		builder.Append("\nCollect:"+Collect);
		return builder.ToString();
	}
}

public class OnHelpParameterNew
{
    public SearchUnit.ActionEnum ActionType { get; set; }
    public SearchUnit.WindowsHelperEnum WindowOpenType { get; set; }
}
