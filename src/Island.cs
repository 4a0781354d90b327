/*
 * Builds a cell grid for one island from a data asset named after the GameObject, places the saved
 * units on it and tracks which zones are open. Start runs in a fixed order: LoadMap fills the map
 * and its sizes, InitGrid turns the map into GridNodes, unit loading starts two seconds later, and
 * zones that are already open are unlocked. Each unit that PlaceOnIsland places claims its cells
 * through Take, and once UnitPool reports that all units have loaded, the A* grid is rebuilt from
 * those cells. Open zones are the map-id keys of WorldManager.instance.zonesDataIdAndWorld, which
 * every island shares. Opening a zone raises OnZoneOpen and removes the zone's clouds.
 */
using UnityEngine;
using System.Collections;
using SettlersEngine;
using System.Collections.Generic;
using System.Linq;

public class Island:MonoBehaviour
{
    public Vector2 debugGridDeltaPosition=new Vector2(-19.24f, 43.73f);

    /// <summary>
    /// Start sets this, so it refers to the island whose Start ran last.
    /// </summary>
    public static Island CurrentIsland { get; private set; }
    public bool needLoadUnits;
    

    public int x;
    public int y;

    /// <summary>
    /// Opening a zone here opens the same zone sid on each of these islands. They are called with
    /// openAdjacentIslands false, so the opening does not bounce back.
    /// </summary>
    public Island[] adjacentIslands;
    /// <summary>
    /// Each entry pairs a resource id in x with a zone map id in y, as read by
    /// CheckTreasureResource.
    /// </summary>
    public Vector2[] zoneResources;

    /// <summary>
    /// Raised with a zone's map id each time the zone is opened, and at start for each zone that is
    /// already open.
    /// </summary>
    public event System.Action<int> OnZoneOpen;

    #region Init

    [HideInInspector]
    public string islandName;
    [HideInInspector]
    public int cells=0;
    [HideInInspector]
    public int rows=0;
    /// <summary>
    /// Raw per-cell values from the island asset, indexed [cell, row]; only InitGrid reads them.
    /// </summary>
    private int[,] islandMap=null;
    [HideInInspector]
    public GridNode[,] grid=null;
    /// <summary>
    /// The path finder is built from a snapshot of grid and stays null until UpdatePathGrid runs
    /// after all units have loaded.
    /// </summary>
    [HideInInspector]
    public SpatialAStar<MyPathNode, object> aStar = null;

    [SerializeField]
    public IslandZoneManager zoneManager;
  

    /// <summary>
    /// Takes a map id, the key used in zonesDataIdAndWorld. IsOpenZoneSid first translates a zone
    /// sid through zoneManager.
    /// </summary>
    public bool IsOpenZone(int zoneId)
    {
        return WorldManager.instance.zonesDataIdAndWorld.Keys.Contains(zoneId);
    }

    public bool IsOpenZoneSid(int zoneSid)
    {
        int id=zoneManager.GetMapId(zoneSid);
        return WorldManager.instance.zonesDataIdAndWorld.Keys.Contains(id);
    }

    /// <summary>
    /// The zone is recorded as open only once, but every call still raises OnZoneOpen, clears the
    /// clouds and reports quest and achievement progress, and so do the calls made on each adjacent
    /// island. Example: with two adjacent islands, one call reports the achievement three times.
    /// </summary>
    public void OpenIslandZone(int zoneSid,bool openAdjacentIslands=true)
    {
        int mapId = zoneManager.GetMapId(zoneSid);
        // WorldManager's helper records the change only when the map id is new, so repeat calls
        // add nothing.
        if (!WorldManager.instance.zonesDataIdAndWorld.ContainsKey(mapId))
        {
            WorldManager.instance.zonesDataIdAndWorld.Add(mapId, islandName);
            WorldManager.instance.helper.AddZoneToCurrentChanges(mapId, islandName);
        }

        UnblockUnits(mapId);
        
        if (openAdjacentIslands)
        {
            foreach (var island in adjacentIslands)
            {
                island.OpenIslandZone(zoneSid, false);
            }
        }
        OpenZoneView(zoneSid);

        QuestManager.instance.CheckAction("world", "zone", zoneSid, 1, 0.5f);
        GameServicesManager.instance.ReportAchievementProgress(AchievementType.OpenZone, 1);
    }

