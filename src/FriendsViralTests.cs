/*
 * Sends the three help-endpoint requests on key presses: Q asks for help, W sends help and E
 * requests the invite list. Each request carries this device's ID and the friend keys typed into
 * the inspector, not the key from SocialNetworkingManager. Replies are only logged by
 * CallBackTest, so the raw server text can be checked without FriendsViralManager's save or
 * cooldown rules.
 */
using UnityEngine;

public class FriendsViralTests : MonoBehaviour 
{
	/// <summary>
	/// This device's own friend key, sent as fk.
	/// </summary>
	public string MyFK;
	/// <summary>
	/// The other player's friend key, sent as friend.
	/// </summary>
	public string FriendFK;
	public int ActionID = 228;


	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// GetKeyDown is true only in the frame the key goes down, so holding a key sends just one
		// request.
		if(Input.GetKeyDown(KeyCode.Q))
		{
			AskForHelp();
		}

		if(Input.GetKeyDown(KeyCode.W))
		{
			HelpToFriend();
		}

		if(Input.GetKeyDown(KeyCode.E))
		{
			GetAllRequests();
		}
	}

	void AskForHelp()
	{
		// Same fields as FriendsViralServerManager.AskFriendForHelp, except that fk comes from
		// MyFK.
		WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new System.Collections.Generic.Dictionary<string, string> 
		                                                            {
			                                                            {"ctr", "help" },
			                                                            {"act", "request" },
			                                                            {"uID", SystemInfo.deviceUniqueIdentifier },
			                                                            {"fk", MyFK},
			                                                            {"actID", ActionID.ToString()},
			                                                            {"friend", FriendFK}
		                                                            }, WebRequestPost.RouteType.Null, CallBackTest);
	}

	void HelpToFriend()
	{
		WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new System.Collections.Generic.Dictionary<string, string> 
		                                                            {
			                                                            {"ctr", "help" },
			                                                            {"act", "send" },
			                                                            {"uID", SystemInfo.deviceUniqueIdentifier },
			                                                            {"fk", MyFK},
			                                                            {"actID", ActionID.ToString()},
			                                                            {"friend", FriendFK}
		                                                            }, WebRequestPost.RouteType.Null, CallBackTest);
	}

	void GetAllRequests()
	{
		// Unlike the manager's list request, this one also sends actID and friend.
		WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new System.Collections.Generic.Dictionary<string, string> 
		                                                            {
			                                                            {"ctr", "help" },
			                                                            {"act", "requestlist" },
			                                                            {"uID", SystemInfo.deviceUniqueIdentifier },
			                                                            {"fk", MyFK},
			                                                            {"actID", ActionID.ToString()},
			                                                            {"friend", FriendFK}
		                                                            }, WebRequestPost.RouteType.Null, CallBackTest);
	}
	
	/// <summary>
	/// Any failure while reading the reply is swallowed, so a bad response leaves no log at all.
	/// </summary>
	void CallBackTest(object sender)
	{
		try
		{
			WebRequestPost.WebRequestCallBackResult wbr = (WebRequestPost.WebRequestCallBackResult)sender;
			Debug.LogWarning("CallBackText " + wbr.ResultString);
		}
		catch
		{
			
		}                      
	}
}
