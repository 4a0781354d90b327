/*
 * Builds one spawner per enabled entry in the spawner data and drives them. Once UnitsManager
 * reports that all units are loaded, a coroutine calls each spawner's Spawn in turn, 0.1 s apart,
 * with a 1 s pause after every pass, and never stops. Units report their creation and removal
 * here. Each is routed to the first spawner whose sid list contains its sid, and a removal also
 * triggers an immediate spawn attempt on that spawner. A context-menu command fills one fixed zone
 * with one fixed unit.
 */
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace.Spawner;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    [SerializeField]
    private List<SpawnerBase> spawners;
    
    [SerializeField]
    private Island island;

    private static SpawnManager _instance;

    public static SpawnManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<SpawnManager>();

            return _instance;
        }
    }

    /// <summary>
    /// The serialized list is replaced, so spawners come only from game data; island must be found
    /// before LoadData because each spawner keeps that reference.
    /// </summary>
    public void Awake()
    {
        spawners = new List<SpawnerBase>();
        island = FindObjectOfType<Island>();

        LoadData();
        
        UnitsManager.instance.InvokedOnAllUnitsLoad += StartSpawn;
    }

    private void LoadData()
    {
        var spawnersSDataModel = GameData.GetModel<GameDataModel.SpawnerDataModel>();

        foreach (var concreteSpawnerData in spawnersSDataModel.spawners)
        {
            if (concreteSpawnerData.enabled == false)
            {
                continue;
            }
            
            var unitsSidToSpawn = concreteSpawnerData.sidsToSpawn;
            var isCanSpawnEquals = concreteSpawnerData.isCanSpawnEquals;
            var maxCountToSpawn = concreteSpawnerData.maxCountToSpawn;
            var startLevel = concreteSpawnerData.startLevel;
            var targetToSpawn = concreteSpawnerData.targetToSpawn;
            var validQuestsId = concreteSpawnerData.validQuestsID;
            var isConsistentSpawner = concreteSpawnerData.isConsistentSpawner;
            var startSpawnTime = concreteSpawnerData.startSpawnTime;
            var endSpawnTime = concreteSpawnerData.endSpawnTime;
            
            SpawnerBase spawner = null;
            var spawnerType = concreteSpawnerData.spawnerType;

            // Types other than zone get the base spawner; targetToSpawn is matched against scene
            // numbers by the base class and against zone sids by SpawnerZone.
            switch (spawnerType)
            {
                default:
                    spawner = new SpawnerBase(unitsSidToSpawn, isCanSpawnEquals, maxCountToSpawn, startLevel, targetToSpawn, validQuestsId, isConsistentSpawner, startSpawnTime, endSpawnTime, island);
                    break;
                case GameDataModel.SpawnerType.zone:
                    spawner = new SpawnerZone(unitsSidToSpawn, isCanSpawnEquals, maxCountToSpawn, startLevel, targetToSpawn, validQuestsId, isConsistentSpawner, startSpawnTime, endSpawnTime, island);
                    break;
            }

            spawners.Add(spawner);
        }
    }
    
    /// <summary>
    /// Runs on the all-units-loaded event and then unsubscribes, so the loop is started once per
    /// subscription.
    /// </summary>
    public void StartSpawn()
    {
        CheckSpawnersCall();
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartSpawn;
    }

    public void AddUnitToList(ISpawnable unit)
    {
        var spawner = GetSpawnerByUnitSid(unit.GetSid());

        if (spawner == null)
        {
            return;
        }
        
        spawner.AddUnitToList(unit);
    }

    public void RemoveUnitFromList(ISpawnable unit)
    {
        var spawner = GetSpawnerByUnitSid(unit.GetSid());

        if (spawner == null)
        {
            return;
        }
        
        spawner.RemoveUnitFromList(unit);
        // Freeing a slot lets the spawner refill it at once instead of waiting for the next pass.
        TrySpawnUnit(spawner);
    }

    /// <summary>
    /// Spawn ends immediately when that spawner is already searching, so overlapping calls start no
    /// second search.
    /// </summary>
    public void TrySpawnUnit(SpawnerBase spawner)
    {
        StartCoroutine(spawner.Spawn());
    }

    private void CheckSpawnersCall()
    {
        StopCoroutine("CheckSpawners");
        StartCoroutine(CheckSpawners());
    }

    /// <summary>
    /// With 10 spawners a pass waits about 1 s between them plus the 1 s pause, so each spawner is
    /// tried roughly every 2 s.
    /// </summary>
    IEnumerator CheckSpawners()
    {
        while (true)
        {
            foreach (var spawner in spawners)
            {
                yield return new WaitForSeconds(0.1f);
                TrySpawnUnit(spawner);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// When several spawners list the same sid, the one loaded first gets the unit.
    /// </summary>
    private SpawnerBase GetSpawnerByUnitSid(int sid)
    {
        foreach (var spawner in spawners)
        {
            if (spawner.IsContainsUnit(sid))
            {
                return spawner;
            }
        }

        return null;
    }

    private void OnDestroy()
    {
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartSpawn;
    }

    /// <summary>
    /// Editor command: collects every cell whose zone sid matches the fixed value, shuffles them,
    /// and requests the fixed unit on each cell that checkPlace accepts when checked. It skips the
    /// open-zone test the spawners use.
    /// </summary>
    [ContextMenu("spawn")]
    public void SpawnOnAlZone()
    {
        var sidToSpaen = 34;
        
        var sidZoneToSpawn = 150;
        
        if (island != null)
        {
            int sizeX = 1;
            int sizeY = 1;
            Vector2 size = new Vector2(sizeX, sizeY);

            List<Vector2> cellsOffZone = new List<Vector2>();
            var maxXGrid = island.grid.GetLength(0);
            var maxYGrid = island.grid.GetLength(1);
            if (cellsOffZone.Count == 0)
            {
                for (int x = 0; x < maxXGrid; x++)
                {
                    for (int y = 0; y < maxYGrid; y++)
                    {
                        var cell = new Vector2(x, y);

                        var zoneId = island.GetUnitZoneId(cell);
                        var sidZone = island.zoneManager.GetZoneSid(zoneId);


                        if (sidZoneToSpawn == sidZone)
                        {
                            cellsOffZone.Add(cell);
                        }
                    }
                }
            }

            cellsOffZone.Shuffle();

            foreach (var cell in cellsOffZone)
            {
                if (island.checkPlace(cell, size))
                {
                    SpawnUnit(sidToSpaen, island, cell, size);
                }
            }
        }
    }

    protected void SpawnUnit(int sid, Island island, Vector2 pos, Vector2 size)
    {
        Debug.Log("Spawn unit " + sid + " to " + pos.ToString());
        UnitsCreator.CreateUnit(sid, pos, OnUnitSpawn);
    }

    /// <summary>
    /// Only moves the unit to its grid position; unlike SpawnerBase.OnUnitSpawn it calls no
    /// SpawnInit and touches no spawner flag.
    /// </summary>
    protected void OnUnitSpawn(Unit unit)
    {
        unit.replace.SetToPosition(unit.replace._positionInGrid, unit.replace.unitIsland);
    }
}
