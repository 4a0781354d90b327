
/// <summary>
/// Asks the find manager to locate a material sid, except during the tutorial.
/// </summary>
public class FindRecipeMaterialCommand
{
    public void Execute(int sid)
	{
		if (WorldManager.instance.IsTutorial)
			return;

		Others.FindManager.Find(sid);
    }
}
