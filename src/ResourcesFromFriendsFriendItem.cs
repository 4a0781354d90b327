/*
 * One row in the friends list: shows a friend's name and photo and alternates the row background
 * color by index.
 */
using System.Collections;
using UnityEngine;

public class ResourcesFromFriendsFriendItem : MonoBehaviour
{
	[SerializeField]
	private UILabel friendName;

	[SerializeField]
	private UITexture photo;

	[SerializeField]
	private UISprite backSprite;

	[SerializeField]
	private Color standartColor;

	[SerializeField]
	private Color additionalColor;

	public void Initialization(string friendId, int index)
	{
		// Only in-game Facebook friends get a name and a photo download; any other id shows "User"
		// and leaves the photo as it was.
		if (FriendsManager.instance.inGameFacebookFriends.ContainsKey(friendId))
		{
			string photoLink = FriendsManager.instance.inGameFacebookFriends[friendId].photoLink;
			StartCoroutine(WaitLoad(photoLink, friendId));
			friendName.text = FriendsManager.instance.inGameFacebookFriends[friendId].aka;
		}
		else
		{
			friendName.text = "User";
		}
		// Even indexes use standartColor and odd ones use additionalColor, e.g. rows 0, 1, 2 get
		// standard, additional, standard.
		backSprite.color = ((index % 2 == 0) ? standartColor : additionalColor);
	}

	private IEnumerator WaitLoad(string photoLink, string friendId)
	{
		// A friend id of "1" gets the offline sprite at 110 by 110 with no download.
		if (friendId == "1")
		{
			photo.mainTexture = UniversalFriendManager.instance.offlineFriendSprite;
			photo.SetDimensions(110, 110);
			yield break;
		}
		// Shows a downloading icon until the request finishes, then either the downloaded texture
		// or the default icon on error.
		UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING);
		if (string.IsNullOrEmpty(photoLink))
		{
			photoLink = "w";
		}
		WWW www = new WWW(photoLink);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			photo.mainTexture = www.texture;
		}
		else
		{
			UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON);
		}
	}
}
