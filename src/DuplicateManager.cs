using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts new units on the island in replace mode (from the shop, the stock, a ship or as the next
/// copy of a just placed decor), and lays copies of a floor tile along the finger while a placed
/// tile is dragged. The copies wait as a batch until the tile's confirm (clearTileAttribute) or
/// cancel (DeleteAllReplace); the tile pays for the whole batch (GetTotalCost).
/// </summary>
public class DuplicateManager : MonoBehaviour
{
	private static DuplicateManager _instance;

	public static DuplicateManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DuplicateManager>();
			}
			return _instance;
		}
	}

	public DuplicateView duplicateView;

	/// <summary>
	/// Holders of the tile copies laid in the current batch.
	/// </summary>
	public List<GameObject> goDuplicates = new List<GameObject>();

	/// <summary>
	/// Set when the finger is lifted: the batch waits for confirm or cancel.
	/// </summary>
	public bool stopDuplicate;

	/// <summary>
	/// True while the finger lays copies.
	/// </summary>
	public bool DuplicateStarted { get; private set; }

	private Replace _source;
	private readonly HashSet<int> _takenCells = new HashSet<int>();

	private void Awake()
	{
		if (duplicateView == null)
		{
			duplicateView = GetComponentInChildren<DuplicateView>(true);
		}
	}

	/// <summary>
	/// Creates the unit's prefab on the current island at the cell. With fromShop it is paid
	/// priceCount of priceWhat when confirmed and starts in replace mode; otherwise it is only put
	/// there. Returns the prefab root; the Unit and Replace sit on its child.
	/// </summary>
	public GameObject DuplicateUnit(Vector2Int positionInGrid, bool fromShop, int sid, int priceWhat, int priceCount, int rotation = 1)
	{
		GameObject prefab = PrefabsManager.instance.GetUnit(sid);
		Island island = Island.CurrentIsland;
		if (prefab == null || island == null)
		{
			Debug.LogError("DuplicateManager: cannot create unit " + sid + (prefab == null ? ", no prefab" : ", no island"));
			return null;
		}

		GameObject holder = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		holder.transform.parent = island.transform;

		Unit unit = holder.GetComponentInChildren<Unit>();
		Replace replace = unit.replace;
		Vector2 cell = new Vector2(positionInGrid.x, positionInGrid.y);

		// The new unit has no id yet; WorldManager.BuyUnit gives it one when it is placed.
		unit.unitData = new UnitData(sid.ToString(), 0, positionInGrid.x, positionInGrid.y, rotation, 0, 0, 0, new List<string>(), 0);
		replace.priceWhat = priceWhat;
		replace.priceCount = priceCount;
		replace.unitIsland = island;
		replace.positionInGrid = cell;
		replace.SetToPosition(cell, island);
		// Placed like a loaded unit: on the cell, at its zone's height.
		Vector2 local = Island.ConvertToUnityDimention(cell);
		bool onGrid = cell.x >= 0 && cell.y >= 0 && cell.x < island.cells && cell.y < island.rows;
		float offsetZ = onGrid ? island.zoneManager.GetZoneOffsetZ(island.GetUnitZoneSid(cell)) : 0f;
		holder.transform.localPosition = new Vector3(local.x, local.y, offsetZ);
		if (rotation == -1)
		{
			replace.Rotation = rotation;
		}

		if (fromShop)
		{
			replace.PrepareForConstruction(true);
		}
		return holder;
	}

	/// <summary>
	/// The placed tile is pressed again: from now on each cell the finger reaches gets a copy.
	/// Pressing the same tile again goes on with the waiting batch.
	/// </summary>
	public void StartDuplicate(Replace source)
	{
		if (source != _source)
		{
			ClearBatch();
			_source = source;
			_takenCells.Add(CellKey(source.positionInGrid));
		}

		DuplicateStarted = true;
		stopDuplicate = false;
		if (duplicateView != null)
		{
			duplicateView.EnableDisableCost(true, source.priceWhat);
		}
		UpdateCost();
	}

	public void StopDuplicate()
	{
		DuplicateStarted = false;
		stopDuplicate = true;
	}

	private void Update()
	{
		if (!DuplicateStarted || _source == null)
		{
			return;
		}

		Island island = _source.unitIsland;
		Vector2Int pointer = RaycastSingle.GetPositionInGrid();
		Area size = _source.unit.lengthXwidth;
		int width = Mathf.Max(1, size.x);
		int length = Mathf.Max(1, size.y);

		// Copies line up with the source tile, one footprint apart.
		int x = (int)_source.positionInGrid.x + Mathf.FloorToInt((pointer.x - _source.positionInGrid.x) / width) * width;
		int y = (int)_source.positionInGrid.y + Mathf.FloorToInt((pointer.y - _source.positionInGrid.y) / length) * length;
		if (x < 0 || y < 0 || x + width >= island.cells || y + length >= island.rows)
		{
			return;
		}

		Vector2 cell = new Vector2(x, y);
		if (!_takenCells.Add(CellKey(cell)))
		{
			return;
		}

		GameObject copy = DuplicateUnit(new Vector2Int(x, y), false, _source.unit.sid, _source.priceWhat, _source.priceCount, _source.unit.rotation);
		if (copy == null)
		{
			return;
		}
		copy.GetComponentInChildren<Replace>().PrepareForDuplicate(island);
		goDuplicates.Add(copy);
		// Preparing a copy makes it the active unit; the source stays the one being placed.
		RaycastThrow.Instance.activeUnitForReplace = _source.gameObject;
		UpdateCost();
	}

	/// <summary>
	/// Confirm of the batch: copies on free cells become placed units, the others go. The source
	/// tile is bought here when copies were placed; alone it is bought by the tile's own confirm.
	/// </summary>
	public void clearTileAttribute()
	{
		int placed = 0;
		Island island = null;
		foreach (GameObject copy in goDuplicates)
		{
			if (copy == null)
			{
				continue;
			}

			Replace replace = copy.GetComponentInChildren<Replace>();
			if (!replace.canPlace)
			{
				Destroy(copy);
				continue;
			}

			replace.isDuplicated = false;
			replace.isStatic = false;
			replace.UnitGrid.DeleteGrid();
			replace.TakePlaceOnIsland();
			TileDecor tile = replace.unit as TileDecor;
			if (tile != null)
			{
				tile.ResetSpriteColor();
			}
			WorldManager.instance.BuyUnit(replace.unit);
			island = replace.unitIsland;
			placed++;
		}

		if (placed > 0 && _source != null)
		{
			WorldManager.instance.BuyUnit(_source.unit);
		}
		if (island != null)
		{
			island.UpdatePathGrid();
		}
		ClearBatch();
	}

	/// <summary>
	/// Cancel of the batch: the copies go, and with withSource the source tile as well.
	/// </summary>
	public void DeleteAllReplace(bool withSource)
	{
		foreach (GameObject copy in goDuplicates)
		{
			if (copy != null)
			{
				Destroy(copy);
			}
		}

		if (withSource && _source != null)
		{
			Destroy(_source.transform.parent.gameObject);
		}
		ClearBatch();
	}

	/// <summary>
	/// Price of the source tile and every copy that can be placed; 0 without a batch.
	/// </summary>
	public int GetTotalCost()
	{
		if (_source == null)
		{
			return 0;
		}

		int total = _source.priceCount;
		foreach (GameObject copy in goDuplicates)
		{
			if (copy == null)
			{
				continue;
			}
			Replace replace = copy.GetComponentInChildren<Replace>();
			if (replace.canPlace)
			{
				total += replace.priceCount;
			}
		}
		return total;
	}

	public int GetTotalCountTilesWhichCanPlace()
	{
		int count = 0;
		foreach (GameObject copy in goDuplicates)
		{
			if (copy != null && copy.GetComponentInChildren<Replace>().canPlace)
			{
				count++;
			}
		}
		return count;
	}

	private void UpdateCost()
	{
		if (duplicateView == null || _source == null)
		{
			return;
		}
		int total = GetTotalCost();
		duplicateView.UpdateCostPanel(total, Stock.instance.CheckMaterial(_source.priceWhat, total));
	}

	private void ClearBatch()
	{
		goDuplicates.Clear();
		_takenCells.Clear();
		_source = null;
		DuplicateStarted = false;
		stopDuplicate = false;
		if (duplicateView != null)
		{
			duplicateView.EnableDisableCost(false);
		}
	}

	private static int CellKey(Vector2 cell)
	{
		return (int)cell.x * 10000 + (int)cell.y;
	}
}
