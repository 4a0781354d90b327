/*
 * Shows a loading window in which clouds and a picture fade in while a territory loads, and tears
 * it down once all units have loaded. OpenWindow hooks UnparentWindow to the territory-load event
 * and calls Initialization. Initialization sets the title, subscribes FlyAway to the
 * all-units-loaded event and starts the fade-in. UnparentWindow lets the window survive the scene
 * change, so FlyAway can later reverse the tweens, unload the picture and destroy the window.
 */
using UnityEngine;
using System.Collections;

public class TravelLoadWindow : Window 
{
	public UI2DSprite mainSprite;
	private Sprite loadedSprite;
	public UILabel titleLabel;
	public GameObject sprite;
	public TweenAlpha[] tweenClouds = new TweenAlpha[2];
	public TweenAlpha tweenSprite;
	
	public void Initialization(string islandSid,bool goToFriend=false)
	{
		if (goToFriend)
		{
			titleLabel.text = Lang.localeDictionary["flash:1382952380329"];
		}
		else
		{
			// islandSid must parse as an int here; the friend branch never reads it.
			var title = Lang.GetTitle(int.Parse(islandSid));
			titleLabel.text = string.Format("{0} {1}",Lang.localeDictionary["flash:1512474851388"], title);
		}
		Subscribe();
		SetPicture();
		StartCoroutine(FlyHere());
	}
	
	void Subscribe()
	{
		UnitPool.OnAllUnitsLoad += FlyAway;
	}
	void Unscribe()
	{
		UnitPool.OnAllUnitsLoad -= FlyAway;
	}
	
	IEnumerator FlyHere()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		foreach (var tween in tweenClouds)
		{
			tween.duration = 0.5f;
			tween.delay = 0.1f;
		    NGUITools.SetActive(tween.gameObject, true);
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		tweenSprite.duration = 0.5f;
		tweenSprite.delay = 0.1f;
		NGUITools.SetActive(sprite, true);
		tweenSprite.ResetToBeginning();
		tweenSprite.PlayForward();
		yield break;
	}
	
	void SetPicture() 
	{
		loadedSprite = Resources.Load<Sprite>("BigSprites/Travel/TravelPic");
		mainSprite.sprite2D = loadedSprite;
		mainSprite.SetDimensions(702,522);
	}
	
	public void UnparentWindow(string arg)
		{
		// Unity's overloaded null check is true for a destroyed object, so a load event that
		// arrives after the window is gone returns here.
		if (this == null)
			return;
		gameObject.transform.parent = null;
		DontDestroyOnLoad(gameObject);
		gameObject.name = "TravelLoadWindow_clone";
		}
	
	void FlyAway()
		{
		// Unsubscribing first makes FlyAway run once for each Initialization.
		Unscribe();
		NGUITools.SetActive(titleLabel.transform.parent.gameObject, false);
		foreach (var tween in tweenClouds)
			{
			tween.delay = 0;
			tween.duration = 0.5f;
			tween.PlayReverse();
			}
		
		tweenSprite.delay = 0;
		tweenSprite.duration = 0.5f;
		tweenSprite.PlayReverse();
		
		mainSprite.sprite2D = null;
		Resources.UnloadAsset(loadedSprite);
		Destroy(gameObject);
		}
	
	public override void OpenWindow (int id,Hashtable contentParams)
	{
		base.OpenWindow(id,contentParams);
		TravelManager.OnTerritoryLoad += UnparentWindow;
		if (contentParams.ContainsKey("goToFriend"))
			{
			var goToFriend = (bool)contentParams["goToFriend"];
			Initialization(contentParams["islandId"] as string, goToFriend);
			}
		else
			{
			Initialization(contentParams["islandId"] as string, false);
			}
	}
	
	public override void CloseWindow (bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
	}
}
