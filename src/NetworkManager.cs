/*
 * Scene-found network helper with a DNS-based connectivity check and a routine that reports
 * exceptions to the server as a key-value post.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Logger = CustomLogger.Logger;

public class NetworkManager : MonoBehaviour {
	
	private static NetworkManager _instance;
	
	[SerializeField]
    private string crcString;
    public NeedUpdateFromMarketWindow needUpdateFromMarketWindow;

	public static NetworkManager instance {
		
		get {
			
			if ( _instance == null ) 
				_instance = FindObjectOfType<NetworkManager> ();
			return _instance;
			
		}
		 
	}
	public string crcStringProp => crcString;
	public static Action OnNoInternetFound;
	private bool internetConnected = false;

	/// <summary>
	/// Resolves a fixed host name synchronously, so the caller blocks until DNS answers or fails.
	/// Any exception counts as offline and raises OnNoInternetFound.
	/// </summary>
	public static bool checkInternetQuick(){
		
		try {
			System.Net.IPHostEntry i = System.Net.Dns.GetHostEntry( "www.google.com" );
			return true;
		}
		catch {
			OnNoInternetFound?.Invoke();

			return false;
		}
	}
	
	public static void LogErrorToServer(System.Exception e, string className )
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("ctr","errorlog");
		post.Add("act","send");
		// Sends a single space as the user ID when no UserManager exists.
		post.Add("uID",UserManager.instance!=null?UserManager.instance.userID: " ");
		post.Add("cl", className );
        post.Add("e",e.GetType().ToString());
        post.Add("message",e.StackTrace);
        post.Add("os",SystemInfo.operatingSystem + " / Client version: " + Application.version);
		
		// The returned result is not inspected here, and the error is also written to the Unity
		// log.
		WebRequestResult sr = WebRequestPost.StartSocketWebRequest (post, WebRequestPost.RouteType.Null, null);
        Debug.LogError("LogError to Server!\nin " + className + "\n\n" + e);
	}
}
