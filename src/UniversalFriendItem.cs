/*
 * Picks a photo texture for a friend entry from static textures. SetPhoto maps the icon state to a
 * texture. The DEFAULT state defers to the additional state, which chooses the add icon, the
 * question mark or the plain default. The textures are static and set only by SetTextures, so any
 * SetPhoto call made before SetTextures assigns null.
 */
using UnityEngine;

public class UniversalFriendItem
{
	public enum stateIcon{
		DEFAULTFBICON,
		DOWNLOADING,
		DEFAULT
	}
	public enum additionalState{
		QUESTIONMARK,
		ADDICON,
        NONE
	}

	public static Texture defaultFBSprite;
	public static Texture downloadingSprite;

	public static Texture defaultSprite;
	public static Texture defaultAddSprite;
	public static Texture defaultQuestionMark;

	public static void SetTextures(Texture _defaultFBSprite, Texture _downloadingSprite, Texture _defaultSprite, Texture _defaultAddSprite, Texture _defaultQuestionMark){
		defaultFBSprite = _defaultFBSprite;
		downloadingSprite = _downloadingSprite;
		defaultSprite = _defaultSprite;
		defaultAddSprite = _defaultAddSprite;
		defaultQuestionMark = _defaultQuestionMark;
	}

	private static Texture GetAdditionalTexture(additionalState addState){
		Texture texture = null;
		switch(addState){
			case additionalState.ADDICON:
				texture = defaultAddSprite;
				break;
			case additionalState.QUESTIONMARK:
				texture = defaultQuestionMark;
				break;
            case additionalState.NONE:
                texture = defaultSprite;
                break;
		}
		return texture;
	}
	
	public static void SetPhoto(UITexture photo, stateIcon state, additionalState addState = additionalState.NONE) {
		Texture texture = null;
		switch(state){
			case stateIcon.DEFAULTFBICON:
				texture = defaultFBSprite;
				break;
			case stateIcon.DOWNLOADING:
				texture = downloadingSprite;
				break;
			case stateIcon.DEFAULT:
				// The additional state matters only here. Its default of NONE gives defaultSprite.
				texture = GetAdditionalTexture(addState);
				break;
        }
        photo.mainTexture = texture;
    }
}
