/*
 * Coordinates friend-gift requests between UI callers and ResourcesFromFriendsServer.
 * Initialization must run first, because it creates the server object every later request uses. It
 * then fetches gifts, and when none are cached it asks the server whether any exist. Each fetch
 * stores one pending completion callback that WriteResourcesFromServer runs once and clears.
 * Availability answers land in isResourcesAvalible and raise OnRefreshFromServer, while
 * GetAllFriends and GetAllResources read the cache left by the last non-empty reply.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// <summary>
/// Scene singleton that caches friend gifts per friend id, replaces the cache on each fetch and reports
/// availability to listeners.
/// </summary>
public class ResourcesFromFriendsManager : MonoBehaviour
{
	/// <summary>
	/// On first access this searches the scene and caches the result; it stays null while no such
	/// component exists.
	/// </summary>
	public static ResourcesFromFriendsManager instance
	{ 
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<ResourcesFromFriendsManager>() as ResourcesFromFriendsManager;
			return _instance;
		}
	}
	private static ResourcesFromFriendsManager _instance;
	Dictionary<string,ResourcesFromFriendsData> friendsResources = new Dictionary<string, ResourcesFromFriendsData>();
	/// <summary>
	/// Only one pending callback is held, so a second load started before the first reply replaces
	/// the first caller's callback.
	/// </summary>
	Action onGetResourcesFromServerComplete;
	ResourcesFromFriendsServer server;

	bool isResourcesAvalible;

	void Update()
	{

	}

	public void OpenWindow()
	{
		// Goes through instance rather than this, so the request runs on whichever manager the
		// static lookup found.
		instance.LoadResourcesFromServer(OpenWindowCallBack);
	}

	void OpenWindowCallBack()
	{
		// The queue is cleared so the gifts window is the only one pending.
		WindowManager.instance.ClearQueue();
		WindowManager.instance.AddWindowToQueue(WindowUtility.resourcesFromFriendsWindow,WindowPriority.High);
	}

	public void Initialization()
	{
		server = new ResourcesFromFriendsServer();
		LoadResourcesFromServer(CheckThereIsFromServer);
	}

	void WriteResourcesFromServer( List<ResourcesFromFriendsData> resourcesFromServer)
	{
		// A null or empty reply keeps the previous cache untouched, but the completion callback
		// still runs.
		if (resourcesFromServer != null && resourcesFromServer.Count != 0)
		{
			friendsResources.Clear();
			foreach(ResourcesFromFriendsData item in resourcesFromServer)
			{
				// The same friend id arriving again within one reply adds its amounts to the cached
				// entry instead of replacing it.
				if(friendsResources.ContainsKey(item.FID))
				{
					friendsResources[item.FID].AddResources(item.Resources);
				}
				else
				{
					friendsResources.Add(item.FID,item);
				}
			}
		}
		if(onGetResourcesFromServerComplete != null)
		{
			onGetResourcesFromServerComplete();
			// Cleared after the call so one callback runs at most once per load.
			onGetResourcesFromServerComplete = null;
		}
	}
	public event Action OnRefreshFromServer;
	
	public void LoadResourcesFromServer(Action onComplete)
	{
		onGetResourcesFromServerComplete = onComplete;
		server.GetResourcesFromServer(WriteResourcesFromServer);
	}

	public void CheckThereIsFromServer()
	{
		// Cached gifts count as available without a request; otherwise the server's check reply
		// decides.
		if(IsThereIs())
		{
			CallBackAvalibleFromServer(true);
		}
		else
		{
			server.CheckIsThereIs(CallBackAvalibleFromServer);
		}
	}

	void CallBackAvalibleFromServer(bool avalible)
	{
		isResourcesAvalible = avalible;
		if(OnRefreshFromServer != null)
		{
			OnRefreshFromServer();
		}
	}

	public void ConfirmGetResources()
	{
		if (friendsResources == null || friendsResources.Count == 0)
		{
			return;
		}
		// The cache is emptied locally before the server answers. The confirm reply then sets
		// availability through the same handler a check uses.
		friendsResources.Clear();
		server.ConfirmGetResources(CallBackAvalibleFromServer);
	}

	public List<string> GetAllFriends()
	{
		if(friendsResources == null)
		{
			return null;
		}
		return friendsResources.Keys.ToList();
	}
	
	/// <summary>
	/// Sums amounts per resource sid across all friends. Example: friend a has {5:2} and friend b
	/// has {5:3, 7:1}, giving {5:5, 7:1}. An empty sum returns null, not an empty dictionary.
	/// </summary>
	public Dictionary<int,int> GetAllResources()
	{
		Dictionary<int,int> allResources = new Dictionary<int, int>();
		if(friendsResources!= null)
		{
			foreach(var key in friendsResources)
			{
				foreach(var secondKey in key.Value.Resources)
				{
					if(allResources.ContainsKey(secondKey.Key))
					{
						allResources[secondKey.Key] += secondKey.Value;
					}
					else
					{ 
						allResources.Add(secondKey.Key,secondKey.Value);
					}
				}
			}
		}
		if(allResources.Count == 0)
			allResources = null;
		return allResources;
	}

	public bool IsResourcesAvalible()
	{
		return isResourcesAvalible;
	}

	public bool IsThereIs()
	{
		return (friendsResources != null && friendsResources.Count >0);
	}
}
