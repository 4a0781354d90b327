/// <summary>
/// Lazily created singleton that follows up help searches. TravelHelp stores a territory and a
/// material sid and subscribes to window-close and territory-load events. Whichever event fires
/// first unsubscribes both: a load of the stored territory puts the material sid into HelpBuffer,
/// and a close clears HelpBuffer. Initialize hooks helpHandle to Helper.DoubleHelpEvent, which on a
/// failed search in the treasure island world lights the home button.
/// </summary>
public class HelpManager
{
	private static HelpManager _instance;
	private HelpManager() { }
	public static HelpManager Instance
	{
		get{
			if (_instance == null)
				_instance = new HelpManager();
			return _instance;
		}
	}

	string tempTerrSid;
	string tempMatSid;

	public FingerSlideTipController fingerSlideTip;

	public void Initialize()
	{
		#region HELPER TO READY
		Helper.DoubleHelpEvent += helpHandle;
		#endregion
	}

	public void TravelHelp(string terr_sid, string item_sid)
	{
		Window.OnCloseWindow += handleCloseTravel;
		TravelManager.OnTerritoryLoad += territoryLoad;
		tempTerrSid = terr_sid;
		tempMatSid = item_sid;
	}
	void territoryLoad(string terr_sid)
	{
		Window.OnCloseWindow -= handleCloseTravel;
		TravelManager.OnTerritoryLoad -= territoryLoad;
		if (terr_sid == tempTerrSid)
		{
			HelpBuffer.Instance.Sid = tempMatSid;
		}
	}
	void handleCloseTravel(Window wnd, bool CascadeClose)
	{
		Window.OnCloseWindow -= handleCloseTravel;
		TravelManager.OnTerritoryLoad -= territoryLoad;
		HelpBuffer.Instance.Clear();
	}


	void helpHandle(int sid, bool succeed)
	{
		if(succeed)
		{
			return;
		}
		if (WorldManager.instance.IsTreasureIslandWorld)
		{
			HelpBuffer.Instance.Sid = sid.ToString();
			TopPanelBridge.UIPanel.HomeButtonLightning(true);
			HelpBuffer.Instance.Clear();
		}
	}
}
