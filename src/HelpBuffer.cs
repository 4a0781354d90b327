/// <summary>
/// Holds the material sid a search is still looking for while the player travels, so the help can
/// go on after the territory has loaded. Lazy singleton, like HelpManager.
/// </summary>
public class HelpBuffer
{
	private static HelpBuffer _instance;

	private HelpBuffer()
	{
		Sid = string.Empty;
	}

	public static HelpBuffer Instance
	{
		get
		{
			if (_instance == null)
				_instance = new HelpBuffer();
			return _instance;
		}
	}

	/// <summary>
	/// Empty when no search is pending.
	/// </summary>
	public string Sid { get; set; }

	public void Clear()
	{
		Sid = string.Empty;
	}
}
