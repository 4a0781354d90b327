/*
 * Tracks, for each configured action ID, which friends the player has asked for help and which
 * friends they have sent help to, under a cooldown that clears both lists when it expires.
 * Initialization must run before anything else, because it builds the static data, loads the saved
 * state and creates the server client. Most queries and both actions call CheckTime first, so
 * expired cooldowns are cleared on use rather than on a timer. Refresh pulls invite lists from the
 * server into a static cache and raises OnInvatesRefresh.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using LitJson;

namespace FriendsViral
{
	[Serializable]
	public class ConcreteActionSave
	{
		/// <summary>
		/// End of the running cooldown in UnixTime.instance.GetNowTime units; 0 means no cooldown
		/// has started for this action.
		/// </summary>
		public int coldawnEndTime;
		public List<string> friendAskIDs = new List<string>();
		public List<string> friendHelpIDs = new List<string>();
	}

	[Serializable]
	public class FriendsViralSave
	{
		/// <summary>
		/// Keyed by action ID; LoadSave adds an empty entry for each action ID the static data
		/// lists.
		/// </summary>
		public Dictionary<int, ConcreteActionSave> actions = new Dictionary<int, ConcreteActionSave>();
	}
};


public static class FriendsViralManager
{
	static FriendsViral.FriendsViralSave save;
	static FriendsViral.FriendsViralData data;
	static FriendsViral.FriendsViralServerManager server;

	public const string SaveKeyName = "FriendsViral";

	/// <summary>
	/// Latest invite lists from the server, keyed by action ID; this cache is not saved, so it
	/// stays empty until a Refresh reply arrives.
	/// </summary>
	static Dictionary<int, FriendsViralInvates> _invates = new Dictionary<int, FriendsViralInvates>();

	public static event Action OnInvatesRefresh;

	private const int refreshDelay = 5;
	private static int refreshDelayEnd;

	public static void Initialization(JsonData jsonData)
	{
		// Data must load before the save, because LoadSave adds entries for the action IDs the
		// data lists.
		LoadData();
		LoadSave(jsonData);

		server = new FriendsViral.FriendsViralServerManager();
	}

	static void LoadData()
	{
		data = new FriendsViral.FriendsViralData();
	}

	static void LoadSave(JsonData jsonData)
	{
		try
		{
			// The LitJson node is turned back into text so Newtonsoft can build the typed save;
			// any exception here falls back to an empty save.
			save = JsonConvert.DeserializeObject<FriendsViral.FriendsViralSave>(JsonMapper.ToJson(jsonData[SaveKeyName]));
			
		}
		catch (Exception)
		{
			save = new FriendsViral.FriendsViralSave();
		}
					
		if(save == null)
		{
			save = new FriendsViral.FriendsViralSave();
		}

		// Actions that are not in the save yet get a fresh entry, so later lookups by action ID
		// always find a key.
		foreach (int actionID in data.GetActionsID())
		{
			if(!save.actions.ContainsKey(actionID))
			{
				ResetAction(actionID);
			}
		}

		CheckTime();

	}

	public static object GetSave()
	{
		return save;
	}

   

	/// <summary>
	/// Callback for Refresh: replaces the list for each action in the reply, keeps cached lists for
	/// actions absent from it, and notifies listeners even when the reply is empty.
	/// </summary>
	private static void GetInvates(Dictionary<int, FriendsViralInvates> invates)
	{
		if (invates != null)
		{
			foreach (KeyValuePair<int, FriendsViralInvates> pair in invates)
			{
				_invates[pair.Key] = pair.Value;
			}


			if (OnInvatesRefresh != null)
			{
				OnInvatesRefresh();
			}
		}
	}

	public static void Refresh()
	{
		// After a refresh at time 100, refreshDelayEnd is 105, and CanRefresh stays false until
		// the clock passes 105.
		if(!CanRefresh())
			return;

		server.GetFriendsInvates(GetInvates);
        refreshDelayEnd = UnixTime.instance.GetNowTime() + refreshDelay;
	}

	public static bool CanRefresh()
	{
		return refreshDelayEnd < UnixTime.instance.GetNowTime();
	}

	public static bool IsFreeFriendForAsk(int actID, string friendID)
	{
		CheckTime();

		// The ContainsKey check must stay first, because the count getters index save.actions
		// directly and would throw for an unknown action.
		return  save.actions.ContainsKey(actID) &&
				GetBisyFriendsAskCount(actID) < GetMaxFriendsAskCount(actID) && 
				!save.actions[actID].friendAskIDs.Contains(friendID);
	}

	public static bool IsFreeFriendForHelp(int actID, string friendID)
	{
		CheckTime();

		// Help also requires the friend to be in the cached invite list for this action, so it
		// fails until a Refresh reply has filled _invates.
		return  save.actions.ContainsKey(actID) &&
				GetBisyFriendsHelpCount(actID) < GetMaxFriendsHelpCount(actID) && 
				!save.actions[actID].friendHelpIDs.Contains(friendID) &&
				_invates.ContainsKey(actID) &&
				_invates[actID].friendsID.Contains(friendID);
	}

	public static List<string> GetInvates(int actID)
	{
		if(_invates.ContainsKey(actID))
		{
			// Returns the cached list itself, so changes made by the caller show up in later
			// checks; null means no invites are cached for this action.
			return _invates[actID].friendsID;
		}
		
		return null;
	}

	public static bool AskFriendForHelp(int actID, string friendID)
	{
		CheckTime();

		if(!IsFreeFriendForAsk(actID, friendID))
			return false;

		server.AskFriendForHelp(actID, friendID);
		save.actions[actID].friendAskIDs.Add(friendID);
		// The cooldown starts only on the first ask or help; later ones in the same window don't
		// extend it. With a duration of 3600 and now at 1000 the end is 4600, and from then on
		// CheckTime clears both friend lists.
		if(GetColdawnEndTime(actID) == 0)
		{
			save.actions[actID].coldawnEndTime = UnixTime.instance.GetNowTime() + data.GetColdawnDuration(actID);
		}

		return true;
	}

	public static bool SendHelpToFriend(int actID, string friendID)
	{
		CheckTime();

		if(!IsFreeFriendForHelp(actID, friendID))
			return false;

		server.SendHelpToFriend(actID, friendID);
		save.actions[actID].friendHelpIDs.Add(friendID);
        if (GetColdawnEndTime(actID) == 0)
        {
            save.actions[actID].coldawnEndTime = UnixTime.instance.GetNowTime() + data.GetColdawnDuration(actID);
        }

		// Removes the friend from the cached invites so the same request is not offered again;
		// IsFreeFriendForHelp has already confirmed the entry exists.
		_invates[actID].friendsID.Remove(friendID);

		GameServicesManager.instance.ReportAchievementProgress(AchievementType.Gift, 1);

		return true;
	}

	public static int GetColdawnEndTime(int actID)
	{
		CheckTime();

		if(save.actions.ContainsKey(actID))
		{
			return save.actions[actID].coldawnEndTime;
		}
		
		return 0;
	}
	
	/// <summary>
	/// actID must already be in save.actions; the indexer throws otherwise.
	/// </summary>
	public static int GetBisyFriendsAskCount(int actID)
	{
		CheckTime();
		return save.actions[actID].friendAskIDs.Count;
	}

	public static int GetBisyFriendsHelpCount(int actID)
	{
		CheckTime();
		return save.actions[actID].friendHelpIDs.Count;
	}

	public static int GetMaxFriendsAskCount(int actID)
	{
		return data.GetMaxFriendAskCount(actID);
	}

	public static int GetMaxFriendsHelpCount(int actID)
	{
		return data.GetMaxFriendHelpCount(actID);
	}
	
	public static int GetObjectSid(int actID)
	{
		return data.GetObjectSidForAction(actID);
	}

	public static int GetObjectCount(int actID)
	{
		return data.GetObjectCountForAction(actID);
	}

	public static bool ContainsAction(int actID)
	{
		return data.ContainsAction(actID);
	}

	/// <summary>
	/// Replaces the entry outright, which clears both friend lists and sets the cooldown back to 0.
	/// </summary>
	static void ResetAction(int actID)
	{
		save.actions[actID] = new FriendsViral.ConcreteActionSave();
	}

	static void CheckTime()
	{
		// Expired IDs are collected first because ResetAction writes into save.actions, and
		// changing a Dictionary while enumerating it throws.
		List<int> removeActions = null;
		foreach(KeyValuePair<int, FriendsViral.ConcreteActionSave> pair in save.actions)
		{
			if(pair.Value.coldawnEndTime == 0)
				continue;
			
			if(pair.Value.coldawnEndTime <= UnixTime.instance.GetNowTime())
			{
				if(removeActions == null)
					removeActions = new List<int>();

				removeActions.Add(pair.Key);
			}
		}

		if(removeActions != null)
		{
			foreach (int actionID in removeActions)
			{
				ResetAction(actionID);
			}
		}
	}
}

namespace FriendsViral
{
	/// <summary>
	/// Builds the form fields for the help endpoint and hands them to WebRequestPost; replies to
	/// ask and send are only logged, while the invite list reply is parsed and passed to the
	/// callback stored by GetFriendsInvates.
	/// </summary>
	public class FriendsViralServerManager
	{

		public void AskFriendForHelp(int actID, string friendID)
		{
			Debug.Log(string.Format("AskFriendForHelp _ actID:{0} _ friendID:{1}", actID, friendID));

			// The fields name this device and its own friend key together with the action and the
			// target friend.
			WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>
				                                                            {
                                    { "ctr", "help" },
                                    { "act", "request" },
					                                                            {"uID", SystemInfo.deviceUniqueIdentifier}, //uinque_id device
					                                                            {"fk", SocialNetworkingManager.instance.GetFK()}, //friend kay of device
					                                                            {"actID", actID.ToString()}, //action is of request
					                                                            {"friend", friendID} //friend kay of person you ask for help
				                                                            }, WebRequestPost.RouteType.Null, CallBackTest);
		}

		public void SendHelpToFriend(int actID, string friendID)
		{
			Debug.Log(string.Format("SendHelpToFriend _ actID:{0} _ friendID:{1}", actID, friendID));
			WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string> 
			                                                            {
				                                                            {"ctr", "help" },
                                    { "act", "send"}, //send help
					                                                            {"uID", SystemInfo.deviceUniqueIdentifier }, //uinque_id device
					                                                            {"fk", SocialNetworkingManager.instance.GetFK()}, //friend kay of device
					                                                            {"actID", actID.ToString()}, //action id for what is the help
					                                                            {"friend", friendID } //friend kay of the person asking for help
				                                                            }, WebRequestPost.RouteType.Null, CallBackTest);
		}

		public void AcceptFriendHelp(int actID, string friendID)
		{
			Debug.Log(string.Format("AcceptFriendHelp _ actID:{0} _ friendID:{1}", actID, friendID));
		}
		
		
		public void GetFriendsInvates(Action<Dictionary<int, FriendsViralInvates>> invates)
		{
			// Only one callback is kept, so a second call before the first reply arrives sends
			// both replies to the newer callback.
			callBackInvates = invates;
			GetActionsFromServer();
		}

		void GetActionsFromServer()
		{
			WebRequestResult wbr = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>
				                                                            {
					                                                            {"ctr", "help" },
					                                                            {"act", "requestlist" },
					                                                            {"uID", SystemInfo.deviceUniqueIdentifier },
					                                                            {"fk", SocialNetworkingManager.instance.GetFK()}
				                                                            }, WebRequestPost.RouteType.Null, WebRequestPost_RequestActions);
		}
		
		void CallBackTest(object sender)
		{
			try
			{
				// If the sender cannot be read as a result, the catch gives the stored invite
				// callback, when one is set, an empty dictionary.
				WebRequestPost.WebRequestCallBackResult wbr = (WebRequestPost.WebRequestCallBackResult)sender;
				Debug.LogWarning("CallBackText " + wbr.ResultString);
			}
			catch
			{
				if(callBackInvates != null)
				{
					callBackInvates(new Dictionary<int, FriendsViralInvates>());
				}
			}                      
		}

		private Action<Dictionary<int, FriendsViralInvates>> callBackInvates;                        

		void WebRequestPost_RequestActions(object sender) 
		{
			try
			{
				Dictionary<int, FriendsViralInvates> resultInvates = new Dictionary<int, FriendsViralInvates>();

				WebRequestPost.WebRequestCallBackResult wbr = (WebRequestPost.WebRequestCallBackResult)sender;
				// Each key under data is an action ID mapped to an object whose values are friend
				// IDs, so data {228: {a: f1, b: f2}} gives action 228 the friends f1 and f2; the
				// inner keys are ignored.
				JsonData jsonData = JsonMapper.ToObject(wbr.ResultString);
				jsonData = jsonData["data"];

				foreach (string actKey in jsonData.Keys)
				{
					// Skipped because it is not a number and int.Parse would fail on it.
					if(actKey == "__time")
						continue;
					
					// Any other non-numeric key throws here, and the catch then drops the whole
					// reply and reports an empty dictionary.
					int actID = int.Parse(actKey);

					if(!resultInvates.ContainsKey(actID))
					{
						resultInvates.Add(actID, new FriendsViralInvates(actID));
					}

					foreach (string friendKey in jsonData[actKey].Keys)
					{
                        resultInvates[actID].friendsID.Add(jsonData[actKey][friendKey].ToString());
					}
				}

				if (callBackInvates != null)
				{
					callBackInvates(resultInvates);
				}
			}
			catch(Exception ex)
			{
				Debug.LogError((object)ex);

				if(callBackInvates != null)
				{
					callBackInvates(new Dictionary<int, FriendsViralInvates>());
				}
			}
		}
		
		
	}
}
