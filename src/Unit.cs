/*
 * Unit is the abstract MonoBehaviour base for objects placed on the map. It wraps a serialized
 * UnitData record in typed properties, fetches sibling components (Replace, LocalGrid) on first
 * use, and reads storage type and area from GameData models by sid. A click goes through Clicked,
 * which raises ClickEvent, may move the camera, and opens a window only when the window queue is
 * empty; subclasses fill in OpenWindow, Product, Upgrade, Initialize and the other empty hooks.
 * Start needs _unitData and _unitDataObj to be assigned. Helper methods place bonus and
 * notification prefabs above the sprite and build ordered search arguments for SearchUnitModule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDataModel;
using CustomLogger;
using System.ComponentModel;
using SearchUnit;
using EventDrivenCore;
using GlobalObserver;

/// <summary>
/// Push is the IEventDrivenUnit entry point here: it forwards product start and finish triggers to
/// GlobalObserver.
/// </summary>
public abstract class Unit : MonoBehaviour, IEventDrivenUnit
{
	/// <summary>
	/// The Replace component is cached here the first time replace is read while this is null, so a
	/// value assigned through the setter takes precedence over the lookup. IsThisGridIsOpen reads
	/// this field directly, so replace must have been read or set before that call.
	/// </summary>
	private Replace _replace;
	[SerializeField]
	public Replace replace
	{
		get
		{ 
			if (_replace == null)
			{
				 _replace = GetComponent<Replace>();
			}
			return _replace;
		}
		set {_replace = value;}
	}
	
	public enum UnitState
	{
		None,
		Upgrade,
		Product,
		NeedCollect,
		Initializing
	}

	public enum UnitCratedType
	{
		Recipe,
		Single,
		Mining,
		None
	}
	public enum UnitRotationState
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// _unitData is the record that most of the properties below read and write without a null
	/// check, so it must be assigned before any of them is used.
	/// </summary>
	[SerializeField]
	protected UnitData _unitData;
	[SerializeField]
	protected UnitDataObj _unitDataObj;
	public int sid;
	/// <summary>
	/// Starts as Initializing; StartWork uses this value to tell the first call apart from later
	/// ones.
	/// </summary>
	protected UnitState _unitState = UnitState.Initializing;
	private string _type;
	private TerrainType terrainType;
	public int openProductLevel;
	public int maxLevel;
	
	[SerializeField]
	protected Vector2 materialSampleDeltaPosition = Vector2.zero;
	public Vector2 MaterialSampleDeltaPosition
	{
		get
		{
			return materialSampleDeltaPosition;
		}
		set
		{
			materialSampleDeltaPosition = value;
		}
	}

	public event EventHandler ClickEvent;
	public event EventHandler CollectEvent;
	/// <summary>
	/// ExtraInfo keeps a single string in slot 0 of extraInfo. The getter returns "0" when the
	/// record or list is missing or empty. The setter creates the list if needed and then
	/// overwrites slot 0, or appends when the list is empty; it requires a non-null _unitData.
	/// </summary>
	public string ExtraInfo
	{
		get
		{
			if (_unitData == null || _unitData.extraInfo == null || _unitData.extraInfo.Count == 0)
			{
				return "0";
			}
			return _unitData.extraInfo[0];
		}
		set
		{
			if (_unitData.extraInfo == null)
				_unitData.extraInfo = new List<string>();
			if(_unitData.extraInfo.Count <= 0)
			{
				_unitData.extraInfo.Add(value);
			}
			else
			{
				_unitData.extraInfo[0] = value;
			}
		}
	}
	/// <summary>
	/// Busy means ExtraInfo holds something other than "0" or an empty string; for example, a unit
	/// with no extraInfo list reads "0" and is not busy.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			return (ExtraInfo != "0" && !string.IsNullOrEmpty(ExtraInfo) &&  !ExtraInfo.Equals(string.Empty));
		}
	}

	/// <summary>
	/// Resolved from StorageDataModel by sid and cached; an empty result is not cached, so it is
	/// looked up again on the next read.
	/// </summary>
	public string type
	{
		get
		{
			if (string.IsNullOrEmpty(_type))
			{
				GameDataModel.StorageDataModel sdm = GameData.GetModel<GameDataModel.StorageDataModel>();
				_type = sdm.GetStorageType(sid);
			}
			return _type;
		}
	}

	public string Title { get { return Lang.GetTitle(sid); } }
	public string Description { get { return Lang.GetDescription(sid);} }

	/// <summary>
	/// The setter ignores null, so _unitData can never be cleared through this property.
	/// </summary>
	public UnitData unitData
	{
		get
		{
			return _unitData;
		}
		set 
		{
			if (value != null)
			{
				_unitData = value;
			}
		}
	}

	public int unitLevel
	{
		get
		{
			return _unitData.level;
		}
		set
		{
			_unitData.level = value;
		}
	}

	public int upgrade
	{
		get
		{
			return _unitData.upgrade;
		}
		set
		{
			_unitData.upgrade = value;
		}
	}

	public int crafted
	{
		get
		{
			return _unitData.crafted;
		}
		set
		{
			_unitData.crafted = value;
		}
	}

	public int capacity
	{
		get
		{
			return _unitData.capacity;
		}
		set
		{
			_unitData.capacity = value;
		}
	}
	public int rotation
	{
		get
		{
			return _unitData.rotation;
		}
		set
		{
			_unitData.rotation = value;
		}
	}

	/// <summary>
	/// Each set calls the UnitStateChangeState hook, even when the new value equals the old one.
	/// </summary>
	public virtual UnitState unitState
	{
		get
		{
			return _unitState;
		}
		set
		{
			_unitState = value;
			UnitStateChangeState();
		}
	}

	protected virtual void UnitStateChangeState()
	{
	}


	// Link Unit to worldmap grid
	[SerializeField]
	private LocalGrid localGrid;
	/// <summary>
	/// If no LocalGrid component is present, this logs an error and returns null, and it repeats
	/// the lookup on every read until one is found.
	/// </summary>
	public LocalGrid LocalPathGrid
	{
		get
		{
			if (localGrid != null)
				return localGrid;
			localGrid = GetComponent<LocalGrid>();
			if (localGrid == null)
				DebugLogger.Error(this, "LocalGrid script not found on object! Object sid: " + sid);
			return localGrid;
		}
	}
	/// <summary>
	/// Always returns TerrainType.None and overwrites the backing field each time.
	/// </summary>
	public TerrainType TerrainType
	{
		get
		{
			terrainType = global::TerrainType.None;
			return terrainType;
		}
	}
	private Area _lengthXwidth;
	/// <summary>
	/// The area is read from AreaDataModel by sid on first access and cached; the setter can
	/// replace it.
	/// </summary>
	public Area lengthXwidth
	{
		get
		{
			if (_lengthXwidth == null)
				 _lengthXwidth = GameData.GetModel<AreaDataModel>().GetAreaBySid(sid);
			return _lengthXwidth;
		}
		set{
			_lengthXwidth = value;
		}
	}

	/// <summary>
	/// The order matters: setting the state to Initializing fires the state hook first, then the
	/// record id is copied to _unitDataObj, and only then does the subclass Initialize hook run.
	/// </summary>
	public virtual void Start()
	{
        unitState = UnitState.Initializing;
        _unitDataObj.ID = _unitData.id;
        Initialize();
	}
	/// <summary>
	/// Tints the sprite red when the unit's grid cell belongs to zone sid 0.
	/// </summary>
	void Mark()
	{
		if (replace.unitIsland.GetUnitZoneSid (new Vector2 (replace.positionInGrid.x,replace.positionInGrid.y)) == 0)
			GetComponent<SpriteRenderer>().color = Color.red;
	}
	//---------------- Clicked methods ---------------------------
	public virtual void Clicked()
	{
        // ClickEvent is always raised first. With a camera component, opening the window is
        // deferred to CameraMoveFinished; without one, the window opens right away but only if
        // nothing is queued.
        if (ClickEvent != null)
        {
            ClickEvent(this, EventArgs.Empty);
        }

        CameraMoveToUnitComponent cameraMoveToUnitComponent = GetComponent <CameraMoveToUnitComponent>();
        if (cameraMoveToUnitComponent != null)
        {
            cameraMoveToUnitComponent.MoveCameraToUnit(CameraMoveFinished);
        }
        else if (WindowManager.instance.IsQueueEmpty())
        {
            OpenWindow();
        }
	}
	

	/// <summary>
	/// Without a camera component the callback runs at once, so callers still get it; a null
	/// callback with no component does nothing.
	/// </summary>
	public void MoveCameraToUnit(CameraMoveToUnitComponent.CallbackFunction callbackFunction = null)
	{
		CameraMoveToUnitComponent move = GetComponent <CameraMoveToUnitComponent>();

		if (move != null)
		{
			move.MoveCameraToUnit(callbackFunction);
		}
		else if(callbackFunction != null)
		{
			callbackFunction();
		}
	}

	protected virtual void CameraMoveFinished()
	{
		// The queue is checked when the camera move ends, not at click time.
		if (WindowManager.instance.IsQueueEmpty())
		{
			OpenWindow();
		}
	}

	public virtual void OpenWindow()
	{
	}
	/// <summary>
	/// If this cell is open.
	/// </summary>
	/// <returns><c>true</c>, if this grid is open <c>false</c> otherwise.</returns>
	public virtual bool IsThisGridIsOpen()
	{
		return
			_replace.unitIsland.IsThisGridIsOpen ((int)_replace.positionInGrid.x,(int) _replace.positionInGrid.y);
	}

	/// <summary>
	/// The camera is centered only when GetViewportPos reports the unit near the screen edge; the
	/// method always returns true.
	/// </summary>
	public virtual bool OnHelp(object param)
	{
		bool isCameraMove = GetViewportPos();
		if (isCameraMove)
		{
			MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(gameObject, true);
		}
	    return true;
	}

	/// <summary>
	/// Viewport coordinates run from 0 to 1, and this returns true when either axis falls outside
	/// the 0.3–0.7 band. For example, (0.8, 0.5) gives true, (0.5, 0.5) gives false, and off-screen
	/// positions also give true.
	/// </summary>
	public bool GetViewportPos()
	{
		float maxRadiusTween = 0.7f;
		Camera camera = Camera.main;
		Vector3 viewpoint = camera.WorldToViewportPoint (transform.position);
		if (viewpoint.x > maxRadiusTween)
			return true;
		if (viewpoint.x < 0.3f)
			return true;
		if (viewpoint.y > maxRadiusTween)
			return true;
		if (viewpoint.y < 0.3f)
			return true;
		return false;
	}

	public virtual void GuestClicked(string unitTreasure = "")
	{
		// An empty treasure string does nothing. A failed CheckGuestAction opens the purchase
		// window instead.
		if (unitTreasure == string.Empty)
			return;
		bool isRemove = Stock.instance.CheckGuestAction();
		if (!isRemove)
		{
			WindowManager.instance.helper.OpenPurchaseWindow (180, WindowPriority.Normal);
			return;
		}
		BonusItem bonusItem = GetComponentInChildren<BonusItem>();
		
		// Without a BonusItem child, nothing is generated and no guest action is used up. With
		// one, the treasures are added to Stock before the bonus is shown.
		if (bonusItem != null)
		{
			Dictionary<int, int> treasures = new Dictionary<int, int>();
			TreasuresManager.instance.Generate(unitTreasure, true, ref treasures);
			Stock.instance.AddAll(treasures);
			bonusItem.MakeBonus(treasures);
			Stock.instance.MakeGuestAction();
		}
	}

	public virtual void Action(string paramsString)
	{
	}
	//---------------- Collect methods ---------------------------

	public virtual void Collect(bool isConstruct)
	{
		// needCollect is cleared before CollectEvent fires, so handlers already see it as false.
		needCollect = false;
		
		if (CollectEvent != null)
		{
			CollectEvent(this, EventArgs.Empty);
		}
	}

	public bool cantClick = false;
    
    public virtual void FinishWork()
    {
        // Only the Product and Upgrade states have work to finish; every other state is ignored.
        switch (this.unitState)
        {
            case UnitState.Product:
                this.Product();
                break;
            case UnitState.Upgrade:
                this.Upgrade();
                break;
            default:
                break;

        }
    }

    protected virtual void Product()
    {
    }

    protected virtual void Upgrade()
    {
    }

	public bool needCollect = false;
	/// <summary>
	/// Writes upgrade and crafted into _unitData. The first call while Initializing only moves the
	/// state to None; later calls report the unit to WorldManager under its island's name.
	/// </summary>
	public virtual void StartWork(int upgrade, int crafted, string fid)
	{
		this.upgrade = upgrade;
		this.crafted = crafted;	

		if (unitState != UnitState.Initializing)
		{
			WorldManager.instance.UpdateUnit(this.replace.unitIsland.name, this);
		}
		else
		{
			unitState = UnitState.None;
		}


	}
	protected virtual void RefreshTime()
	{
	}
	public virtual void AfterPurchase()
	{
		// Plays the punch animation, then, after half a second, reopens the unit if it is still
		// the picked one.
		PunchAnim();
		StartCoroutine(WaitCloseWindows());
	}
	
		public virtual void PunchAnim()
		{
			// Squashes the scale on y by 0.2 and springs back over one second with ease-out.
			iTween.PunchScale(gameObject, iTween.Hash("y", - 0.2f, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad));
		}
	private IEnumerator WaitCloseWindows()
	{
		yield return new WaitForSeconds(0.5f);
		Unit pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		// Matches by sid rather than by instance, skips Box, Golden and WalkGolden, and requires
		// an empty window queue.
		if (pickedUnit.sid == this.sid && 
			!(pickedUnit as Box) &&
			!(pickedUnit as Golden) && 
			!(pickedUnit as WalkGolden) && 
			WindowManager.instance.WindowsQueue.Count == 0)
			Clicked();
	}


	public virtual void CreateFriendBonus(string treasure)
	{

		// Marks the unit as needing collection before the bonus prefab is attached as a child.
		unitState = UnitState.NeedCollect;
		
		GameObject go = (GameObject) GameObject.Instantiate(PrefabsManager.instance.bonusItem);
		go.transform.parent = transform;
		// Height is the sprite's pixel height × 0.01 × 0.9, capped at 4.5. For example, 300 px
		// gives 2.7, while 600 px gives 5.4, which is clamped to 4.5.
		float height = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;
		if (height > 4.5f)
		{
			height = 4.5f;
		}
		go.transform.localPosition = new Vector3(0.0f, height, 0.0f);
		go.transform.localEulerAngles = Vector3.zero;
		
		SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
		// Non-cloud child renderers move to the unit's sorting layer with order unit + own + 2, so
		// they draw above the unit.
		foreach (SpriteRenderer spriteRenderer in spriteRenderers)
		{
			if (Cloud.CheckCloud(spriteRenderer))
				continue;
			spriteRenderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
			spriteRenderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder +spriteRenderer.sortingOrder + 2;
		}

		Dictionary<int, int> treasures = new Dictionary<int, int>();
		TreasuresManager.instance.Generate (treasure, true, ref treasures);
		
		// Only the first generated treasure key is used, because the loop breaks after one entry;
		// an empty result never calls Create.
		foreach (KeyValuePair<int, int> treasures_iterator in treasures)
		{
			BonusItem bonusItem = go.GetComponent<BonusItem>();
			if (bonusItem != null)
			{
				bonusItem.Create(this, treasures_iterator.Key);
			}
			break;
		}
	}

	public virtual void CreateNotification(string notificationName = "")
	{
		// Any existing Cloud child is removed first, then the name is lowercased, so "Bomb" also
		// matches the bomb case.
		HideNotification();
		notificationName = notificationName.ToLower();
		GameObject go = (GameObject) GameObject.Instantiate (PrefabsManager.instance.notificationSample, Vector3.zero, Quaternion.identity);
		go.transform.parent = transform;
		// Unlike the other placement helpers, this height is not capped at 4.5.
		float height = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;
		go.transform.localPosition = new Vector3(0.0f, height, 0.0f);
		go.transform.localEulerAngles = Vector3.zero;

		SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in spriteRenderers)
		{
			if (Cloud.CheckCloud(spriteRenderer))
				continue;
			spriteRenderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
			spriteRenderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder +spriteRenderer.sortingOrder + 2;
		}

		NotificationSample ns = go.GetComponent <NotificationSample>();

		// If there is no NotificationSample, the new object stays attached but is left
		// unconfigured.
		if(ns == null)
			return;

		switch (notificationName)
		{
			case "bomb":
				ns.MakeBombNotification ();
				break;
			// Any name other than "bomb", including the empty default, gives a build notification.
			default:
			    ns.MakeBuildNotification();
			    break;
		}

		ns.SetPos(gameObject);
	}   
	
	/// <summary>
	/// Uses the same capped placement and sorting as CreateFriendBonus with the caller's prefab,
	/// and returns the object without changing any unit state.
	/// </summary>
	public GameObject CreateBasicNotification(GameObject prefab)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
	    GameObject go = (GameObject) GameObject.Instantiate(prefab);
        go.transform.parent = transform;
	    float height = spriteRenderer.sprite.rect.height * 0.01f * 0.9f;
        if (height > 4.5f)
        {
            height = 4.5f;
        }
	    go.transform.localPosition = new Vector3(0.0f, height, 0.0f);
	    go.transform.localEulerAngles = Vector3.zero;

	    SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
	    foreach (
	        var renderer in spriteRenderers.Where(renderer => !Cloud.CheckCloud(renderer))
	        )
	    {
	        renderer.sortingLayerName = spriteRenderer.sortingLayerName;
	        renderer.sortingOrder = spriteRenderer.sortingOrder + renderer.sortingOrder + 2;
	    }
	    return go;
	}

	public virtual void HideNotification()
	{
		// Destroys the first Cloud found in this object's hierarchy.
		Cloud cloud = GetComponentInChildren<Cloud>();
		if (cloud != null)
			Destroy (cloud.gameObject);
	}

	public void AppearDisappear(bool appear)
	{
	}

	protected virtual void OnDestroy(){}

	private IEnumerator AppearDisappearCoroutine(bool appear)
	{
		yield return new WaitForEndOfFrame();
	}

	public virtual void CheckForDuplicate(){}

	private bool CheckPlace()
	{
		// Computes the far end of the footprint. Horizontal adds the area's x to the column;
		// vertical subtracts its y from the row. For example, position (5,5) with x = 3 gives
		// (8,5).
		Vector2 posInGrid = replace.positionInGrid;
		Vector2 last = new Vector2 (posInGrid.x, posInGrid.y);

		switch (RotationState)
		{
			case UnitRotationState.Horizontal:
				last.x = posInGrid.x + this.lengthXwidth.x;
				break;
			case UnitRotationState.Vertical:
				last.y = posInGrid.y - this.lengthXwidth.y;
				break;
			default:
				break;
				
		}
		return Replace.CheckPlaceForDuplicate(
			this.replace, last);
	}

	public UnitRotationState RotationState
	{
		get
		{
			
			// A Replace rotation of 1 maps to Horizontal; any other value maps to Vertical.
			return (UnitRotationState)((replace.Rotation == 1)? 0 : 1);
		}
		
	}

	/// <summary>
	/// Registration is checked before adding or removing the handler, so repeated calls neither
	/// double-subscribe nor remove a handler that isn't there.
	/// </summary>
	public void SubscribeTimer(bool subscribeNow, Timer.timerDelegate tick)
	{
		if (subscribeNow)
		{
			if (!Timer.IsEventHandlerRegistered(tick))
			{
				Timer.OnTick += tick;
			}
		}
		else
		{
			if (Timer.IsEventHandlerRegistered(tick))
			{
				Timer.OnTick -= tick;
			}
		}
	}

	protected virtual void Initialize(){}
	public virtual void LoadDefaultValues(){}

	public virtual bool CheckRecipe(string targetsid = "")
	{
		return true;
	}
	
	public virtual SearchUnitModule.UnitSearchResult FindUnit(List<int> sids, bool needCollect, string targetSid = "")
	{
		// Criteria are passed in order. Without needCollect the order is FREE, COLLECTED, BUSY,
		// UNFINISHED; with it, COLLECTED, BUSY, FREE. currArgNumesator is the last free slot,
		// which always receives BLOCKED, so each array is filled exactly. targetSid is not
		// forwarded; an empty string is passed instead.
		SearchUnitModule.findUnitArg[] argForChoose = null ;
		int currArgNumesator = 0;
		if (!needCollect)
		{
			argForChoose = new SearchUnitModule.findUnitArg[5];
			
			argForChoose[0] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.FREE,
				addArg = null, del = null};
			argForChoose[1] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.COLLECTED,
				addArg = null, del = null};
			argForChoose[2] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.BUSY,
				addArg = null, del = null};
			argForChoose[3] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.UNFINISHED,
				addArg = null, del = null};
			currArgNumesator = 4;
		}
		else
		{
			argForChoose = new SearchUnitModule.findUnitArg[4];
			argForChoose[0] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.COLLECTED,
				addArg = null, del = null};
			argForChoose[1] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.BUSY,
				addArg = null, del = null};
			argForChoose[2] = new SearchUnitModule.findUnitArg { argEnum = SearchUnitModule.findUnitEnum.FREE,
				addArg = null, del = null};
			currArgNumesator = 3;
		}
		argForChoose[currArgNumesator] = new SearchUnitModule.findUnitArg {argEnum = SearchUnitModule.findUnitEnum.BLOCKED,
			addArg = null, del = null};
		
		SearchUnitModule.UnitSearchResult searchUnitSearchResult = SearchUnitModule.Instance.ChooseUnitBySids(sids, argForChoose, string.Empty);
		return searchUnitSearchResult;
	}

	public virtual SearchUnit.SearchUnitModule.UnitSearchResult NewFindUnit(List<int> sids, bool needCollect, string targetSid = "", OnHelpParameterNew helpParam = null)
	{
		// Builds the same criteria lists as FindUnit; neither targetSid nor helpParam is
		// forwarded.
		SearchUnit.SearchUnitModule.findUnitArg[] argForChoose = null;
		int currArgNumesator = 0;
		if (!needCollect)
		{
			argForChoose = new SearchUnit.SearchUnitModule.findUnitArg[5];

			argForChoose[0] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE,
				addArg = null,
				del = null
			};
			argForChoose[1] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED,
				addArg = null,
				del = null
			};
			argForChoose[2] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY,
				addArg = null,
				del = null
			};
			argForChoose[3] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED,
				addArg = null,
				del = null
			};
			currArgNumesator = 4;
		}
		else
		{
			argForChoose = new SearchUnit.SearchUnitModule.findUnitArg[4];
			argForChoose[0] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED,
				addArg = null,
				del = null
			};
			argForChoose[1] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY,
				addArg = null,
				del = null
			};
			argForChoose[2] = new SearchUnit.SearchUnitModule.findUnitArg
			{
				argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE,
				addArg = null,
				del = null
			};
			currArgNumesator = 3;
		}
		argForChoose[currArgNumesator] = new SearchUnit.SearchUnitModule.findUnitArg
		{
			argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED,
			addArg = null,
			del = null
		};

		SearchUnit.SearchUnitModule.UnitSearchResult searchUnitSearchResult =
			SearchUnit.SearchUnitModule.Instance.ChooseUnitBySids(sids, argForChoose, string.Empty);
		return searchUnitSearchResult;
	}

	public void Push(EventDrivenCore.PushTriggers pushType)
	{
		// None is ignored, and values not listed here throw ArgumentOutOfRangeException.
		switch (pushType)
		{
			case EventDrivenCore.PushTriggers.None:
				break;
			case EventDrivenCore.PushTriggers.StartProduct:
				GlobalObserver.GlobalObserver.Instance.Notify(this, UnitEventType.StartProduct);
				break;
			case EventDrivenCore.PushTriggers.FinishProduct:
				GlobalObserver.GlobalObserver.Instance.Notify(this, UnitEventType.FinishProduct);
				break;
			default:
				throw new ArgumentOutOfRangeException("pushType", pushType, null);
		}
	}

	public virtual Unit.UnitCratedType GetCraftedType()
	{
		// The base unit reports Single; subclasses can override this.
		return Unit.UnitCratedType.Single;
	}

    public virtual void DeleteUnit()
    {
        // Removal is announced as FinishProduct through Push.
        this.Push(EventDrivenCore.PushTriggers.FinishProduct);
    }
}
