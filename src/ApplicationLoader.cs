/*
 * Holds the startup scene until the game is ready to switch to the stored scene. Awake subscribes
 * to the no-internet event and picks the language, and Start makes sure a last scene name is
 * stored before it starts LoadAsync. LoadAsync waits each frame for the time sync, then shows
 * bundle progress and waits for the asset bundles, then starts LoadScene. LoadScene begins loading
 * the stored scene with activation held back, and ConnectToServices releases activation, either at
 * once or from a game services authentication callback. The file also has HTTP callbacks that log
 * a response body and an Android check for Play Services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using SaveManagerNamespace;

public class ApplicationLoader : MonoBehaviour
{
	/// <summary>
	/// The scene load operation is set in LoadScene and read by the callbacks in ConnectToServices,
	/// which are the only places that set allowSceneActivation back to true.
	/// </summary>
	private AsyncOperation ao;
	public bool startLoad;
	[SerializeField]
	private GameObject noInternetWindow;


	[SerializeField] LoaderWait loaderWindow;


	void Awake()
	{
		Debug.Log("Application version: "+Application.version);

		// The event is reached through its type, so OnDestroy removes this handler again to keep
		// the static event from holding a destroyed loader.
		NetworkManager.OnNoInternetFound += OpenNoInternetInPregame;
		Lang.PickLanguage ();
	}

	private void GetProductInfoFromStore(List<IAPSystem.IapProductStoreItem> iapProductStoreItems)
    {
		foreach (IAPSystem.IapProductStoreItem storeItem in iapProductStoreItems)
		{
			Debug.Log("storeItem:" + storeItem.PriceAmountMicros);
		}

    }
	// Use this for initialization
	void Start ()
	{


		startLoad = false;

		// When nothing is stored yet, "143" is written so that LoadScene always has a scene name
		// to read.
		if (PrefsManager.GetObj(PrefsTypes.LastSceneName).ToString() == string.Empty)
		{
			PrefsManager.SetObj(PrefsTypes.LastSceneName, "143");
		}

		StartCoroutine (LoadAsync ());
	
	}

	private void TestApiv6()
	{
		string uri = "http://google.com";
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
		// For an IPv6 remote endpoint this binds to any local IPv6 address with port 0, which lets
		// the system choose the port; for any other address family it throws.
		request.ServicePoint.BindIPEndPointDelegate = (servicePount, remoteEndPoint, retryCount) =>
		{
			if (remoteEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) return new IPEndPoint(IPAddress.IPv6Any, 0);
			else { throw new InvalidOperationException("no IPv6 address"); }
		};
		request.BeginGetResponse(new System.AsyncCallback(GetResponseCallback), (object)request);

	}

	
    /// <summary>
    /// AsyncState must be a WebRequestObject whose workSocket holds the HttpWebRequest. PostData is
    /// written as UTF-8, and the same state object is passed on so that GetResponseCallback can
    /// cast it in the same way.
    /// </summary>
    private static void GetRequestStreamCallback(IAsyncResult asynchronousResult)
	{
		WebRequestObject c = (WebRequestObject)asynchronousResult.AsyncState;
		HttpWebRequest request = (HttpWebRequest)c.workSocket;
		try
		{
			// End the operation
			using (System.IO.Stream postStream = request.EndGetRequestStream(asynchronousResult))
			{

				// Convert the string into a byte array.
				byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(c.PostData.ToString());

				postStream.Write(byteArray, 0, byteArray.Length);

			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("Exception:"+e.Message);
		}
		// This sits outside the try block, so the response is still requested even when writing
		// the body failed.
		request.BeginGetResponse(new System.AsyncCallback(GetResponseCallback), (object)c);
    }
	private static void GetResponseCallback(IAsyncResult result)
	{
		WebRequestObject c = (WebRequestObject)result.AsyncState;
		HttpWebRequest request = (HttpWebRequest)c.workSocket;

		try
		{
			// The nested using blocks dispose the reader, then the stream, then the response.
			using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result))
			{
				using (System.IO.Stream responseStream = response.GetResponseStream())
				{
					using (System.IO.StreamReader readStream = new System.IO.StreamReader(responseStream))
					{
						UnityEngine.Debug.Log("StartStreamRead");
						String display = readStream.ReadToEnd();
						bool b = (int)response.StatusCode == 200;
						UnityEngine.Debug.Log(display);

					}
				}
			}
		}
		catch (Exception e)
		{
			// EndGetResponse throws WebException on an error status, so failed requests are logged
			// here along with any other exception.
			UnityEngine.Debug.Log("exception:" + e);
		}
	}

    #region Resource Loading
    /// <summary>
    /// The order is fixed: the time must be known before bundle loading is shown, and the bundles
    /// must be loaded before the scene load starts.
    /// </summary>
    IEnumerator LoadAsync()
	{
		string save = string.Empty;

		while(!UnixTime.instance.IsTimeGet )
		{
			yield return null;
		}

		loaderWindow.StartShowBundlesLoad ();

		while(!AssetBundleLoader.instance.IsBundlesLoaded )
		{
			yield return null;
		}

        StartCoroutine (LoadScene ());
		
	}

	IEnumerator LoadScene()
	{
		string lastSceneName = PrefsManager.GetObj (PrefsTypes.LastSceneName).ToString();
		ao = Application.LoadLevelAsync(lastSceneName);
		// With activation off, the scene loads in the background but does not replace this one
		// until a ConnectToServices path sets the flag to true.
		ao.allowSceneActivation = false;
		// This must come after ao is assigned, because every branch in ConnectToServices,
		// including its callbacks, writes to ao.
		ConnectToServices ();
        loaderWindow.StartShowProgress(ao);
		yield return null;
    }

	private void ConnectToServices()
	{
		// The stored object is unboxed as an int. State 2 authenticates and stores 1 on success or
		// 2 on failure. State 1 authenticates without storing the result. Any other value
		// activates the scene at once.
		int gpsState = (int)PrefsManager.GetObj (PrefsTypes.NeedConnectGameServices);

		if(gpsState == 2)
		{
			Social.Active.localUser.Authenticate(
				(bool success) =>
				{
					PrefsManager.SetObj (PrefsTypes.NeedConnectGameServices, success ? 1 : 2);
					CustomLogger.DebugLogger.Log(this, "success: " + success);
					// Activation waits for the callback but not for success, so a failed login
					// still lets the scene open.
					ao.allowSceneActivation = true;
			});
		}
		else if(gpsState == 1)
		{
			Social.Active.localUser.Authenticate(
				(bool success) =>
				{
					ao.allowSceneActivation = true;
				}
			);
		}
		else
		{
			ao.allowSceneActivation = true;
		}
		// Facebook init runs only when this flag is 1, and scene activation never waits for it.
		int fbState = ((int)PrefsManager.GetObj(PrefsTypes.NeedConnectFb));
		if (fbState == 1)
		{
			Facebook.Unity.FB.Init(ConnectToFB);
		}
	}

	void ConnectToFB()
	{
		List<string>  permissions = new List<string>() { "public_profile", "email", "user_friends" };
	}

	#endregion

	/// <summary>
	/// Parses the stored User JSON and returns its lastLevel field as text. An empty string gives
	/// "143", the same default Start uses.
	/// </summary>
	string ReadLevel()
	{
		string str = PrefsManager.GetObj (PrefsTypes.User).ToString ();
		if (str == string.Empty) 
			return "143";
		
		var objectPlayerData = LitJson.JsonMapper.ToObject(str);
		string level = ((objectPlayerData ["lastLevel"]).ToString());
		return level;
	}

	/// <summary>
	/// Through JNI this gets the GoogleApiAvailability singleton and the current Unity activity,
	/// then asks for the availability code. Zero is ConnectionResult.SUCCESS, so only that code
	/// counts as available.
	/// </summary>
	public bool IsPlayServicesAvailable()
	{
		AndroidJavaClass googleApiAvailability = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
		AndroidJavaObject googleApiInstance = googleApiAvailability.CallStatic<AndroidJavaObject>("getInstance");

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

		int result = googleApiInstance.Call<int>("isGooglePlayServicesAvailable", jo);
		return result == 0;
	}

	private void OpenNoInternetInPregame()
	{
		NGUITools.SetActive (noInternetWindow, true);
	}

	void OnDestroy()
	{
		NetworkManager.OnNoInternetFound -= OpenNoInternetInPregame;
	}

}
