/*
 * Lets a player press, hold, drag and set down a unit on an island's cell grid, and places new
 * units bought from the shop or taken from stock. A press goes to MouseDown, which starts the
 * SetCanUp coroutine. If the hold lasts long enough, PickUnit calls Free: Free frees the unit's
 * cells and turns on dragging. Each frame, Update then raycasts the pointer, reparents the unit to
 * the island under it, snaps it to a cell in CalculatePosition and re-runs the placement checks.
 * Take ends the move, either directly or through DeniedConfirmReplace. It commits the move,
 * charging the price for shop units, or restores the saved island and cell, then marks the
 * footprint cells occupied again. State is shared through AppManager.replaceMode,
 * RaycastThrow.activeUnitForReplace and ConfirmReplacePanel, and sprite sorting orders are rebuilt
 * from grid depth so units further along the grid draw on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using StateMachine;
using UnityEngine;
using Random = UnityEngine.Random;

public class Replace : MonoBehaviour, IClickable
{
	/// <summary>
	/// The flag is true when a unit is lifted or pressed while lifted, and false on release.
	/// </summary>
	public delegate void replaceDelegate(bool up);

	/// <summary>
	/// Static, so listeners hear picks and releases from every Replace instance, not just one.
	/// </summary>
	public static event replaceDelegate OnUnitPick;

	/// <summary>
	/// Raised by the IsCatch setter with the new value.
	/// </summary>
	public event Action<bool> IsCatchChanged;

	/// <summary>
	/// Seconds the pointer has been held, added to in Update while isPressed is set. SetCanUp
	/// compares it with 0.2 and liftTime, and MouseUp compares it with 0.2; OnMouseExit subtracts
	/// 100 so a hold that leaves the unit fails those checks.
	/// </summary>
	private float holdTime;

	private bool showConfirmReplace = true;

	private RaycastHit hit;

	private Collider2D tempHit2D;

	private Collider2D hit2D;

	private Vector3 point;

	private Ray ray;

	private Vector3 translation;

	private Vector3 unitPosition;

	/// <summary>
	/// Flipped each time a MoveTo tween is issued; Take, MouseUp and DeniedConfirmReplace issue
	/// their return tween only while it is set.
	/// </summary>
	private bool isElevated;

	/// <summary>
	/// Set by Update each frame: true while the pointer is over an island whose IsIslandAvailable
	/// is true. Drag positioning runs only while it is true.
	/// </summary>
	public bool isOverIsland;

	/// <summary>
	/// Gates the per-frame raycast in Update; set on pick or re-grab and cleared on release.
	/// </summary>
	private bool canUp;

	/// <summary>
	/// Result of the last CheckUnitPlace or CheckDecorPlace; Take reverts or destroys the unit when
	/// it is false.
	/// </summary>
	public bool canPlace;

	/// <summary>
	/// True from Free or shop placement until Take, while the unit is lifted for moving.
	/// </summary>
	private bool isUp;

	/// <summary>
	/// Set in MouseDown and cleared in MouseUp; while set, Update adds to holdTime and marks lifted
	/// units as dragging.
	/// </summary>
	private bool isPressed { get; set; }

	public bool IsUp
	{
		get { return isUp; }
	}

	/// <summary>
	/// Blocked units never start the lift coroutine; clicks on them are passed to IslandCloudUnit
	/// or to the island instead.
	/// </summary>
	public bool isBlocked
	{
		get { return !unit.IsThisGridIsOpen(); }
	}

	/// <summary>
	/// Shared material captured in Awake and put back by StopHighlight after ReplacedUnitColoring
	/// has tinted the sprites.
	/// </summary>
	private Material ownMat;

	public Material markerMaterilal;

	public bool isTile;

	public bool isStatic;

	public bool isDuplicated;

	private const float ElevateShift = 0;

	public bool cantBeRemoved;

	public bool IsCreated { get; set; }

	/// <summary>
	/// Hold time in seconds needed to lift a unit. Values below 0.5 shorten SetCanUp's first wait
	/// and make Update follow the raw hit point; at the default 0.5 neither branch runs.
	/// </summary>
	private float liftTime = 0.5f;

	/// <summary>
	/// While true, Start applies the shop or placed-unit setup, and Free marks the unit lifted and
	/// dragging; Take sets it back to true when this object is still the active replace unit.
	/// </summary>
	public bool isStart = true;

	private bool _fromShop;

	private Transform thisTransform;

	/// <summary>
	/// oldPosition, oldPositionInGrid and oldIsland are saved in Free so that a rejected Take can
	/// put the unit back where it was.
	/// </summary>
	public Vector3 oldPosition;

	private Vector2 oldPositionInGrid;

	private Island oldIsland;

	public string oldSortingLayerName;

	/// <summary>
	/// Writing this field directly skips the unitData sync that the positionInGrid setter performs.
	/// </summary>
	public Vector2 _positionInGrid;

	/// <summary>
	/// Grid cell at the last UpdateSortOrder, so resorting is skipped while the dragged unit stays
	/// in the same cell.
	/// </summary>
	private Vector2 resortPositionInGrid;

	public Island unitIsland;

	/// <summary>
	/// Holds the negated island cells and rows, used as the lower clamp in CalculatePosition; an
	/// island with 20 cells gives -20, which limits the column to 0..19.
	/// </summary>
	private Vector2 unitIslandSize;

	public int id;

	public GameObject[] grid;

	private AppManager app;

	private RaycastThrow raycastThrow;

	/// <summary>
	/// priceWhat and priceCount are passed to Stock when a shop unit is committed and checked in
	/// DeniedConfirmReplace; a purchase hint is shown only when priceWhat is 3.
	/// </summary>
	public int priceWhat;

	public int priceCount;

	/// <summary>
	/// Update moves the unit only while isUp, isDrag and isOverIsland are all true.
	/// </summary>
	public bool isDrag;

	/// <summary>
	/// Set when a press starts on a unit that is not lifted; OnMouseExit uses it to cancel the
	/// hold.
	/// </summary>
	public bool isHold;

	private bool is_catch;

	public bool tiles;

	public bool duplicatedDecor;

	public Action DuplicateComplete;

	public event EventHandler<EventArgs> completeInit;

	public void OnDuplicateComplete()
	{
		if (DuplicateComplete == null)
		{
			return;
		}

		DuplicateComplete();
	}

	private SpriteRenderer[] _unitSprites;

	/// <summary>
	/// Fetched lazily, inactive children included. Several methods reassign it so that child
	/// sprites added after Awake, such as after reparenting, are picked up.
	/// </summary>
	private SpriteRenderer[] UnitSprites
	{
		get { return _unitSprites ?? (_unitSprites = GetComponentsInChildren<SpriteRenderer>(true)); }
		set { _unitSprites = value; }
	}

	private Unit _thisUnit;
	

	/// <summary>
	/// Like unit, it caches GetComponent&lt;Unit&gt;(), but the unit setter can replace unit while
	/// ThisUnit keeps the component.
	/// </summary>
	private Unit ThisUnit
	{
		get { return _thisUnit ?? (_thisUnit = GetComponent<Unit>()); }
	}

	/// <summary>
	/// The setter acts only when the value changes, and tile decor only stores the flag. Turning it
	/// on hooks SetStatteToDefault to any confirm-panel action and moves the translate state
	/// machine into FromShop; turning it off removes the hook.
	/// </summary>
	public bool fromShopOrStock
	{
		get { return _fromShop; }
		set
		{
			if (_fromShop == value)
			{
				return;
			}
			
			_fromShop = value;

			if (IsTileDecor())
			{
				return;
			}

			if (_fromShop)
			{
				ConfirmReplace.AnyActionEvent += SetStatteToDefault;
				FirstPlaceFromShop();
			}
			else
			{
				ConfirmReplace.AnyActionEvent -= SetStatteToDefault;
			}
		}
	}

	private Walk _walk;

	public Walk UnitWalk
	{
		get { return _walk ?? (_walk = GetComponent<Walk>()); }
	}

	public bool IsWalker
	{
		get { return UnitWalk != null; }
	}

	/// <summary>
	/// While true, this instance is AppManager.CatchReplace; setting it to false clears that
	/// reference before listeners are notified.
	/// </summary>
	public bool IsCatch
	{
		get { return is_catch; }
		set
		{
			is_catch = value;
			AppManager.instance.CatchReplace = is_catch ? this : null;
			if (IsCatchChanged != null)
			{
				IsCatchChanged(is_catch);
			}
		}
	}

	private Unit _unit;

	public Unit unit
	{
		get { return _unit ?? (_unit = GetComponent<Unit>()); }
		set { _unit = value; }
	}

	/// <summary>
	/// Writes through to the unit and then has RotateComponent re-evaluate the rotation.
	/// </summary>
	public int Rotation
	{
		get { return unit.rotation; }
		set
		{
			unit.rotation = value;
			RotateComponent.CheckRotate();
		}
	}

	private UnitCellGrid _unitGrid;

	/// <summary>
	/// Searched under the parent container, because the unit sits inside a container object whose
	/// own parent is the island.
	/// </summary>
	public UnitCellGrid UnitGrid
	{
		get { return _unitGrid ?? (_unitGrid = transform.parent.GetComponentInChildren<UnitCellGrid>()); }
	}

	/// <summary>
	/// SpriteSetToTop adds this to lift a shop unit above everything while it is being placed, and
	/// ReturnSortingOrders subtracts it, so the two calls must pair.
	/// </summary>
	private const int addSorting = 20000;

	/// <summary>
	/// The setter also copies the cell into unitData, truncated to int, with grid y stored as data
	/// z.
	/// </summary>
	public Vector2 positionInGrid
	{
		get { return _positionInGrid; }
		set
		{
			_positionInGrid = value;
			if (ThisUnit != null && ThisUnit.unitData != null)
			{
				ThisUnit.unitData.x = (int) _positionInGrid.x;
				ThisUnit.unitData.z = (int) _positionInGrid.y;
			}
		}
	}

	private RotateUnit _rotateUnit;

	private RotateUnit RotateComponent
	{
		get { return _rotateUnit ?? (_rotateUnit = new RotateUnit(this)); }
		set { _rotateUnit = value; }
	}

	private Vector3 _defaultLocalPos;

	/// <summary>
	/// Accepts a value only while the stored one is still Vector3.zero, so the first non-zero local
	/// position is kept and later writes are ignored.
	/// </summary>
	private Vector3 defaultLocalPos
	{
		get { return _defaultLocalPos; }
		set
		{
			if (_defaultLocalPos == Vector3.zero)
			{
				_defaultLocalPos = value;
			}
		}
	}

	private Vector2 _defaultLength;

	private void Awake()
	{
		ownMat = GetComponent<SpriteRenderer>().sharedMaterial;
		UnitSprites = GetComponentsInChildren<SpriteRenderer>(true);
		defaultLocalPos = transform.localPosition;
	}

	/// <summary>
	/// Placed units start lowered and disable this component, so Update does not run until
	/// MouseDown enables it again; shop units start lifted. Units with a Resource component are
	/// marked static so they can never be lifted.
	/// </summary>
	private void Start()
	{
		thisTransform = transform;
		unitPosition = thisTransform.localPosition;
		isHold = false;
		holdTime = 0;
		Init();

		if (isStart)
		{
			if (fromShopOrStock)
			{
				canUp = true;
				isUp = true;
				if (!isTile)
				{
					if (OnUnitPick != null)
					{
						OnUnitPick(false);
					}
				}
			}
			else
			{
				canUp = false;
				isUp = false;
				enabled = false;
			}
		}

		if (GetComponent<Resource>())
		{
			isStatic = true;
		}

		SubscribeForRotateObjects();
	}

	/// <summary>
	/// Decor and golden units run the rotation setup once UnitsManager reports that all units are
	/// loaded.
	/// </summary>
	private void SubscribeForRotateObjects()
	{
		if (_isDecor || _isGolden)
		{
			UnitsManager.instance.InvokedOnAllUnitsLoad += RotateComponent.FirstInit;
		}
	}

	public void OnUnitPickFunction(bool pick)
	{
		if (OnUnitPick != null)
		{
			OnUnitPick(pick);
		}
	}

	public void CompleteInit()
	{
		var handler = completeInit;
		if (handler != null) handler(this, EventArgs.Empty);
	}

	/// <summary>
	/// Rebases every sprite onto the unit's grid depth plus 1000 while keeping its offset from the
	/// first sprite. For example, with a first sprite at 500, a child at 503 and a depth of 300,
	/// they become 1300 and 1303. Take later drops the +1000 in ChangeSortingOrderTake.
	/// </summary>
	public void UpdateSortOrder()
	{
		if (IsTileDecor())
		{
			return;
		}

		if (resortPositionInGrid == positionInGrid)
		{
			return;
		}

		if (UnitSprites == null || UnitSprites.Length == 0)
		{
			return;
		}
		int pivotSortOrder = UnitSprites[0].sortingOrder;
		foreach (SpriteRenderer sprite in UnitSprites)
		{
			if (sprite == null) continue;
			int temp = sprite.sortingOrder - pivotSortOrder; //saving the sorting level of sprite comparing to parent
			int properSortLevel = CalculateUnitDepth();
			sprite.sortingOrder = properSortLevel + temp + 1000;
		}

		ParticleSortOrder psPSO = GetComponentInChildren<ParticleSortOrder>();
		if (psPSO != null) psPSO.SortOrder();
		resortPositionInGrid = positionInGrid;
	}

	/// <summary>
	/// Moves the container under the island collider found by the raycast and copies the sorting
	/// layer of the island's first child Unit onto every sprite except clouds and the confirm bar,
	/// so the dragged unit sorts with that island.
	/// </summary>
	private void ReparentUnitToIsland()
	{
		transform.parent.transform.parent = hit2D.transform;
		unitIsland = hit2D.GetComponent<Island>();
		unitIslandSize = new Vector2(-unitIsland.cells, -unitIsland.rows);
		UnitSprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sprite in UnitSprites)
		{
			if (sprite == null || Cloud.CheckCloud(sprite) ||
			    sprite.transform.parent.name == "ConfirmReplaceBar") continue;
			sprite.sortingLayerName = unitIsland.GetComponentInChildren<Unit>().GetComponent<SpriteRenderer>().sortingLayerName;
		}

		ReplacedUnitColoring(canPlace);
		UnitGrid.UpdateGrid(canPlace);
	}


	/// <summary>
	/// The order of these steps matters: duplicate release is handled first, then hold timing, then
	/// release, then snapping to a cell, and only while canUp holds the raycast that picks the
	/// island.
	/// </summary>
	private void Update()
	{
		if (isDuplicated && InputController.GetUp)
		{
			DuplicateManager.instance.StopDuplicate();
			enabled = false;
			return;
		}

		if (isPressed)
		{
			if (isUp)
			{
				isDrag = true;
			}
			holdTime += Time.deltaTime;
		}
		// A release stops dragging and raycasting but leaves the unit lifted; Take is not called
		// here.
		if (InputController.GetUp && isUp)
		{
			canUp = false;
			isDrag = false;
			IsCatch = false;

		}

		if (isUp && isDrag && isOverIsland)
		{
			CalculatePosition();
			UpdateSortOrder();
		}

		if (!canUp)
		{
			return;
		}

		// translation is the offset between the press point and the unit's screen position, so the
		// grip point stays under the finger. If the raycast misses, point keeps its previous
		// value.
		ray = Camera.main.ScreenPointToRay(InputController.InputPosition - translation);
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
		{
			point = hit.point;
		}
		// Only colliders on the Ground layer count, and their Island must report itself available.
		tempHit2D = Physics2D.OverlapPoint(point, 1 << LayerMask.NameToLayer("Ground"));
		if (tempHit2D != null && tempHit2D.GetComponent<Island>().IsIslandAvailable())
		{
			hit2D = tempHit2D;
			isOverIsland = true;
		}
		else
		{
			// Off an island, the container follows the pointer freely and the unit cannot be
			// placed.
			thisTransform.parent.position = point;
			isOverIsland = false;
			canPlace = false;
			return;
		}

		if (liftTime < 0.5f)
		{
			thisTransform.parent.position = point;
		}

		// Reparents the first time an island is hit, and again whenever the island under the
		// pointer has a different name.
		if (hit2D != null && unitIsland == null)
		{
			ReparentUnitToIsland();
		}

		if (hit2D != null && unitIsland.name != hit2D.name)
		{
			ReparentUnitToIsland();
		}

		CheckPlace();

	}

	/// <summary>
	/// Tiles are checked with the decor rules and everything else with the unit rules.
	/// </summary>
	public void CheckPlace()
	{
		if (isTile)
		{
			CheckDecorPlace();
		}
		else
		{
			CheckUnitPlace();
		}
	}

	/// <summary>
	/// Enters replace mode and makes the unit translucent. For non-duplicates it also tweens the
	/// unit, opens the confirm panel and subscribes rotation. It then saves the old cell and
	/// island, releases the cells of placed units, and builds the footprint grid overlay.
	/// </summary>
	private void Free()
	{
		InterfaceManager.instance.SwitchInterface(InterfaceState.AllTop,true);
		raycastThrow.activeUnitForReplace = gameObject;
		app.replaceMode = true;
		MakeUnitTransparent(true);

		unitPosition = transform.localPosition;
		if (isDuplicated == false)
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f));
			isElevated = !isElevated;
			if (showConfirmReplace)
			{
				ConfirmReplacePanel.Instance.MakeActive(unit);
			}
			else
			{
				Debug.Log("showConfirmReplace is FALSE");
			}
			ConfirmReplacePanel.Instance.Initialization(gameObject);


			
		}
        if(isDuplicated==false)
        {
			ConfirmReplacePanel.Instance.StartCheckConfirmReplace(this);
			RotateComponent.Subscribe();
		}

		if (unit == null)
			unit = GetComponent<Unit>();
		var tileDecor = unit as TileDecor;
		if (tileDecor != null && tileDecor.IsFirstPlaced)
		{
			tileDecor.Subscribe();
		}

		if (isStart)
		{
			isUp = true;
			isDrag = true;
		}

		oldPositionInGrid = positionInGrid;
		oldPosition = thisTransform.parent.localPosition;
		// A placed unit that has no island stops here, after its old position is saved; shop units
		// continue even without one.
		if (unitIsland == null && !fromShopOrStock)
			return;

		oldIsland = unitIsland;
		if (!fromShopOrStock)
			FreePlaceOnIsland();
		CheckPlace();
		UnitGrid.CreateGrid(ThisUnit.lengthXwidth.x, ThisUnit.lengthXwidth.y);
		ReplacedUnitColoring(canPlace);
		UnitGrid.UpdateGrid(canPlace);
	}

	/// <summary>
	/// Alpha 135 out of 255 gives the lifted look; ChangeSortingOrderTake restores full white when
	/// the unit is set down.
	/// </summary>
	private void MakeUnitTransparent(bool isTransparent)
	{
		UnitSprites = GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sprite in UnitSprites)
		{
			if (sprite == null) continue;
			if (sprite.transform.parent.name != "ConfirmReplaceBar")
			{
				Color32 color = isTransparent
					? new Color32(255, 255, 255, 135)
					: new Color32(255, 255, 255, 255);
				sprite.color = color;
			}
		}
	}

	/// <summary>
	/// Walks the footprint: a unit at (4,6) with lengthXwidth (2,3) covers x 4..5 and z 6..8.
	/// Except for tiles and for field tiles with the tiles flag set, each cell drops this unit from
	/// its list and stops being a wall.
	/// </summary>
	private void FreePlaceOnIsland()
	{
		for (int x = (int) positionInGrid.x; x < positionInGrid.x + ThisUnit.lengthXwidth.x; x++)
		{
			for (int z = (int) positionInGrid.y; z < positionInGrid.y + ThisUnit.lengthXwidth.y; z++)
			{
				if (isTile)
				{
				}
				else if (GetComponent<FieldTile>() != null && this.tiles == true)
				{ }
				else
				{
					if (unitIsland.grid[x, z].obj.Contains(ThisUnit))
					{
						unitIsland.grid[x, z].obj.Remove(ThisUnit);
					}
					unitIsland.grid[x, z].IsWall = false;
				}
			}
		}
	}

	/// <summary>
	/// Adds the unit to each footprint cell. Tiles and walkers leave the cells walkable, other
	/// units turn them into unwalkable walls, and decor whose model DType is 1 is then set back to
	/// walkable.
	/// </summary>
	public void TakePlaceOnIsland()
	{
		for (int x = (int) positionInGrid.x; x < positionInGrid.x + ThisUnit.lengthXwidth.x; x++)
		{
			for (int z = (int) positionInGrid.y; z < positionInGrid.y + ThisUnit.lengthXwidth.y; z++)
			{

				if (!unitIsland.grid[x, z].obj.Contains(ThisUnit))
				{
					unitIsland.grid[x, z].obj.Add(ThisUnit);
				}

				if (isTile || IsWalker)
				{
					unitIsland.grid[x, z].IsWall = false;
					unitIsland.grid[x, z].isWalkable = true;
				}
				else
				{
					unitIsland.grid[x, z].IsWall = !isTile;
					unitIsland.grid[x, z].isWalkable = isTile;
				}


				var decor = unit as Decor;
				if (decor != null)
				{
					var model = GameData.GetModel<GameDataModel.DecorDataModels>().GetDecor(decor.sid);
					if (model.DType == 1)
					{
						unitIsland.grid[x, z].IsWall = false;
						unitIsland.grid[x, z].isWalkable = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Single-cell version of FreePlaceOnIsland, without any type checks.
	/// </summary>
	public void FreeNode(Vector2 postion)
	{
		var i = (int)postion.x;
		var j = (int)postion.y;

		if (unitIsland.grid[i, j].obj.Contains(ThisUnit))
			unitIsland.grid[i, j].obj.Remove(ThisUnit);

		unitIsland.grid[i, j].IsWall = false;
	}

	/// <summary>
	/// Single-cell occupy that always makes the cell a wall, whatever the unit type.
	/// </summary>
	public void FillNode(Vector2 postion)
	{
		var i = (int)postion.x;
		var j = (int)postion.y;

		if (!unitIsland.grid[i, j].obj.Contains(ThisUnit))
			unitIsland.grid[i, j].obj.Add(ThisUnit);

		unitIsland.grid[i, j].IsWall = true;
	}
	/// <summary>
	/// Clears the wall flag and sets walkable on every footprint cell but leaves the cells' unit
	/// lists untouched.
	/// </summary>
	public void FreeAfterDelete()
	{
		for (int x = (int) positionInGrid.x; x < positionInGrid.x + ThisUnit.lengthXwidth.x; x++)
		{
			for (int z = (int) positionInGrid.y; z < positionInGrid.y + ThisUnit.lengthXwidth.y; z++)
			{
				
				unitIsland.grid[x, z].IsWall = false;
				unitIsland.grid[x, z].isWalkable = true;
			}
		}
	}

	public void Init()
	{
		thisTransform = transform;
		app = AppManager.instance;
		raycastThrow = RaycastThrow.Instance;
		
		ConfirmReplacePanel.Instance.Initialization(gameObject);
	}


	private void ResetTileColor()
	{
		var tileDecor = (TileDecor) unit;
		tileDecor.ResetSpriteColor();
	}

	/// <summary>
	/// Undoes the translucent tint and rebases sorting onto grid depth without the +1000 used while
	/// dragging. Decor with model DType 1 is dropped a further 100 so it draws beneath the units
	/// around it.
	/// </summary>
	private void ChangeSortingOrderTake(bool denied = false)
	{
		if (IsTileDecor())
		{
			ResetTileColor();
			return;
		}

		int pivotSortOrder = UnitSprites[0].sortingOrder;
		foreach (SpriteRenderer sprite in UnitSprites)
		{
			if (sprite == null) continue;
			if (sprite.transform.parent.name == "ConfirmReplaceBar") continue;
			sprite.color = Color.white;
			int temp = sprite.sortingOrder - pivotSortOrder; //saving the sorting level of sprite comparing to parent
			int properSortLevel = CalculateUnitDepth();
			sprite.sortingOrder = properSortLevel + temp;
			if (unit is Decor && GameData.GetModel<GameDataModel.DecorDataModels>().GetDecor(unit.sid).DType == 1)
			{
				sprite.sortingOrder -= 100;
			}
		}
	}


	/// <summary>
	/// Runs when a hold completes. It hooks the pause-save check, stops walking, finds the island
	/// under the pointer, calls Free, enables dragging and raises OnPick(true). It needs hit2D to
	/// be set, either by this overlap or by an earlier one.
	/// </summary>
	public void PickUnit()
	{
		SaveManager.instance.OnPauseSaveGame += CheckUnitLocation;
		if (UnitWalk != null)
		{
			UnitWalk.StopWalk();
		}

		isHold = false;
		ray = Camera.main.ScreenPointToRay(InputController.InputPosition - translation);
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
		{
			point = hit.point;
		}
		tempHit2D = Physics2D.OverlapPoint(point, 1 << LayerMask.NameToLayer("Ground"));
		if (tempHit2D != null)
		{
			hit2D = tempHit2D;
		}

		unitIsland = hit2D.GetComponent<Island>();
		unitIslandSize = new Vector2(-unitIsland.cells, -unitIsland.rows);
		
		Free();
		canUp = true;
		IsCatch = true;
		UnitSprites = GetComponentsInChildren<SpriteRenderer>(true);
		FilledCircle.instance.FinishFilled();
		
		TrySetWalkEnabled(false);
		
		if (OnPick != null)
		{
			OnPick(true);
		}
	}

	public event replaceDelegate OnPick;
	
	public event Action DeniedConfirmReplaceAction;

	/// <summary>
	/// Ends a move. Corner cells, IsEndOfGrid included, force a rejection. A rejected shop or
	/// duplicate unit is destroyed; any other rejected unit goes back to its saved island and cell.
	/// An accepted shop unit is charged and bought. Every surviving unit then has its sorting
	/// rebuilt, its cells re-occupied and the island path grid refreshed.
	/// </summary>
	public void Take(bool isDenied)
	{
		enabled = false;
		InterfaceManager.instance.SwitchInterface(InterfaceState.Full,true);
		if (IsEndOfGrid())
		{
			isDenied = true;
		}

		if (positionInGrid.x == 0)
		{
			if (positionInGrid.y == 0)
			{
				isDenied = true;
			}
		}
		if (isElevated)
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f,"easetype",iTween.EaseType.spring));
			isElevated = !isElevated;
		}
		if (!canPlace || isDenied)
		{
			if (fromShopOrStock)
			{
				// The destroy happens at the end of the frame, so the return is needed to skip the
				// rest of the commit.
				Destroy(transform.parent.gameObject);
				return;
			}
			if (DuplicateManager.instance.DuplicateStarted)
			{
				Destroy(transform.parent.gameObject);
				return;
			}

			ParticleManager.instance.GenerateParticle(ParticleType.Empty, transform, new Vector3(), 5, new Vector3());

			// Restores the container's parent and local position as saved by Free; the
			// positionInGrid setter also rewrites unitData.
			thisTransform.parent.transform.parent = oldIsland.transform;
			unitIsland = oldIsland;
			positionInGrid = oldPositionInGrid;
			thisTransform.parent.localPosition = oldPosition;
		}

		if (fromShopOrStock)
		{
			if (HelpManager.Instance.fingerSlideTip != null)
			{
				HelpManager.Instance.fingerSlideTip.UnHandle();
			}

			var anim = GetComponent<Animator>();
			if (anim != null)
			{
				anim.enabled = true;
			}

			StatData Data = new StatData {
				StatType = StatisticType.objects,
				Controller = ThisUnit.type,
				Action = "buy",
				Sid = ThisUnit.sid.ToString()
			};
			Stock.instance.Take(priceWhat, priceCount, Data);
			WorldManager.instance.BuyUnit(ThisUnit);
			RaycastThrow.Instance.pickedUnit = gameObject;
			ThisUnit.AfterPurchase();

			if (priceWhat == 3)
			{
				PurchaseTip.InitHint(ThisUnit.transform, priceCount * -1, true);
			}
		}
		else
		{
			WorldManager.instance.UpdateUnit(unitIsland.islandName, ThisUnit);
		}

		// Clearing the flag also removes the confirm-panel hook through the setter.
		fromShopOrStock = false;

		ChangeSortingOrderTake(isDenied);
		ParticleSortOrder psPSO = GetComponentInChildren<ParticleSortOrder>();
		if (psPSO)
			psPSO.SortOrder();

		if (UnitWalk)
			UnitWalk.walkCenter = positionInGrid;
		canPlace = false;

		isUp = false;
		UnitGrid.DeleteGrid();

		// On acceptance, units other than animals and heroes run CheckWalker to move off any
		// occupants of the footprint.
		if (!isDenied)
		{
			
			var notAnimal = GetComponent<Animal>() == null;
			var notHero = GetComponent<HeroModel>() == null;
			
			if (notAnimal && notHero)
			{
				CheckWalker();
			}
		}

		CallQuestManagerOnObjectReplace();

		

		// Also runs after a revert, so a rejected placed unit takes back the old cells that Free
		// released.
		TakePlaceOnIsland();

		var unitAnimator = GetComponent<Animator>();
		if (unitAnimator != null)
		{
			unitAnimator.StopPlayback();
		}

		unitIsland.UpdatePathGrid();
		if (RaycastThrow.Instance.activeUnitForReplace == gameObject)
		{
			isStart = true;
			duplicatedDecor = true;
		}

		RotateComponent.Unsubscribe();

		SaveManager.instance.OnPauseSaveGame -= CheckUnitLocation;

		TrySetWalkEnabled(true);
		
		if (OnPick != null)
		{
			OnPick(false);
		}
	}

	/// <summary>
	/// The parameter hides MonoBehaviour.enabled. Returns whether a Walk component exists; walking
	/// is always stopped before it is toggled.
	/// </summary>
	private bool TrySetWalkEnabled(bool enabled)
	{
		Walk walk = GetComponent<Walk>();
		if (walk != null)
		{
			walk.StopWalk();
			walk.enabled = enabled;
			return true;
		}

		return false;
	}

	private void CallQuestManagerOnObjectReplace()
	{
		QuestManager.instance.CheckAction(unit.type, "move", unit.sid, 1, 0.5f);
	}

	/// <summary>
	/// For each occupant found in the new footprint, a walking unit picks an empty spot near the
	/// footprint and walks there. Each occupant repeats the walk call, so the last occupant decides
	/// the destination. It returns early if this unit has no Walk, or if a golden walker in the
	/// footprint cannot walk.
	/// </summary>
	private void CheckWalker()
	{
		int xLenght = (int) (positionInGrid.x + ThisUnit.lengthXwidth.x);
		int zLenght = (int) (positionInGrid.y + ThisUnit.lengthXwidth.y);

		for (int x = (int) positionInGrid.x; x < xLenght; x++)
		{
			for (int z = (int) positionInGrid.y; z < zLenght; z++)
			{
				List<Unit> units = unitIsland.grid[x, z].obj;
				foreach (Unit unit in units)
				{
					if (unit == null) continue;
					if (UnitWalk == null)
					{
						return;
					}

					var walkGolden = unit.GetComponent<WalkGolden>();
					if (walkGolden != null)
					{
						if (walkGolden.CanWalk == false)
						{
							return;
						}
					}

					Replace unitReplace = unit.GetComponent<Replace>();
					// Stays -1 for occupants without a Replace component, which makes primary true
					// whenever this unit's depth is above -1.
					int actualSortOrder = -1;
					if (unitReplace != null)
					{
						actualSortOrder = unitReplace.CalculateUnitDepth();
					}
					int prevSortOrder = this.CalculateUnitDepth();

					bool primary = actualSortOrder < prevSortOrder;

					int radius = 5;

					// Primary starts from the footprint origin and otherwise from its far corner.
					// A single random sign is applied to both jitters of 0..5, and primary then
					// adds 3 to each axis. For origin (4,6) and length (2,3) the far corner is
					// (6,9); sign -1 with rolls 2 and 5 gives (4,4).
					Vector2 pointerPos = primary ? positionInGrid : new Vector2(xLenght, zLenght);

					int randomRadius = 5;
					int coef = Random.Range(0, 2);
					coef = coef == 0 ? -1 : 1;
					int randX = (int) pointerPos.x + coef * Random.Range(0, randomRadius + 1);
					int randZ = (int) pointerPos.y + coef * Random.Range(0, randomRadius + 1);

					pointerPos = new Vector2(randX, randZ);

					int offset = 3;

					if (primary)
					{
						pointerPos = new Vector2(pointerPos.x + offset, pointerPos.y + offset);
					}

					Vector2 emptyPoint = UnitWalk.FindEmptySpace(primary, pointerPos, radius);

					UnitWalk.StopWalk();
					UnitWalk.WalkToAndStay(emptyPoint);

				}
			}
		}
	}


	/// <summary>
	/// With the default liftTime it waits 0.2 s, shows the fill circle if the press has already
	/// lasted 0.2 s, then waits 0.5 s more and lifts the unit if holdTime reached 0.5. Otherwise it
	/// disables the component. holdTime stops growing on release, so an early release fails the
	/// check.
	/// </summary>
	private IEnumerator SetCanUp()
	{
		 
		
			float waitTime = liftTime < 0.5f ? 0.1f : 0.2f;
			yield return new WaitForSeconds(waitTime);
		

		if (holdTime >= 0.2f && Camera.main.GetComponent<RaycastThrow>().canEnter)
		{
			if (liftTime >= 0.5f)
			{
				FilledCircle.instance.StartFilled(gameObject);
			}
		}

		yield return new WaitForSeconds(liftTime);
		if (holdTime >= liftTime && Camera.main.GetComponent<RaycastThrow>().canEnter)
		{
			if (OnUnitPick != null)
			{
				OnUnitPick(true);
			}
			PickUnit();
		}
		else
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Hooked to the pause save in PickUnit; a unit still lifted when the game saves is cancelled
	/// through DeniedConfirmReplace(true), and any error is logged instead of thrown.
	/// </summary>
	void CheckUnitLocation()
	{
		try
		{
			if ((isUp))
			{
				DeniedConfirmReplace(true);
				ConfirmReplacePanel.Instance.MakeUnActive();
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Error: " + e + ". DeniedConfirmReplace");
		}
	}
	
	/// <summary>
	/// A tile decor from the shop that has already been placed once starts duplicate mode instead
	/// of a press. A lifted unit is simply caught again. Otherwise the press starts the hold timer,
	/// or passes to IslandCloudUnit when the unit is blocked.
	/// </summary>
	public void MouseDown()
	{
		Resource resource = GetComponent<Resource>();
		if (resource != null && !isBlocked && !AppManager.instance.replaceMode)
		{
			resource.MouseDown();
		}
		if (isTile && fromShopOrStock && canPlace)
		{
			TileDecor tileDecor = unit as TileDecor;
			if (tileDecor != null && tileDecor.IsFirstPlaced)
			{
				isDuplicated = true;
				if (!DuplicateManager.instance.DuplicateStarted)
				{
					DuplicateManager.instance.StartDuplicate(this);
					if (OnUnitPick != null)
					{
						OnUnitPick(true);
					}
				}
				return;
			}
		}
		enabled = true;
		if (isUp && !isElevated)
		{
			iTween.MoveTo(gameObject, iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f));
			isElevated = !isElevated;
		}
		isPressed = true;
		app = AppManager.instance;
		raycastThrow = RaycastThrow.Instance;
		if (isUp)
		{
			IsCatch = true;
			canUp = true;
			if (OnUnitPick != null)
			{
				OnUnitPick(true);
			}
			return;
		}
		else
		{
			holdTime = 0;
			isHold = true;
			if (!isStatic && !isBlocked && !app.replaceMode && !WorldManager.instance.IsFriendWorld && !WorldManager.instance.IsTutorial)
			{
				// The string overloads must match the coroutine's method name; stopping first
				// keeps repeated presses from stacking timers.
				StopCoroutine("SetCanUp");
				StartCoroutine("SetCanUp");
			}
			else if (isBlocked)
			{
				if (!isStatic && !app.replaceMode && !WorldManager.instance.IsTreasureIslandWorld)
				{
					var islandCloudUnit = GetComponent<IslandCloudUnit>();
					if (islandCloudUnit != null)
					{
						islandCloudUnit.Clicked();
					}
				}
			}
		}
		// Reached only when the unit was not already lifted, because the lifted branch returns
		// earlier, so re-grabbing keeps the grip offset from the first press.
		if (thisTransform != null && thisTransform.parent != null)
		{
			translation = InputController.InputPosition - Camera.main.WorldToScreenPoint(thisTransform.parent.position);
		}
	}

	/// <summary>
	/// Handles a release. A short tap (holdTime at most 0.2) either forwards to the island for
	/// blocked units, switches the active replace unit, or plays the click feedback and calls
	/// Clicked for non-decor units outside replace mode. Longer presses only reset the hold state.
	/// </summary>
	public void MouseUp()
	{
		


		app = AppManager.instance;
		Resource resource = GetComponent<Resource>();
		if (resource != null && !isBlocked && !isDrag && !AppManager.instance.replaceMode)
		{
			resource.Clicked();
		}



		if (isDuplicated)
		{
			if (OnUnitPick != null)
			{
				OnUnitPick(false);
			}

			return;
		}

		if (OnUnitPick != null)
		{
			OnUnitPick(false);
		}

		FilledCircle.instance.FinishFilled();
		if (Camera.main.GetComponent<RaycastThrow>().enabled && !Camera.main.GetComponent<RaycastThrow>().canEnter && !isUp)
		{
			return;
		}
		if (isUp && canPlace)
		{
			if (isElevated)
			{
				iTween.MoveTo(gameObject, iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f,"easetype",iTween.EaseType.spring));
				ParticleManager.instance.GenerateParticle(ParticleType.Empty, transform, new Vector3(), 5,	new Vector3());
				isElevated = !isElevated;
			}
			
		}

		isPressed = false;

		// While placing from the shop, releases on any unit other than the active one are ignored.
		if (TranslateObjectMachine.Instance.CurState == TranslateState.FromShop
		    && RaycastThrow.Instance.activeUnitForReplace != gameObject)
		{
			return;
		}

		

		// A hold cancelled by OnMouseExit has a negative holdTime, so it is also treated as a tap
		// here.
		if (holdTime <= 0.2f)
		{
			if (isBlocked)
			{
				ray = Camera.main.ScreenPointToRay(InputController.InputPosition);
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
				{
					point = hit.point;
				}
				tempHit2D = Physics2D.OverlapPoint(point, 1 << LayerMask.NameToLayer("Ground"));
				if (tempHit2D != null)
				{
					hit2D = tempHit2D;
				}
				unitIsland = hit2D.GetComponent<Island>();

				if (!WorldManager.instance.IsTreasureIslandWorld && !WorldManager.instance.IsFriendWorld)
				{
					if (raycastThrow.activeUnitForReplace != null)
					{
						app.replaceMode = true;
					}

					if (!isBlocked)
					{
						return;
					}

					RaycastThrow.Instance.pickedUnit = gameObject;
				}

				var blockedUnit = gameObject.GetComponent<Unit>();

				if (!(blockedUnit is Decor))
				{
					unitIsland.BlockedUnitWasClicked(positionInGrid);
				}
				
				return;
			}
			if (raycastThrow == null)
			{
				raycastThrow = RaycastThrow.Instance;
			}

			if (raycastThrow.activeUnitForReplace != null)
			{
				var activeReplace =
					raycastThrow.activeUnitForReplace.GetComponentInChildren<Replace>();

				GameObject replace = raycastThrow.activeUnitForReplace;

				if (replace != gameObject)
				{
					if (activeReplace.isUp)
					{
						// The unit that was lifted before is committed in its current cell before
						// this one becomes active.
						activeReplace.OnSwitchToOtherUnit();
						activeReplace.Take(false);
						raycastThrow.activeUnitForReplace = null;
					}

					if (!isStatic && !isBlocked)
					{
						raycastThrow.activeUnitForReplace = gameObject;

						if (UnitWalk != null)
						{
							UnitWalk.StopWalk();
						}
						if (app.replaceMode)
						{
							PrepareForConstruction(false);
						}
					}
					else
					{
						app.replaceMode = false;
						ConfirmReplacePanel.Instance.MakeUnActive();
					}
				}
				else
				{
					if (UnitWalk != null)
					{
						UnitWalk.StopWalk();
					}
				}
			}

			if (!(unit is Decor))
			{
				RaycastThrow.Instance.pickedUnit = gameObject;
				if (!app.replaceMode)
				{
 					ray = Camera.main.ScreenPointToRay(InputController.InputPosition);
					if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
					{
						point = hit.point;
					}
					tempHit2D = Physics2D.OverlapPoint(point, 1 << LayerMask.NameToLayer("Ground"));
					if (tempHit2D != null)
					{
						hit2D = tempHit2D;
					}
					ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, new Vector3(), 5,
						new Vector3());
					Punch();
					if (WorldManager.instance.IsTeachPhase)
					{

						var unitTutorialUnit = unit.GetComponent<ITutorialUnit>() ??
						                       unit.GetComponentInParent<ITutorialUnit>();
						if (unitTutorialUnit != null)
						{
							unitTutorialUnit.MouseUp();
						}
					}

					UnitClickMouseUp();
				
				}
			}

			isHold = false;
			holdTime = 0;
		}
		else
		{
			isHold = false;
			holdTime = 0;
		}
	}
	/// <summary>
	/// A new punch tween starts only when the running iTween on this object is not already a punch.
	/// </summary>
	public void Punch()
	{
		var unitTween = GetComponent<iTween>();
		if (unitTween == null || unitTween.type != "punch")
		{
			iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.spring));
		}
	}
	/// <summary>
	/// Resource units return without calling Clicked; MouseUp sends clicks to the Resource
	/// component at its start.
	/// </summary>
	void UnitClickMouseUp()
	{
		Resource resource = unit as Resource;

		if (resource != null)
		{
			return;
		}
		
		unit.Clicked();
	}

	void OnMouseExit()
	{
		if (isHold)
		{
			holdTime -= 100;
		}
	}
	
	/// <summary>
	/// The width cancels out, so the result is 20 × (x + y + length). For cell (4,6) and
	/// lengthXwidth (2,3) that is 240; cells further along both axes get larger values and draw on
	/// top.
	/// </summary>
	public int CalculateUnitDepth()
	{
		Vector2 innerBound = new Vector2(positionInGrid.x - ThisUnit.lengthXwidth.y, positionInGrid.y + ThisUnit.lengthXwidth.y);
		Vector2 outerBound = new Vector2(positionInGrid.x + ThisUnit.lengthXwidth.x, positionInGrid.y + ThisUnit.lengthXwidth.x);
		float xSum = innerBound.x + outerBound.x;
		float zSum = innerBound.y + outerBound.y;
		return Convert.ToInt32((xSum + zSum) * 10);
	}

	/// <summary>
	/// The same depth formula for any unit and cell, without needing a Replace instance.
	/// </summary>
	public static int CalculateUnitDepth(Vector2 positionInGrid, Unit thisUnit)
	{
		Vector2 innerBound = new Vector2(positionInGrid.x - thisUnit.lengthXwidth.y, positionInGrid.y + thisUnit.lengthXwidth.y);
		Vector2 outerBound = new Vector2(positionInGrid.x + thisUnit.lengthXwidth.x, positionInGrid.y + thisUnit.lengthXwidth.x);
		float xSum = innerBound.x + outerBound.x;
		float zSum = innerBound.y + outerBound.y;
		return Convert.ToInt32((xSum + zSum) * 10);
	}
	
	/// <summary>
	/// Sets fromShopOrStock before Free, so a shop unit releases no cells. Shop units also get
	/// their animator disabled, are tinted and are lifted above everything by addSorting.
	/// </summary>
	public void PrepareForConstruction(bool isFromShop)
	{
		app = AppManager.instance;
		raycastThrow = RaycastThrow.Instance;
		app.replaceMode = true;
		thisTransform = transform;
		ray = Camera.main.ScreenPointToRay(InputController.InputPosition);
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
		{
			point = hit.point;
		}
		tempHit2D = Physics2D.OverlapPoint(point, 1 << LayerMask.NameToLayer("Ground"));
		if (tempHit2D != null)
		{
			hit2D = tempHit2D;
		}
		if (hit2D != null)
		{
			unitIsland = hit2D.GetComponent<Island>();
			unitIslandSize = new Vector2(-unitIsland.cells, -unitIsland.rows);
		}

		if (isFromShop)
		{
			fromShopOrStock = true;
			IsCatch = true;
			var unitAnimator = ThisUnit.GetComponent<Animator>();
			if (unitAnimator != null)
			{
				unitAnimator.enabled = false;
			}

			ReplacedUnitColoring(canPlace);
			UnitGrid.UpdateGrid(canPlace);
			SpriteSetToTop();
		}

		Free();
		raycastThrow.activeUnitForReplace = gameObject;
	}

	void SpriteSetToTop()
	{
		if (IsTileDecor())
		{
			return;
		}
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in sprites)
		{
			if (!sprite.gameObject.CompareTag(ConfirmReplace.confirmReplaceTag))
			{
				sprite.sortingOrder += addSorting;
			}
		}
	}

	/// <summary>
	/// Removes the addSorting lift; DeniedConfirmReplace calls it for shop units.
	/// </summary>
	void ReturnSortingOrders()
	{
		if (IsTileDecor())
		{
			return;
		}
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in sprites)
		{
			if (!sprite.gameObject.CompareTag(ConfirmReplace.confirmReplaceTag))
			{
				sprite.sortingOrder -= addSorting;
			}
		}
	}

	/// <summary>
	/// Marking the copy static keeps presses from starting the lift timer; with isDuplicated set,
	/// Free skips the tween and the confirm panel.
	/// </summary>
	public void PrepareForDuplicate(Island parentIsland)
	{
		isDuplicated = true;
		isStatic = true;
		thisTransform = transform;
		unitIsland = parentIsland;
		unitIslandSize = new Vector2(-unitIsland.cells, -unitIsland.rows);

		app = AppManager.instance;
		raycastThrow = RaycastThrow.Instance;
		Free();
		CheckDecorPlace();
	}

	/// <summary>
	/// The bounds test is strict: in a grid 20 wide, x 17 with length 2 passes (17 + 2 = 19), but x
	/// 18 fails even though cells 18 and 19 exist. Every footprint cell must be in an open zone
	/// when any zones exist, must not be a wall (tiles ignore walls), and must match the unit's
	/// terrain.
	/// </summary>
	private void CheckUnitPlace()
	{
		canPlace = true;

		int xPlusLength = (int) (positionInGrid.x + unit.lengthXwidth.x);
		int xZLenth = (int) (positionInGrid.y + unit.lengthXwidth.y);
		bool maxSizeIncorrect = xPlusLength >= unitIsland.grid.GetLength(0) || xZLenth >= unitIsland.grid.GetLength(1);

		if (!maxSizeIncorrect)
		{
			for (int x = (int) positionInGrid.x; x < positionInGrid.x + unit.lengthXwidth.x; x++)
			{
				for (int z = (int) positionInGrid.y; z < positionInGrid.y + unit.lengthXwidth.y; z++)
				{
					int zoneID = unitIsland.grid[x, z].zoneId;
					int zoneSid = unitIsland.zoneManager.GetZoneSid(zoneID);
					bool closedZone = unitIsland.zoneManager.GetCount() > 0 && !unitIsland.IsOpenZone(zoneID);
					bool isWall = unitIsland.grid[x, z].IsWall && isTile == false;
					bool wrongTerrain = !(unitIsland.zoneManager.GetZoneStructure(zoneSid).TerrainType == unit.TerrainType);

					if (closedZone || isWall || wrongTerrain)
					{
						canPlace = false;
						// The break leaves only the inner loop, but canPlace stays false for the
						// rest of the scan.
						break;
					}
				}
			}
		}
		else
		{
			canPlace = false;
		}

		ReplacedUnitColoring(canPlace);
		UnitGrid.UpdateGrid(canPlace);
	}

	bool IsEmptySpace(int i, int j)
	{
		bool reply = true;
		List<Unit> allObjects = unitIsland.grid[i, j].obj;
		bool emptyObj = allObjects.All(curUnit => curUnit == null);
		if (!unitIsland.grid[i, j].IsWall) reply = false;
		else if (!emptyObj) reply = false;
		return reply;
	}

	/// <summary>
	/// Looks only at the wall flag and ignores the cell's unit list.
	/// </summary>
	private static bool IsEmptySpaceStatic(Island island, int i, int j)
	{
		return !island.grid[i, j].IsWall;
	}

	/// <summary>
	/// Field tiles must fit within the island's cells and rows and must not land on walls. Other
	/// decor keeps canPlace only on cells where IsThisGridIsOpen is true and IsEmptySpace is false.
	/// </summary>
	private void CheckDecorPlace()
	{
		canPlace = true;
		int xPlusLength = (int) (positionInGrid.x + unit.lengthXwidth.x);
		int xZLenth = (int) (positionInGrid.y + unit.lengthXwidth.y);
		if (xPlusLength < unitIsland.grid.GetLength(0) && xZLenth < unitIsland.grid.GetLength(1))
		{
			for (int x = (int) positionInGrid.x; x < positionInGrid.x + unit.lengthXwidth.x; x++)
			{
				for (int z = (int) positionInGrid.y; z < positionInGrid.y + unit.lengthXwidth.y; z++)
				{
					if (x >= unitIsland.grid.GetLength(0))
					{
						x = unitIsland.grid.GetLength(0) - 1;
					}

					if (z >= unitIsland.grid.GetLength(1))
					{
						z = unitIsland.grid.GetLength(1) - 1;
					}

					if (GetComponent<FieldTile>() != null)
					{
						if (positionInGrid.x + unit.lengthXwidth.x <= unitIsland.cells &&
						    (positionInGrid.y + unit.lengthXwidth.y <= unitIsland.rows && !unitIsland.grid[x, z].IsWall))
						{
						}
						else
						{
							canPlace = false;
							break;
						}
					}
					else
					{
						var bIsEmptySpace = IsEmptySpace(x, z);
						var bIsClosed = unitIsland.IsThisGridIsOpen(x, z);

						if(bIsClosed && !bIsEmptySpace)
						{
							continue;
						}

						canPlace = false;
						break;
					}
				}
			}
		}
		ReplacedUnitColoring(canPlace);
		UnitGrid.UpdateGrid(canPlace);
	}


	/// <summary>
	/// Checks a candidate cell for a duplicate copy on the source's island: each footprint cell
	/// must be open and not a wall.
	/// </summary>
	public static bool CheckPlaceForDuplicate(Replace replace, Vector2 positionInGrid)
	{
		Unit thisUnit = replace.unit;
		Area lenghtXwidth = thisUnit.lengthXwidth;

		Island unitIsland = replace.unitIsland;
		bool canPlace = true;
		int xPlusLength = (int) (positionInGrid.x + lenghtXwidth.x);
		int xZLenth = (int) (positionInGrid.y + lenghtXwidth.y);
		if (xPlusLength < unitIsland.grid.GetLength(0) && xZLenth < unitIsland.grid.GetLength(1))
		{
			for (int x = (int) positionInGrid.x; x < positionInGrid.x + thisUnit.lengthXwidth.x; x++)
			{
				for (int z = (int) positionInGrid.y; z < positionInGrid.y + thisUnit.lengthXwidth.y; z++)
				{
					if (x >= unitIsland.grid.GetLength(0))
					{
						x = unitIsland.grid.GetLength(0) - 1;
					}

					if (z >= unitIsland.grid.GetLength(1))
					{
						z = unitIsland.grid.GetLength(1) - 1;
					}

					bool bIsEmptySpace = IsEmptySpaceStatic(unitIsland, x, z);
					bool bIsClosed = unitIsland.IsThisGridIsOpen(x, z);

					if (bIsClosed && bIsEmptySpace)
					{
						continue;
					}

					canPlace = false;
					break;
				}
			}
		}
		return canPlace;
	}

	/// <summary>
	/// Moves the unit onto the island when it changes, or when no old island is stored yet. Tile
	/// decor stops after reparenting. Other units are placed at the grid cell and resorted without
	/// the +1000 drag offset; a missing ParticleSortOrder throws and the exception is swallowed.
	/// </summary>
	public void SetToPosition(Vector2 gridPosition, Island unitIsland)
	{
		if (thisTransform == null || ThisUnit == null)
		{
			thisTransform = transform;
		}

		if (this.unitIsland != unitIsland || oldIsland == null)
		{
			oldIsland = this.unitIsland;
			this.unitIsland = unitIsland;
			transform.parent.parent = this.unitIsland.transform;
			unitIslandSize = new Vector2(-this.unitIsland.cells, -this.unitIsland.rows);
		}

		if (IsTileDecor())
		{
			return;
		}

		positionInGrid = gridPosition;
		thisTransform.parent.localPosition = ConvertToUnityDimention(gridPosition);
		UnitSprites = GetComponentsInChildren<SpriteRenderer>(true);
		// The first sprite is the pivot, so this needs at least one SpriteRenderer.
		int pivotSortOrder = UnitSprites[0].sortingOrder;
		foreach (SpriteRenderer sprite in UnitSprites)
		{
			if (sprite == null) continue;
			int temp = sprite.sortingOrder - pivotSortOrder; //saving the sorting level of sprite comparing to parent
			int properSortLevel = CalculateUnitDepth();

			sprite.sortingOrder = properSortLevel + temp;
		}
		try
		{
			GetComponentInChildren<ParticleSortOrder>().SortOrder();
		}
		catch
		{
		}
	}

	public void SetToPosition(Vector2 gridPosition)
	{
		SetToPosition(gridPosition, unitIsland);
	}

	/// <summary>
	/// For shop units, stock that cannot cover the price forces a rejection and opens the purchase
	/// window. The replace mode and active unit are cleared before Take, so a call with false
	/// commits the move.
	/// </summary>
	public void DeniedConfirmReplace(bool isDenied)
	{
		if (fromShopOrStock)
		{
			int priceCount = this.priceCount;
			
			int priceWhat = this.priceWhat;

			bool enough = Stock.instance.CheckMaterial(priceWhat, priceCount);

			if (!enough) {
				isDenied = true;

				WindowManager.instance.helper.OpenPurchaseWindow(priceWhat);

			}

			ReturnSortingOrders();
			
		}
		OnDeniedConfirmReplaceAction();
		if (isElevated)
		{
			iTween.MoveTo(gameObject, 
				iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f));
			isElevated = !isElevated;
		}
		app.replaceMode = false;
		raycastThrow.activeUnitForReplace = null;
		Take(isDenied);
	}

	public event Action SwitchToOtherUnit;

	/// <summary>
	/// Leaves replace mode; units not from the shop are removed from WorldManager, and in every
	/// case the container object is destroyed.
	/// </summary>
	public void DeleteUnit()
	{
		if (app == null)
		{
			app = AppManager.instance;
		}

		if (app == null)
		{
			return;
		}

		if (raycastThrow == null)
		{
			raycastThrow = RaycastThrow.Instance;
		}

		app.replaceMode = false;
		if (raycastThrow)
		{
			raycastThrow.activeUnitForReplace = null;
		}
		else
		{
			Debug.LogError("Active Unit is not Found!");
		}
		
		try
		{
		
			if (!fromShopOrStock)
			{
				WorldManager.instance.DestroyUnit(this);
			}
		
			Destroy(transform.parent.gameObject);
		}
		catch (Exception e)
		{
			Debug.LogError("Cant destroy object:" + e.Message);
		}

		RotateComponent.Unsubscribe();
	}

	/// <summary>
	/// Maps a grid cell to a local isometric offset. Cell (4,6) gives x = (6 − 4) × 0.44175 / 2 =
	/// 0.44175 and z = 10 × 0.24225 / 2 = 1.21125, returned negated.
	/// </summary>
	Vector2 ConvertToUnityDimention(Vector2 position)
	{
		float x = ((int) Mathf.Abs(position.y) - (int) Mathf.Abs(position.x)) * 0.44175f / 2;
		float z = ((int) Mathf.Abs(position.y) + (int) Mathf.Abs(position.x)) * 0.24225f / 2;
		return new Vector2(-x, -z);
	}

	/// <summary>
	/// Inverts ConvertToUnityDimention. The island-relative point becomes two diagonal coordinates,
	/// shifted by half the footprint and a zoom-dependent offset, then clamped into (size + 1)..0
	/// and made positive. The island's zone offset supplies the local z.
	/// </summary>
	void CalculatePosition()
	{
		if (hit2D.transform != null)
		{
			point -= hit2D.transform.position;
		}
		float x = point.y / 0.24225f + point.x / 0.44175f;
		float z = point.y / 0.24225f - point.x / 0.44175f;
		float offsetX = ThisUnit.lengthXwidth.x/2;
		float offsetZ = ThisUnit.lengthXwidth.y/2;

		z += offsetX + CalculateNewOffset();
		x += offsetZ + CalculateNewOffset();


		z = Mathf.Abs(Mathf.Clamp(z, unitIslandSize.x + 1, 0));
		x = Mathf.Abs(Mathf.Clamp(x, unitIslandSize.y + 1, 0));
		// The axes swap here: the value from the z formula becomes grid x, and the value from the
		// x formula becomes grid y.
		positionInGrid = new Vector2((int) z, (int) x);
		float localX;
		float localZ;
		localX = ((int) x - (int) z) * 0.44175f / 2;
		localZ = ((int) x + (int) z) * 0.24225f / 2;

		var zoneSid = unitIsland.GetUnitZoneSid(positionInGrid);
		var zoneOffset = unitIsland.zoneManager.GetZoneOffsetZ(zoneSid);
		
		thisTransform.parent.localPosition =
			new Vector3(-localX, -localZ, zoneOffset);
	}

	/// <summary>
	/// Screen size from 10 to 4.2 inches maps to 1..4, so 7.1 inches gives 2.5. Camera Z then
	/// blends from that value at ZMax down to 1 at ZMin.
	/// </summary>
	public float CalculateNewOffset(float addCoef = 0)
	{
		float coef =
			linearInterpolation(10, 4.2f, 1, 4, AppManager.instance.screenInchFloat);
		coef = linearInterpolation(MonoSingleton<CameraScale>.Instance.GetZ(CameraScale.GetCameraZ.GetZMax),
			MonoSingleton<CameraScale>.Instance.GetZ(CameraScale.GetCameraZ.GetZMin),
			coef, 1, MonoSingleton<CameraScale>.Instance.GetZ(CameraScale.GetCameraZ.GetZCurrent));
		return coef;
	}

	/// <summary>
	/// Straight line through (x0, y0) and (x1, y1) with no clamping, so inputs outside the range
	/// extrapolate; equal x0 and x1 make the float division yield infinity or NaN.
	/// </summary>
	float linearInterpolation(float x0, float x1, float y0, float y1, float x)
	{
		float res = y0 + (y1 - y0) / (x1 - x0) * (x - x0);
		return res;
	}

	public bool _isDecor
	{
		get
		{
			var is_decor = this.unit is Decor;
			return is_decor;
		}
	}

	public bool _isGolden
	{
		get
		{
			var is_golden = this.unit is Golden;
			return is_golden;
		}
	}
	
	
	
	public static bool isDecor(int sid)
	{
		return GameData.GetModel<GameDataModel.DecorDataModels>().Contains(sid);
	}

	/// <summary>
	/// True only on the four corner cells of the island grid.
	/// </summary>
	private bool IsEndOfGrid()
	{
		var gridMaxX = unitIsland.grid.GetLength(0) - 1;
		var gridMaxZ = unitIsland.grid.GetLength(1) - 1;

		return ((int)positionInGrid.x == 0 || (int)positionInGrid.x == gridMaxX) &&
			((int)positionInGrid.y == 0 || (int)positionInGrid.y == gridMaxZ);
	}

	bool IsTileDecor()
	{
		if (unit == null)
		{
			unit = GetComponent<Unit>();
		}

		if (unit is TileDecor)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Forces a lifted, placeable state in replace mode, then re-runs the placement check, which
	/// may set canPlace back to false.
	/// </summary>
	public void placetoIsland()
	{
		isUp = true;
		isElevated = false;
		isOverIsland = true;
		canPlace = true;
		isPressed = false;
		isDrag = false;
		canUp = true;
		IsCatch = false;

		is_catch = false;
		app.replaceMode = true;
		isStart = true;
		iTween.MoveTo(gameObject, iTween.Hash("y", unitPosition.y, "z", unitPosition.z, "islocal", true, "time", 0.5f,"easetype",iTween.EaseType.spring));
		ParticleManager.instance.GenerateParticle(ParticleType.Empty, transform, new Vector3(), 5, new Vector3());
		if (isTile)
		{
			CheckDecorPlace();
		}
		else
		{
			CheckUnitPlace();
		}
	}

	/// <summary>
	/// Sets the x scale to exactly 1 or -1, discarding any other magnitude.
	/// </summary>
	public static void ScaleX(Transform rootTransform, bool noFlipped = false)
	{
		int flipValue = noFlipped ? 1 : -1;
		var localScale = rootTransform.localScale;
		localScale.x = flipValue;
		rootTransform.localScale = localScale;
		ScaleXClouds(rootTransform);
	}

	/// <summary>
	/// Cloud children on the root get the root's sign, and since the two mirrorings cancel, they
	/// never appear flipped. Only direct children are visited.
	/// </summary>
	private static void ScaleXClouds(Transform rootTransform)
	{
		foreach (Transform child in rootTransform)
		{
			if (child.GetComponent<Cloud>() != null)
			{
				if (child.tag == "Cloud" || child.tag == "AnimalCloud")
				{
					var chScale = child.transform.localScale;
					var newScale = new Vector3(Mathf.Abs(chScale.x), chScale.y, chScale.z);
					if (rootTransform.localScale.x > 0)
					{
						child.transform.localScale = newScale;
					}
					else if (rootTransform.localScale.x < 0)
					{
						newScale.x *= -1;
						child.transform.localScale = newScale;
					}
				}
			}
		}
	}



	/// <summary>
	/// Puts the shared material back on each colourable sprite; field tiles also get
	/// markerMaterilal on their last sprite.
	/// </summary>
	public void StopHighlight()
	{
		UnitSprites = GetComponentsInChildren<SpriteRenderer>(true);

		for (int i = 0; i < UnitSprites.Length; i++)
		{
			if (NotColoring(UnitSprites[i])) continue;
			UnitSprites[i].material = ownMat;
			if (unit is FieldTile)
			{
				UnitSprites[UnitSprites.Length - 1].material = markerMaterilal;
			}
		}
	}

	/// <summary>
	/// Runs only while the unit is lifted. Reading rend.material gives each renderer its own
	/// material instance, which is why StopHighlight swaps ownMat back in.
	/// </summary>
	public void ReplacedUnitColoring(bool canPlace)
	{
		if (unit is FieldTile)
			return;
		foreach (var rend in UnitSprites.Where(rend => rend != null))
		{
			if (NotColoring(rend)) continue;
			if (!isUp) continue;
			Color colorRed = Colors.HexToColor("EA1818FF");
			Color colorGreen = Colors.HexToColor("41C941FF");
			rend.material.color = canPlace ? colorGreen : colorRed;
		}
	}

	bool NotColoring(SpriteRenderer rend)
	{
		if (rend.tag == "ConfirmReplaceBar" || rend.tag == "Cloud") return true;
		return false;
	}

	/// <summary>
	/// Disabling the component, as Take and a failed hold do, clears the placement tint.
	/// </summary>
	void OnDisable()
	{
		StopHighlight();
	}
	
	/// <summary>
	/// Passes the state machine through Default before FromShop, and makes opening the first window
	/// close the confirm panel.
	/// </summary>
	private void FirstPlaceFromShop()
	{
		WindowManager.OnOpenFirstWindow += ConfirmReplace.Close;
		TranslateObjectMachine.Instance.SetState(TranslateState.Default);
		TranslateObjectMachine.Instance.SetState(TranslateState.FromShop);
		
	}

	/// <summary>
	/// Runs once per shop placement: it removes its own hook, resets the state and removes the
	/// window hook if it is still registered.
	/// </summary>
	public void SetStatteToDefault()
	{
		ConfirmReplace.AnyActionEvent -= SetStatteToDefault;
		TranslateObjectMachine.Instance.SetState(TranslateState.Default);
		if (WindowManager.IsEventHandlerRegistered(ConfirmReplace.Close))
		{
			WindowManager.OnOpenFirstWindow -= ConfirmReplace.Close;
		}
	}

	protected virtual void OnDeniedConfirmReplaceAction()
	{		
		StopHighlight();
		var handler = DeniedConfirmReplaceAction;
		if (handler != null) handler();
	}

	protected virtual void OnSwitchToOtherUnit()
	{
		StopHighlight();
		var handler = SwitchToOtherUnit;
		if (handler != null) handler();
	}
}