    private void OpenZoneView(int zoneSid)
    {
        // A zone without a clouds controller is left as it is.
        var clouds = zoneManager.GetZoneStructure(zoneSid).CloudsController;
        if (clouds == null)
        {
            return;
        }

        clouds.DisableClouds();
    }

    /// <summary>
    /// zoneId and true are passed on to zoneManager.MoveToZone; iId is not used.
    /// </summary>
    public void OnHelp(int zoneId,int iId)
    {
        zoneManager.MoveToZone(zoneId, true);
    }

    /// <summary>
    /// True when any zone is recorded in the shared dictionary, not only one of this island's.
    /// </summary>
    public bool IsIslandAvailable()
    {
        if(WorldManager.instance.zonesDataIdAndWorld.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the wall and walkable flags into new path nodes, so later changes to grid reach the
    /// path finder only after this runs again.
    /// </summary>
    public void UpdatePathGrid()
    {
        MyPathNode[,] iArray = new MyPathNode[cells, rows];
        for (int i = 0, XCount = cells; i < XCount; i++)
        {
            for (int j = 0, YCount = rows; j < YCount; j++)
            {
                bool isWall = grid[i,j].IsWall;
                bool isWalkable=grid[i,j].isWalkable;
                iArray[i,j]=new MyPathNode() { IsWall = isWall,isWalkable=isWalkable, X = i, Y = j};
            } 
        }
        aStar = new SpatialAStar<MyPathNode, object>(iArray);
    }

    /// <summary>
    /// Scans a box that starts one cell before the position and is clamped to the grid, and fails
    /// on the first wall it finds. Example: position (5,7) and size (2,3) give ii=4, jj=6, kk=7 and
    /// ll=10, so columns 4 to 6 and rows 6 to 9 are checked.
    /// </summary>
    public bool checkPlace(Vector2 positioninGrid, Vector2 size)
    {
        int ii = (int)positioninGrid.x-1, jj = (int)positioninGrid.y-1;
        int kk = ii + (int)size.x+1, ll = jj + (int)size.y+1;
        if (ii < 0) ii = 0;
        if (jj < 0) jj = 0;
        if (kk >= grid.GetLength(0)) kk = grid.GetLength(0) - 1;
        if (ll >= grid.GetLength(1)) ll = grid.GetLength(1) - 1;
        for (int i = ii; i < kk; i++)
        {
            for (int j = jj; j < ll; j++)
            {
                if (grid[i, j].IsWall) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clamps both axes into the grid. Example: on a 50 by 40 grid, (-2, 60) becomes (0, 39).
    /// </summary>
    public Vector2Int CheckWorkerPlace(Vector2Int input)
    {
        Vector2Int res = input;
        if (res.x < 0) res.x = 0;
        if (res.y < 0) res.y = 0;
        if (res.x >= grid.GetLength(0)) 
            res.x = grid.GetLength(0) - 1;
        if (res.y >= grid.GetLength(1)) 
            res.y = grid.GetLength(1) - 1;
        return res;
    }

    /// <summary>
    /// Only the upper bounds are clamped; a negative coordinate is returned unchanged.
    /// </summary>
    public Vector2Int ReturnClosestValidCell(Vector2Int position)
    {
        Vector2Int closestCell = position;      

        if (closestCell.x >= grid.GetLength(0)) 
            closestCell.x = grid.GetLength(0) - 1;
        if (closestCell.y >= grid.GetLength(1))
            closestCell.y = grid.GetLength(1) - 1;

        return closestCell;
        
    }

    /// <summary>
    /// Fractional positions are truncated to a cell, and an index outside grid throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int GetUnitZoneId(Vector2 position)
    {
        int x = (int)position.x;
        int z = (int)position.y;
        return grid[x, z].zoneId;
    }
    public int GetUnitZoneSid(Vector2 position)
    {
        int x = (int)position.x;
        int z = (int)position.y;
        int id = grid[x, z].zoneId;
        return zoneManager.GetZoneSid(id);
    }

    /// <summary>
    /// Returns the cell's zone id as text, not a zone sid.
    /// </summary>
    public string GetUnitMapId(Vector2 position)
    {
        int x = (int)position.x;
        int z = (int)position.y;
        string mapId = grid[x, z].zoneId.ToString();
        return mapId;
    }

    /// <summary>
    /// Maps a grid cell to local isometric space after making both coordinates absolute and
    /// truncating them. Example: (3,5) gives x=(5-3)*0.44175/2=0.44175 and y=(5+3)*0.24225/2=0.969,
    /// returned as (-0.44175, -0.969).
    /// </summary>
    public static Vector2 ConvertToUnityDimention(Vector2 position)
    {
        float x, y = 0;
        x = (((int)Mathf.Abs(position.y) - (int)Mathf.Abs(position.x)) * 0.44175f / 2f);
        y = ((int)Mathf.Abs(position.y) + (int)Mathf.Abs(position.x)) * 0.24225f / 2f;
        return new Vector2(-x, -y);
    }

    // Use this for initialization
    void Start()
    {
        CurrentIsland = this;
        islandName = name;
        // LoadMap must run before InitGrid, which reads cells, rows and islandMap.
        LoadMap();
        InitGrid();
        // Invoke finds Load by its name two seconds later, so renaming Load breaks this call.
        Invoke("Load", 2f);
        InitAllHighlighters();
        SubscribeOnEmptyClickEvents();
        LoadOpenZone();
    }

    private void InitAllHighlighters()
    {
        zoneManager.InitCloudsControllers();
    }

    #region Calculation

    void LoadMap()
    {
        // The asset path uses the GameObject's name. If no asset is found, the cast yields null
        // and the next line throws.
        GameDataModel.IslandCellDataModel islandMapData = Resources.Load("GameData/Islands/" + name, typeof(GameDataModel.IslandCellDataModel)) as GameDataModel.IslandCellDataModel;
        cells = islandMapData.cells;
        rows = islandMapData.rows;
        List<int> tempLines = islandMapData.GetIslandCells();
        islandMap = new int[cells, rows];
        // The flat list is read cell by cell: all rows of cell 0 first, then those of cell 1, and
        // so on. It must hold at least cells*rows values.
        int iMap = 0;
        for (int i = 0; i < cells; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                islandMap[i, j] = tempLines[iMap];
                iMap++;
            }
        }
        zoneManager.Initialize();        
    }

    void InitGrid()
    {
        grid = new GridNode[cells, rows];

        for (int i = 0; i < cells; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                // A zero map value and a nonzero one build different GridNodes; a nonzero value is
                // passed on as the node's first argument.
                if (islandMap[i,j] == 0)
                    grid[i, j] = new GridNode(0, true);
                else
                    grid[i, j] = new GridNode(islandMap[i, j], false);
            }
        }
    }
    #endregion


   

	
	void Load()
    {
        // In a friend's world, units are read under "193" when the friend id is "1", and under the
        // GameObject name otherwise.
        if(WorldManager.instance.IsFriendWorld)
            islandName=FriendData.instance.friendId =="1"?"193":name;

        Dictionary<string, UnitData> currUnitDataList;

        if (WorldManager.instance.unitData.ContainsKey(islandName))
            currUnitDataList = WorldManager.instance.unitData[islandName];
        else
            currUnitDataList = new Dictionary<string, UnitData>();

        // The pool is told how many units to expect before any AddUnit coroutine starts.
        // OnUnitsLoad then rebuilds the path grid and unsubscribes itself.
        UnitPool.Instance.RegistrateLoadUnits(currUnitDataList.Count);
        UnitPool.OnAllUnitsLoad += OnUnitsLoad;

        foreach (var unitData in currUnitDataList)
        {
            StartCoroutine(AddUnit(unitData.Value));
        }

    }

    private static bool UnitDataContainsSid()
    {
        return WorldManager.instance.unitData
            .SelectMany(dicKeyValue => dicKeyValue.Value, (dicKeyValue, unitDataKeyValue) => unitDataKeyValue.Value).Any(unitData => unitData.sid=="285");
    }

    private IEnumerator AddUnit(UnitData data)
    {
        // int.Parse throws on a sid that is not a number. The coroutine waits for the asset bundle
        // only when PrefabsManager does not already hold the prefab.
        int pSid = int.Parse(data.sid);

        if (!PrefabsManager.instance.ContainsUnit(pSid))
        {
            yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(pSid, PrefabsManager.PrefabsType.Unit));
        }

        GameObject unit = Instantiate(PrefabsManager.instance.GetUnit(pSid), Vector3.zero, Quaternion.identity) as GameObject;

        PlaceOnIsland(unit, data);
    }

    /// <summary>
    /// Gives each sprite of a unit the depth from CalculateUnitDepth, keeping the spacing each
    /// sprite has from the first one. Example: sprites at 5 and 7 with depth 640 become 640 and
    /// 642, or 540 and 542 for a decor of DType 1. TileDecor units are skipped.
    /// </summary>
    public void UpdateSortingOrder(Unit unitScript)
    {
        if (unitScript is TileDecor) return;
        // The island's renderer and sorting layer are looked up once, then kept for tile units.
        if (islandSpriteRenderer == null)
        {
            islandSpriteRenderer = GetComponent<SpriteRenderer>();
            islandSortingLayerName = islandSpriteRenderer.sortingLayerName;
        }

        SpriteRenderer[] unitSprites = unitScript.GetComponentsInChildren<SpriteRenderer>(true);
        int startOrderLayer = unitSprites[0].sortingOrder;
        foreach (var u_sprite in unitSprites)
        {
            if (unitScript.replace.isTile)
            {
                u_sprite.sortingLayerName = islandSortingLayerName;
            }
            int order_delta = u_sprite.sortingOrder - startOrderLayer;
            // CalculateUnitDepth reads sortPosition, so this relies on PlaceOnIsland having set it
            // for this unit. A call made from elsewhere uses the position of the unit placed last.
            int layerDepth=CalculateUnitDepth(unitScript);
            u_sprite.sortingOrder = layerDepth + order_delta;
            if (unitScript is Decor && GameData.GetModel<GameDataModel.DecorDataModels>().GetDecor(unitScript.sid).DType == 1)
            {
                u_sprite.sortingOrder -= 100;
            }
        }
    }

    public void PlaceOnIsland(GameObject unit, UnitData data)
    {
        if (unit == null)
        {
            return;
        }

        Unit unitScript = unit.GetComponentInChildren<Unit>();
        unitScript.unitData = data;
        Replace replace = unitScript.replace;
        Area unitSize = unitScript.lengthXwidth;
        // data.z holds the grid's second axis.
        Vector2 posInGrid = new Vector2(data.x, data.z);
        // Keeps the footprint inside the grid while leaving out the last index. Example: with 50
        // cells, a size x of 3 and data.x 48, 48+3 > 49, so x becomes 46.
        if (posInGrid.x < 0)
            posInGrid.x = 0;
        if (posInGrid.x + unitSize.x > cells - 1)
            posInGrid.x = cells - 1 - unitSize.x;
        if (posInGrid.y < 0)
            posInGrid.y = 0;
        if (posInGrid.y + unitSize.y > rows - 1)
            posInGrid.y = rows - 1 - unitSize.y;

        // Must be set before UpdateSortingOrder below, which depends on it.
        sortPosition = posInGrid;
        Take(posInGrid, unitSize, unitScript);
 
        unit.transform.parent = transform;
 
        replace.unitIsland = this;
        replace.id = data.id;

        replace.positionInGrid = posInGrid;

        if (WorldManager.instance.IsFriendWorld)
            replace.isStatic = true;

        // From here posInGrid holds local scene coordinates, so the zone lookup below uses the
        // saved grid position.
        posInGrid = ConvertToUnityDimention(posInGrid);

        int zoneId = grid[(int)replace.positionInGrid.x, (int)replace.positionInGrid.y].zoneId;
        int zoneSid = zoneManager.GetZoneSid(zoneId);
        // The zone's z offset becomes the unit's local z.
        float deltaZ = zoneManager.GetZoneOffsetZ(zoneSid);
        unit.transform.localPosition = new Vector3(posInGrid.x, posInGrid.y, deltaZ);
        UpdateSortingOrder(unitScript);

        UnitsManager.instance.AddUnit(unitScript);
        UnitPool.Instance.AddUnit(replace.id, unitScript);
        replace.CompleteInit();
    }
    private Vector2 sortPosition;
    /// <summary>
    /// The width term cancels, so the result is 20*(x+y+length). Example: sortPosition (10,20) and
    /// size (2,3) give the points (7,23) and (12,22), which sum to 64, and times 10 that is 640.
    /// </summary>
    private int CalculateUnitDepth(Unit unit)
    {
        Vector2 first_point = new Vector2(sortPosition.x - unit.lengthXwidth.y, sortPosition.y + unit.lengthXwidth.y);
        Vector2 second_point = new Vector2(sortPosition.x + unit.lengthXwidth.x, sortPosition.y + unit.lengthXwidth.x);
        
        return (int)((first_point.x + second_point.x + (first_point.y + second_point.y))*10);
    }

    SpriteRenderer islandSpriteRenderer;
    string islandSortingLayerName;

    /// <summary>
    /// Adds the unit to every cell of its footprint, without duplicates. Heroes, animals and
    /// personages leave the wall flags as they are, decor of DType 1 clears them, other decor keeps
    /// them, and any other unit turns its cells into walls. These flags reach the path finder only
    /// through UpdatePathGrid.
    /// </summary>
    void Take(Vector2 position, Area unitSize,Unit takeUnit)
    {
        bool isHumanResource = takeUnit is HeroModel;
        bool isAnimal = takeUnit is Animal;
        bool isWorker = takeUnit is Personages.PersonageModel;

        if (isHumanResource || isAnimal ||
            isWorker)
        {
            for (int i = (int)position.x; i < position.x+unitSize.x; i++)
            {
                for (int j = (int)position.y; j < position.y+unitSize.y; j++)
                {
                    if (!grid[i, j].obj.Contains(takeUnit))
                        grid[i, j].obj.Add(takeUnit);
                }
            }
        }
        else
        {
            for (int i = (int)position.x; i < position.x+unitSize.x; i++)
            {
                for (int j = (int)position.y; j < position.y+unitSize.y; j++)
                {
                    // An exception for one cell is swallowed, and the loop goes on with the next
                    // cell.
                    try
                    {
                        if (takeUnit is Decor)
                        {
                            if (GameData.GetModel<GameDataModel.DecorDataModels>().GetDecor(takeUnit.sid).DType ==1 )
                            {
                                grid[i, j].IsWall = false;
                                grid[i, j].isWalkable = true;
                            }
                        }
                        else
                        {
                            grid[i, j].IsWall = true;
                            grid[i, j].isWalkable = false;
                        }
                        if (!grid[i, j].obj.Contains(takeUnit))
                            grid[i, j].obj.Add(takeUnit);
                    }
                    catch 
                    {
                    }
                }
            }
        }
    }

    #region OnUnitsLoad

    private void OnUnitsLoad()
    {
        UpdatePathGrid();
        UnitPool.OnAllUnitsLoad -= OnUnitsLoad;
    }

    #endregion

    #region OpenZone

    /// <summary>
    /// The dictionary can hold map ids of other islands, so only sids known to this island's
    /// zoneManager are unblocked and uncovered.
    /// </summary>
    private void LoadOpenZone()
    {
        foreach (var zone in WorldManager.instance.zonesDataIdAndWorld)
        {
            int zoneId = zone.Key;
            int zoneSid = zoneManager.GetZoneSid(zoneId);
            if (zoneManager.ContainsZoneSid(zoneSid))
            {   
                UnblockUnits(zoneId);
                OpenZoneView(zoneSid);
            }
        }
    }

    private void UnblockUnits(int mapId)
    {
        if (OnZoneOpen != null)
            OnZoneOpen(mapId);
    }

    #region FunctionalityForUnblockedZones


    #region ClickEvents

    void SubscribeOnEmptyClickEvents()
    {
        // The event is static. OnDisable removes this handler; until then, the event keeps calling
        // into this island.
        RaycastThrow.OnEmptyMouseUpNotDrag += EmptyClick;
    }

    void UnscribeOnEmptyClickEvents()
    {
        RaycastThrow.OnEmptyMouseUpNotDrag -= EmptyClick;
    }

    /// <summary>
    /// Every empty click shows a move marker, and a click on a closed zone also queues the
    /// territory window.
    /// </summary>
    void EmptyClick(Vector3 v1,Vector3 v2)
    {
        Vector2 positionInGrid=ConvertToGrid(v1, v2);

        MakeClickEmptyParticles(positionInGrid);

        if (!IsThisGridIsOpen((int)positionInGrid.x, (int)positionInGrid.y))
        {
            BlockedUnitWasClicked(positionInGrid);
        }
    }

    #endregion

  

    void MakeClickEmptyParticles(Vector2 positionForParticles)
    {
        
        // The clicked cell goes back through ConvertToUnityDimention to get the marker's position.
        Vector3 particlesPosition=(Vector3)ConvertToUnityDimention((Vector2)new Vector3(positionForParticles.x,positionForParticles.y));
        ParticleManager.instance.GenerateMoveMarker(transform,particlesPosition);
    }

    public void BlockedUnitWasClicked(Vector2 positionInGrid)
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            return;
        }
        // Despite its name, zoneId holds a zone sid here, and the window receives it under
        // "zoneSid".
        int zoneId = GetUnitZoneSid(positionInGrid);
        if (!zoneManager.ContainsZoneSid(zoneId))
        {
            return;
        }

        Hashtable h = new Hashtable();
        h.Add("zoneSid", zoneId);
        WindowManager.instance.AddWindowToQueue(WindowUtility.territoryBlockWindow, WindowPriority.Normal, h);
    }

