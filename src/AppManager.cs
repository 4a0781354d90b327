/*
 * Works as a scene-wide singleton, reached through a lazily found instance, and keeps a registry
 * of open map resource units grouped by sid. Units are added and removed as they open and close.
 * Lookups either match one resource's Replace id against the registered units or return the best
 * unit for one or more sids after sorting with SearchUnitModule's comparer. It also drives the
 * main camera's fade tween and replace flag, reads text assets from Resources, records the world
 * to travel to and measures the physical screen diagonal.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using LitJson;
using SearchUnit;
using Debug = UnityEngine.Debug;
 using Object = UnityEngine.Object;
 using Random = UnityEngine.Random;
 using SaveManagerNamespace;
 using UnityEngine.UI;

 public class AppManager : MonoBehaviour
{
	/// <summary>
	/// Returns the cached instance and searches the scene with FindObjectOfType only while the
	/// cache is null; it stays null if the scene has no AppManager.
	/// </summary>
	static public AppManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AppManager>();
			}
			return _instance;
		}
	}
	
	public float screenInchFloat;
	private static AppManager _instance;
	public Replace CatchReplace;
	public GameObject[] clouds;
	public GameObject friendBonusPrefab;
	public GameObject notificationPrefab;

	private bool _replaceMode;
	public bool replaceMode
	{
		get { return _replaceMode; }
		set { _replaceMode = value; }
	}

	public bool landingMode;
	public float zCamPos;
	public CameraControl mainCameraControl;

	private JsonData jsonData;
	
	public const string SOCIAL = "Android";

	/// <summary>
	/// Maps a resource sid to the units opened on the map with that sid. AddOpenResource never
	/// stores an empty list and RemoveOpenResource drops a key once its list empties, so a present
	/// key means at least one unit.
	/// </summary>
	public Dictionary<int, List<Unit>> openMapResources = new Dictionary<int, List<Unit>>();

	private int xorKey;

	public bool needChangeWorld;
	private string _changeWorldName;

	public string ChangeWorldName
	{
		get
		{
			return _changeWorldName;
		}
	}

	/// <summary>
	/// Only ToOwnIsland travel stores the name; any other travel type leaves the previous value in
	/// place.
	/// </summary>
	public void SetChangeWorldName(string newChangeWorld, TravelType type)
	{
		if (type == TravelType.ToOwnIsland)
			_changeWorldName = newChangeWorld;
	}

	public string friendId;

	/// <summary>
	/// True when some registered unit with the resource's sid has a Replace whose id equals
	/// resource.replace.id. Any exception during the scan, such as a unit lacking a Replace
	/// component, is logged and the result stays false.
	/// </summary>
	public bool IsResourceOpen(Resource resource)
	{
		bool returnValue = false;
		int sid = resource.sid;
		try
		{
			if (AppManager.instance.openMapResources.ContainsKey(sid))
			{
				foreach (Unit tempUnit in AppManager.instance.openMapResources[sid])
				{
					if (tempUnit.GetComponent<Replace>().id == resource.replace.id)
					{
						returnValue = true;
						break;
					}
				}
			}
		}
		catch
		{
			Debug.LogError("FurryCollect: error in resource check!");
		}
		return returnValue;
	}

	/// <summary>
	/// Sorts the stored list for this sid in place with SearchUnitModule.CompareResourceHelp and
	/// returns its first element, or null when the sid has no entry; the new order stays in
	/// openMapResources.
	/// </summary>
	public Unit GetOpenResource(int sid)
	{
		Unit unitResource = null;
		if (openMapResources.ContainsKey(sid))
		{
			List<Unit> unitInglands = openMapResources[sid];
			unitInglands.Sort(SearchUnitModule.CompareResourceHelp);
			if (unitInglands.Count>0)
			{
				unitResource = unitInglands[0];
			}
		}
		return unitResource;
	}

	/// <summary>
	/// Tries each sid in order and returns the first non-null match, so earlier sids take priority;
	/// an empty list or no match gives null.
	/// </summary>
	public Unit GetOpenResource(List<int> sids)
	{
		Unit unitResource = null;
		foreach (int sid in sids)
		{
			unitResource = GetOpenResource(sid);
			if (unitResource != null) return unitResource;
		}
		return unitResource;
	}

	public void AddOpenResource(Unit unit)
	{
		int currentSid = unit.sid;
		if (openMapResources.ContainsKey(currentSid))
		{
			openMapResources[currentSid].Add(unit);
		}
		else
		{
			List<Unit> newUnit = new List<Unit>();
			newUnit.Add(unit);
			
			openMapResources.Add(currentSid, newUnit);
		}
	}

	public void RemoveOpenResource(Unit unit)
	{
		int sid = unit.sid;
		if (openMapResources.ContainsKey(sid))
		{
			List<Unit> unitInglands = openMapResources[sid];
			unitInglands.Remove(unit);
			if (unitInglands.Count==0)
			{
				openMapResources.Remove(sid);
			}
		}
	}

	private int sid;
	public static void WriteFile(string path, string text)
	{
	}

	public static Stopwatch st;

	/// <summary>
	/// Switches the fade object on, then sets the camera's replace flag and plays the fade tween
	/// backward when turning off and forward when turning on. A missing tween is skipped, but
	/// mainCameraControl itself must be set.
	/// </summary>
	public void EnableDisableCamera(bool setOff)
	{
		SetFadeActive (true);

		if (setOff)
		{
			mainCameraControl.isReplace = true;
			if (mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayReverse();
		}
		else
		{
			mainCameraControl.isReplace = false;
			if (mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayForward();
		}
	}

	/// <summary>
	/// Reads a TextAsset from Resources line by line and joins the lines with no separator, so line
	/// breaks are dropped; the asset must exist at the path.
	/// </summary>
	public static string ReadFile(string path)
	{
		TextAsset str1 = (TextAsset) Resources.Load(path, typeof (TextAsset));
		var  stream = new MemoryStream(str1.bytes);
		
		StreamReader streamReader = new StreamReader(stream);
		string rv = string.Empty;
    			
		while (!streamReader.EndOfStream)
		{
			rv += streamReader.ReadLine();
		}
		
		streamReader.Close();
		return rv;
	}

	void SetFadeActive(bool value)
	{
		if (mainCameraControl != null && mainCameraControl.fade != null)
		{
			mainCameraControl.fade.SetActive (value);
		}
	}

	public void EnableDisableCamera(bool setOff, bool withFade, bool withHideInterface)
	{
		SetFadeActive (true);
		
		if (setOff)
		{
			mainCameraControl.isReplace = true;
			if (withFade && mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayReverse();
		}
		else
		{
			mainCameraControl.isReplace = false;
			if (withFade && mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayForward();
		}
	}

	/// <summary>
	/// Plays the tween backward to enable and forward to disable, the same directions
	/// EnableDisableCamera uses for off and on, but leaves the replace flag and the fade object's
	/// active state as they are.
	/// </summary>
	public void EnableDisableFade(bool enable)
	{
		if (enable)
		{
			if (mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayReverse();
		}
		else
		{
			if (mainCameraControl.fadeTween != null)
				mainCameraControl.fadeTween.PlayForward();
		}
	}
	
	public void InitScreenInch()
	{
		screenInchFloat = screenInch();
	}

	/// <summary>
	/// Divides the pixel diagonal, found with Pythagoras, by dpi: 1920 by 1080 at 400 dpi gives
	/// sqrt(4852800) ≈ 2203 px, about 5.5 inches. A dpi of 0 falls back to 7.
	/// </summary>
	float screenInch()
	{
		if (Screen.dpi == 0)
		{
			return 7;
		}
		float realWidth = Screen.width*Screen.width;
		float realHeight = Screen.height*Screen.height;
		float resultSize = (realWidth + realHeight);
		resultSize = Mathf.Sqrt(resultSize);		
		float inches = resultSize/Screen.dpi;
		return inches;
	}
}
