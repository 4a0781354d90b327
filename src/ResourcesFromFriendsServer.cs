/*
 * Wraps three POST requests, get, check and confirm, that send the same fields apart from act.
 * Each stores its caller's callback in its own field before sending, and the matching reply
 * handler invokes it and then clears it. Replies are parsed with LitJson. A parse or cast failure
 * is logged, and the handler still calls back with whatever result it held when the failure
 * happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ResourcesFromFriendsServer
{
	/// <summary>
	/// One slot per request kind, so a second call of the same kind before its reply overwrites the
	/// earlier callback.
	/// </summary>
	Action<List<ResourcesFromFriendsData>> callBackResourcesFromServer;
	Action<bool> callBackCheckResources;
	Action<bool> callBackConfirmResources;

	public ResourcesFromFriendsServer()
	{

	}

	public void GetResourcesFromServer(Action<List<ResourcesFromFriendsData>> callBack)
	{
		callBackResourcesFromServer = callBack;
		Dictionary<string,string> postData = new Dictionary<string,string>();
		postData.Add("ctr","help");
		postData.Add("act","get");
		postData.Add("uID", SystemInfo.deviceUniqueIdentifier);
		postData.Add("fk", SocialNetworkingManager.instance.GetFK());
		
		// The returned WebRequestResult is not used; the outcome arrives only through the
		// callback.
		WebRequestResult cr = WebRequestPost.StartSocketWebRequest(postData, WebRequestPost.RouteType.Null ,GetResourcesFromServerCallBack);
	}

	private void GetResourcesFromServerCallBack(object sender)
	{
		List<ResourcesFromFriendsData> resourcesFromFriends = new List<ResourcesFromFriendsData>();
		try
		{
			WebRequestPost.WebRequestCallBackResult workResult = (WebRequestPost.WebRequestCallBackResult)sender;
			Debug.LogWarning(workResult.ResultString);
			JsonData jsonData = JsonMapper.ToObject(workResult.ResultString);
			// Expected shape: data maps each friend id to an array whose first element maps
			// resource sid strings to amounts, and the __time key is skipped. Example:
			// {"data":{"42":[{"5":"3"}]}} gives friend 42 with resource 5 amount 3.
			foreach( string key in jsonData["data"].Keys)
			{
				if(key == "__time")
					continue;
				Dictionary<int, int> resources = new Dictionary<int, int>();
				JsonData data = jsonData["data"][key][0];
				
				foreach(string sid in data.Keys)
				{
					// A non-numeric sid or amount throws, and the caller then receives only the
					// friends parsed before the failure.
					resources.Add(int.Parse(sid),int.Parse(data[sid].ToString()));
				}
				ResourcesFromFriendsData friendResources = new ResourcesFromFriendsData();
				friendResources.Resources = resources;
				friendResources.FID = key;

				resourcesFromFriends.Add(friendResources);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		// Runs outside the try, so a list, possibly empty, is handed over even after a failure.
		callBackResourcesFromServer(resourcesFromFriends);
		callBackResourcesFromServer = null;
	}

	public void CheckIsThereIs(Action<bool> callBack)
	{
		callBackCheckResources = callBack;
		Dictionary<string,string> postData = new Dictionary<string,string>();
		postData.Add("ctr","help");
		postData.Add("act","check");
		postData.Add("uID", SystemInfo.deviceUniqueIdentifier);
		postData.Add("fk", SocialNetworkingManager.instance.GetFK());
		
		WebRequestResult cr = WebRequestPost.StartSocketWebRequest(postData, WebRequestPost.RouteType.Null ,CheckIsThereIsCallBack);
	}

	private void CheckIsThereIsCallBack(object sender)
	{
		bool result = false;
		try
		{
			WebRequestPost.WebRequestCallBackResult workResult = (WebRequestPost.WebRequestCallBackResult)sender;
			Debug.LogWarning(workResult.ResultString);
			JsonData jsonData = JsonMapper.ToObject(workResult.ResultString);
			// Takes the first element of the reply's second item; only text exactly True gives
			// true, and a missing element throws and leaves false.
			result = (jsonData[1][0].ToString() == "True") ? true : false;
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}

		if(callBackCheckResources != null)
		{
			callBackCheckResources(result);
		}
		callBackCheckResources = null;
	}

	public void ConfirmGetResources(Action<bool> callBack)
	{
		callBackConfirmResources = callBack;
		Dictionary<string,string> postData = new Dictionary<string,string>();
		postData.Add("ctr","help");
		postData.Add("act","confirm");
		postData.Add("uID", SystemInfo.deviceUniqueIdentifier);
		postData.Add("fk", SocialNetworkingManager.instance.GetFK());
		
		WebRequestResult cr = WebRequestPost.StartSocketWebRequest(postData, WebRequestPost.RouteType.Null, ConfirmGetResourcesCallBack);
	}

	private void ConfirmGetResourcesCallBack(object sender)
	{
		bool result = false;
		try
		{
			WebRequestPost.WebRequestCallBackResult workResult = (WebRequestPost.WebRequestCallBackResult)sender;
			Debug.LogWarning(workResult.ResultString);
			JsonData jsonData = JsonMapper.ToObject(workResult.ResultString);
			Debug.LogError(workResult.ResultString);
			result = (jsonData[1][0].ToString() == "True") ? true : false;
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		if(callBackConfirmResources != null)
		{
			// The callback gets the negation: a True reply reports unavailable, and a failed parse
			// reports available.
			callBackConfirmResources(!result);
		}
		callBackConfirmResources = null;
	}
}
