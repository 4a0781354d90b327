/*
 * Shows one in-game friend's name and photo. SetFriendInfo copies the name and photo link from the
 * friends table in FriendsManager and must run before Start. Start then sets the label and
 * downloads the photo, and falls back to the default icon on error.
 */
using System.Collections;
using UnityEngine;

public class FloorsFriendItem : MonoBehaviour
{
    public UITexture photo;
    public UILabel nameLabel;
    private string photoLink;
    private string name;

    public void SetFriendInfo(string id)
    {
        var inData = FriendsManager.instance.inGameFacebookFriends[id];
        name = inData.aka;
        photoLink = inData.photoLink;
        // An empty link gets the default icon here, and Start then ends without downloading.
        if (photoLink == string.Empty)
        {
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON,
                UniversalFriendManager.additionalState.NONE);
        }
        
    }

    IEnumerator Start()
    {
        nameLabel.text = name;
        if (photoLink == string.Empty)
        {
            yield break;
        }
        // The downloading icon stays in place until the request returns.
        UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING,
                UniversalFriendManager.additionalState.NONE);
        WWW www = new WWW(photoLink);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            photo.mainTexture = www.texture;
        }
        else
        {
            UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON,
                UniversalFriendManager.additionalState.NONE);
        }
    }
}
