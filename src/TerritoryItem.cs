/*
 * Drives one territory icon in the travel window. A click either closes the window, goes to "143"
 * through ReturnHome, or loads the icon's sid; a press shows a tooltip. Highlight and OnEnable
 * start timed effects that call EffectOn and TickOn through Invoke. The fromHelp flag that
 * Highlight sets stops TickOn from turning the shine back on.
 */
using UnityEngine;
using SaveManagerNamespace;

public class TerritoryItem : MonoBehaviour {
	private static string TENTSID = string.Empty;
	
	public string sid;
	public UISprite sprite;
	public bool isTreasureIsland;
	public TweenScale tweenScale;
	public GameObject particles;
	public GameObject tick;
	public GameObject shine;
	public GameObject shineRound;
	
	private bool isOpen;
	
	public bool IsHighlight {get; private set;}
	
	public bool fromHelp;
	
	void Awake(){
		
		// The object named HomeButton uses the last scene name saved in prefs while in a friend's
		// world, and "143" otherwise; every other icon uses its own GameObject name as sid.
		if (name == "HomeButton")
			if (WorldManager.instance.IsFriendWorld)
				sid = PrefsManager.GetObj(PrefsTypes.LastSceneName).ToString();
			else
				sid="143";
		else
			sid = name;
		
		sprite = GetComponent<UISprite>();
	}
	
	void OnClick(){
		SoundManager.Instance.PlaySingle("Click");
		
	
		// Clicking the territory that is already loaded, while in your own world, only closes the
		// travel window.
		if (Application.loadedLevelName == sid && !WorldManager.instance.IsFriendWorld){
			WindowManager.instance.GetWindow(WindowUtility.travelWindow).CloseWindow();
			return; 
		}

		if (name=="HomeButton"){
			if (!FriendScrollItem.canClick)
				return;
			
			// On the treasure island world, home is loaded only when the ship window reports an
			// empty hold. Otherwise execution falls through, and the general path below loads this
			// item's sid instead.
			if (WorldManager.instance.IsTreasureIslandWorld){
				ShipWindow shipWindow = WindowManager.instance.GetWindow(WindowUtility.shipWindow) as ShipWindow;
				
				if (shipWindow!=null && shipWindow.IsHoldEmpty()){
					ReturnHome();
					return;
				}
				
			}else{
				ReturnHome();
				return;
			}
		}


		TravelWindow window = WindowManager.instance.GetWindow(WindowUtility.travelWindow) as TravelWindow;
		window.CheckIfWorldOpened(sid);
		TravelManager.instance.LoadTerritoryWithTravelWindow(sid, TravelType.ToOwnIsland);
		WindowManager.instance.GetWindow(WindowUtility.travelWindow).CloseWindow();
		
	}
	
	public void ReturnHome(){
		if (WorldManager.instance.IsFriendWorld)
			FriendData.instance.ClearFriendData();
		
		TravelManager.instance.LoadTerritoryWithTravelWindow("143", TravelType.ToOwnIsland);
		WindowManager.instance.GetWindow(WindowUtility.travelWindow).CloseWindow();
	}
	
	public void OnPress(bool isPressed){
		if (isPressed){
			ToolTipManager.instance.showTime = 60;
			ToolTipManager.instance.ShowToolTipBySidAutoTitle(transform.root.gameObject, gameObject, sid , Vector2.one, new Vector2(-10, 90));
		}
	}
	
	public void Highlight(bool light){
		if (light){
			// Clears every territory's shine and sets fromHelp on all of them, so only this icon
			// shines and a later TickOn leaves the shine off.
			foreach(TerritoryItem t in WindowManager.instance.GetWindow<TravelWindow>(WindowUtility.travelWindow).territories) {
				t.fromHelp = true;
				NGUITools.SetActive(t.shine, false);
			}
			NGUITools.SetActive(shine, true);
			iTween.ScaleFrom(shine, iTween.Hash("scale", Vector3.zero, "easetype",iTween.EaseType.easeOutSine, "delay", 0.5f, "time",0.8f));
			NGUITools.SetActive(shineRound, false);
			// EffectOn fires at 1.15 s, after the shine's 0.5 s delay, while its 0.8 s scale tween
			// is still running.
			Invoke("EffectOn", 1.15f);
		}
		
		IsHighlight = light;
	}
	
	void OnEnable() {
		NGUITools.SetActive(shineRound, true);
		// Only the icon for the loaded scene gets the tick. Its scale is reset to 1 first so
		// ScaleFrom grows it from zero to full size, and TickOn shows the tick after 1 s.
		if (sid == Application.loadedLevelName){
			NGUITools.SetActive(tick, false);
			NGUITools.SetActive(shine, false);
			if (tick)
				if (tick.transform.localScale.x < 1)
					tick.transform.localScale = Vector3.one;
			
			if (tick)
				iTween.ScaleFrom(tick, iTween.Hash("scale", Vector3.zero, "easetype",iTween.EaseType.easeOutSine, "time", 0.8f));
			Invoke("TickOn", 1);
		}else{
			NGUITools.SetActive(tick, false);
			NGUITools.SetActive(shine, false);
		}
		
		// Turning off the particles and the pulse tween undoes what EffectOn enabled, so a
		// re-enabled icon starts without the highlight effect.
		NGUITools.SetActive(particles, false);
		if (tweenScale != null && tweenScale.enabled)
			tweenScale.enabled = false;
	
	}
	
	void EffectOn(){
		NGUITools.SetActive(particles, true);
		Destroy(GetComponent<iTween>());
		transform.localScale = Vector3.one;
		tweenScale.enabled = true;
	}
	
	void TickOn(){
		NGUITools.SetActive(tick, true);
		if (!fromHelp)
			NGUITools.SetActive(shine, true);
		else
			NGUITools.SetActive(shine, false);
		
	}
	
	public void OpenCloseZone(bool open){
		if (open) isOpen = true;
		else isOpen = false;
	}
	
	void OnDisable(){
	}
}
