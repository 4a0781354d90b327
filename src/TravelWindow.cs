/*
 * Runs the travel map window. On open it animates the header, footer and icons in, and it shows
 * the upgrade button only outside the "143" scene. On close it restores positions, icons and the
 * main camera's mask. OpenWindow can highlight one territory and relabel another from its
 * parameters. After 0.5 s it calls OpenIconsTween, which zeroes the camera's culling mask until
 * CloseWindow sets it back to -1.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TravelWindow : Window 
{
	public UILabel titleLabel;
	public GameObject topElement;
	public GameObject bottomElement;
	public GameObject backElement;
	public GameObject[] travelElement;
	public GameObject[] backPanels;
	public GameObject upgradeButton;
	public UILabel upgradeLabel;
	public List<TerritoryItem> territories = new List<TerritoryItem>();
    public GameObject loadWindow;
    public UILabel loadWindowLabel;

	private Dictionary<string, int> zoneOpenLevel; // название, уровень
	private int portMaxLevel = 99;

    public UI2DSprite map1_Sprite;
    private Sprite loadedSprite;
    private AsyncOperation ao;

    void Start () 
	{
		Translate();
	}
	
	void Translate()
	{
		titleLabel.text = Lang.localeDictionary["flash:1432116737753"];
		// The label follows the same "143" scene test as the branch OpenUpgradeWindow takes.
		if (Application.loadedLevelName == "143")
		{
			upgradeLabel.text = Lang.localeDictionary["flash:1393580216438"];
		}
		else
		{
			upgradeLabel.text = Lang.localeDictionary["flash:1382952379764"];
		}
	}
	
	public void OpenUpgradeWindow()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (Application.loadedLevelName == "143")
		{
		    var hash = new Hashtable();
            	
            // Needs a picked unit with a Unit component whose sid has a storage entry; that
            // entry's "devel" data goes to the construct window.
            var jsonData =  GameData.instance.jsonData["storage"][RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid];
		    hash.Add("data",jsonData["devel"]);
		    WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.Normal, hash);
		    CloseWindow();
		}
		else
		{
			if (WorldManager.instance.IsFriendWorld)
				FriendData.instance.ClearFriendData();
			TravelManager.instance.LoadTerritoryWithTravelWindow("143", TravelType.ToOwnIsland);
			CloseWindow();
			return; 
		}
	}

	public override void OpenWindow (int id,Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		if (contentParams != null)
		if (contentParams.ContainsKey("highlight"))
		{
			foreach (var t in territories)
			{	
				if (t.sid == contentParams["highlight"] as string)
				{
					t.Highlight(true);
				}	
				// The break ends the scan at the territory matching "title", so a "highlight"
				// match later in the list is never reached. A parameter that is not a string
				// compares as null.
				if (t.sid == contentParams["title"] as string)
				{
					UILabel gg = t.gameObject.GetComponentInChildren<UILabel>();
					gg.text = Lang.GetTitle(int.Parse(t.sid));
					gg.enabled = false;
					break;
				}	
			}
		}
		if (Application.loadedLevelName == "143") 
		{
			NGUITools.SetActive(upgradeButton, false);
		}  
		else 
		{
			NGUITools.SetActive(upgradeButton, true);
		}
		
		Destroy(GetComponent<iTween>());
		iTween.ScaleFrom(backElement.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
		// Top and bottom move from the 445 and -450 positions that CloseWindow leaves them at, to
		// 323 and -315, over 1 s.
		iTween.MoveTo(topElement.gameObject, iTween.Hash("islocal",true, "y",323f, "movetopath",true, "time", 1f));
		iTween.MoveTo(bottomElement.gameObject, iTween.Hash("islocal",true, "y",-315f, "movetopath",true, "time", 1f));
		Invoke("OpenIconsTween",0.5f);

        SetSprite();
	}

    private void SetSprite()
    {
        loadedSprite = Resources.Load<Sprite>("BigSprites/TravelSprites/map_1sm");
        map1_Sprite.sprite2D = loadedSprite;
    }
	
	public override void CloseWindow (bool CascadeClose = false)
	{
        map1_Sprite.sprite2D = null;
        Resources.UnloadAsset(loadedSprite);
		base.CloseWindow(CascadeClose);
		
		// -1 sets every layer bit, undoing the mask of 0 that OpenIconsTween applied.
		Camera.main.cullingMask = -1;
		
		ClearObjects();
		
		topElement.transform.localPosition = new Vector3(0f, 445f, 0f);
		bottomElement.transform.localPosition = new Vector3(0f, -450f, 0f);
		foreach(GameObject acs in travelElement)
		{
			acs.GetComponent<UISprite>().enabled = false;
			acs.GetComponentInChildren<UILabel>().text = string.Empty;
		}
	}
	
	public void OpenIconsTween()
	{
		// With a mask of 0, the main camera renders no layers while the window is open.
		Camera.main.cullingMask = 0;
		
		if (backElement.gameObject.transform.localScale.x < 1){
			backElement.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		foreach(GameObject acs in travelElement)
		{
			acs.GetComponent<UISprite>().enabled = true;
			acs.GetComponentInChildren<UILabel>().enabled = true;
			iTween.ScaleFrom(acs.gameObject, iTween.Hash("scale", Vector3.zero, "easetype",iTween.EaseType.easeOutSine, "time", 0.8f));
		}
	}
	
	public bool CheckIfWorldOpened(string zoneSid)
	{

		// A zone is open only if its storage entry has no "charge" key and its sid is in
		// openWorldSids. For example, "20" with no charge and 20 in the list gives true. Any
		// "charge" key gives false without parsing the sid.
		var wasZoneOpened = (!GameData.instance.jsonData["storage"][zoneSid].Keys.Contains("charge"));
		if (wasZoneOpened)
		{
			if (WorldManager.instance.openWorldSids.Contains(int.Parse(zoneSid)))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

	}
	
	private IEnumerator OpenZones()
	{
		yield return new WaitForEndOfFrame();
		zoneOpenLevel = new Dictionary<string, int>();
		var data = GameData.instance.jsonData["storage"]["765"]["devel"]["open"];

		// Only index 0 of the open list is read, so every collected sid gets level 1; a duplicate
		// sid would make Add throw.
		for (int i = 0; i < 1; i++)
		{
			foreach (var sid in data[i].Keys)
			{
				zoneOpenLevel.Add(sid.ToString(), i + 1);
			}
		}

		// Each territory is flagged open exactly when its sid is a key of zoneOpenLevel.
		foreach (var t in territories)
		{
			if (zoneOpenLevel.ContainsKey(t.sid))
			{
				t.OpenCloseZone(true);
			}
			else
			{
				t.OpenCloseZone(false);
			}
		}
	}
}
