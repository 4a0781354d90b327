/*
 * Lazily created singleton holding the visited friend's ids, photo link and parsed JSON. A
 * non-null friendId marks a friend island.
 */
using System.Collections.Generic;
using LitJson;

public class FriendData
{
	private static FriendData _instance;

	public string friendId;

	public string userId;

	public string photoLink;

	private JsonData friendData;

	private FriendData()
	{
	}

	public static FriendData instance
	{
		get
		{
			return _instance ?? (_instance = new FriendData());
		}
	}

	public void SetFriendData(string friendId, string userId, string photoLink, string friendData, Dictionary<string, InGameFriendData> neighbors)
	{
		this.friendId = friendId;
		this.userId = userId;
		this.photoLink = photoLink;
		// Parses the JSON text into a LitJson tree returned by GetFriendData.
		this.friendData = JsonMapper.ToObject(friendData);
	}

	public JsonData GetFriendData()
	{
		return friendData;
	}

	public void ClearFriendData()
	{
		// photoLink is left as is; clearing friendId makes IsFriendIsland false.
		friendId = null;
		userId = null;
		friendData = null;
	}

	public bool IsFriendIsland()
	{
		return friendId != null;
	}
}
