/*
 * Shows one world entry, using the world id as the sprite name and sizing the sprite to width 136
 * with its aspect kept. Click closes the world window, flags a world change and starts travel to
 * that world's own island.
 */
using UnityEngine;

public class WorldItem : MonoBehaviour {
	
	public UILabel titleLabel;
	public UISprite sprite;

    private string worldId;

	public void Initialization(string title, string worldId){
        this.worldId = worldId;
        titleLabel.text = title;
        sprite.spriteName = worldId.ToString();
        sprite.MakePixelPerfect();
        sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        sprite.SetDimensions(136, 10);
	}

	public void Click(){
	    WindowManager.instance.GetWindow(WindowUtility.worldWindow).CloseWindow(false);
        AppManager.instance.needChangeWorld = true;
        AppManager.instance.SetChangeWorldName(worldId, TravelType.ToOwnIsland);
	    TravelManager.instance.LoadTerritoryWithTravelWindow(worldId, TravelType.ToOwnIsland);

	}
}