    /// <summary>
    /// Makes the same test as IsOpenZone, for the zone of one cell; out-of-range indexes throw.
    /// </summary>
    public bool IsThisGridIsOpen(int i,int j)
    {
        int mapId=grid[i, j].zoneId;
        return WorldManager.instance.zonesDataIdAndWorld.Keys.Contains(mapId);
    }

    #endregion

	#region Treasure

    /// <summary>
    /// Every zoneResources entry whose x equals resourceId opens its zone, along with the adjacent
    /// islands.
    /// </summary>
    public void CheckTreasureResource(int resourceId)
    {
        for (int i = 0; i < zoneResources.Length; i++)
        {
            if ((int)zoneResources[i].x == resourceId)
            {
                int zoneSid = zoneManager.GetZoneSid((int)zoneResources[i].y);
                OpenIslandZone(zoneSid);
            }
        }
    }

    #endregion
	
    #region CoordinateSystemConverters

    /// <summary>
    /// Converts the eroor compensation and mouse position in coordinate board.
    /// </summary>
    /// <returns>The error compensation and mouse position in grid.</returns>
    /// <param name="positionOnCollider">Position on collider.</param>
    /// <param name="positionOn2dCollider">Position on 2d collider.</param>
    public Vector2 ConvertToGrid(Vector3 positionOnCollider, Vector3 positionOn2dCollider)
    {
        // Inverts the isometric projection on the offset between the two hit points, adds half a
        // cell, clamps to the grid and takes the absolute value. The result's x comes from z, and
        // its y comes from x. Example: an offset of (0, -1.2) gives about -4.95 for both, -4.45
        // after the half cell, so cell (4,4). Positive values clamp to 0.
        Vector3 positionCursor =positionOnCollider;
        positionCursor -= positionOn2dCollider;
        float x = positionCursor.y / 0.24225f + positionCursor.x / 0.44175f;
        float z = positionCursor.y / 0.24225f - positionCursor.x / 0.44175f;
        float offsetX = 0.5f;
        float offsetY = 0.5f;
        z += offsetX;
        x += offsetY;
        Vector2 proj = new Vector2((int)Mathf.Abs(Mathf.Clamp(z, -cells + 1, 0)), (int)Mathf.Abs(Mathf.Clamp(x, -rows + 1, 0)));
        return proj;
    }
    

    #endregion
    #endregion
    #endregion
    void OnDisable()
    {
        UnscribeOnEmptyClickEvents();
    }
}
