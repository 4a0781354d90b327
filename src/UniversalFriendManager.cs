/*
 * Picks the texture an avatar icon shows. SetPhoto maps the main state to a texture, and for
 * DEFAULT only it asks GetAdditionalTexture to choose by the additional state.
 */
using UnityEngine;

public class UniversalFriendManager : MonoBehaviour
{
    private static UniversalFriendManager _instance;

    public static UniversalFriendManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UniversalFriendManager>();
            }
            return _instance;
        }
    }

    public enum stateIcon
    {
        DEFAULTFBICON,
        DOWNLOADING,
        DEFAULT
    }
    public enum additionalState
    {
        QUESTIONMARK,
        ADDICON,
        NONE
    }
    public Texture defaultFBSprite;
    public Texture downloadingSprite;
    public Texture defaultSprite;
    public Texture defaultAddSprite;
    public Texture defaultQuestionMark;
    public Texture offlineFriendSprite;

    /// <summary>
    /// NONE maps to defaultSprite, so DEFAULT without an additional state shows the plain default;
    /// a value outside the three cases gives null.
    /// </summary>
    Texture GetAdditionalTexture(additionalState addState)
    {
        Texture tex = null;
        switch (addState)
        {
            case additionalState.ADDICON:
                tex = defaultAddSprite;
                break;
            case additionalState.QUESTIONMARK:
                tex = defaultQuestionMark;
                break;
            case additionalState.NONE:
                tex = defaultSprite;
                break;
        }
        return tex;
    }

    public void SetPhoto(UITexture photo,stateIcon state,additionalState addState = additionalState.NONE)
    {
        Texture tex = null;
        switch (state)
        {
            case stateIcon.DEFAULTFBICON:
                tex = defaultFBSprite;
                break;
            case stateIcon.DOWNLOADING:
                tex = downloadingSprite;
                break;
            case stateIcon.DEFAULT:
                tex = GetAdditionalTexture(addState);
                break;
        }
            // The chosen texture replaces the photo's main texture, even when the state matched no
            // case and it is null.
            photo.mainTexture = tex;
    }
}
