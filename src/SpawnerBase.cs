/*
 * Holds one spawn rule: which unit sids may appear, how many at once, from which player level,
 * during which quests and time window, and in which scenes. SpawnManager feeds it the existing
 * units through AddUnitToList and RemoveUnitFromList, and runs Spawn as a coroutine. Spawn asks
 * GetSidToSpawn for a sid and tries random grid cells, one per frame, until one is free and in an
 * open zone. It then asks UnitsCreator to build the unit. isSpawning stays set until OnUnitSpawn
 * runs, so one request is in flight at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnerBase
{
    protected List<int> sidsToSpawn;
    /// <summary>
    /// Units currently counted against maxCount; only units whose sid is in sidsToSpawn are added.
    /// </summary>
    protected List<ISpawnable> spawnedUnits;
    protected bool canSpawnEquals;
    protected int maxCount;
    protected int startSpawnLevel;

    protected List<int> targetToSpawn;
    protected List<int> validQuestsID;

    protected bool isConsistentSpawner;

    protected int startSpawnTime;
    protected int endSpawnTime;
    
    protected Island island;
    protected bool isSpawning;
    
    public SpawnerBase(){}

    public SpawnerBase(List<int> sidsToSpawn,
        bool canSpawnEquals, 
        int maxCount, 
        int startSpawnLevel,
        List<int> targetToSpawn,
        List<int> validQuestsID,
        bool isConsistentSpawner,
        int startSpawnTime,
        int endSpawnTime,
        Island island)
    {
        spawnedUnits = new List<ISpawnable>();
        this.sidsToSpawn = sidsToSpawn;
        this.canSpawnEquals = canSpawnEquals;
        this.maxCount = maxCount;
        this.startSpawnLevel = startSpawnLevel;
        this.targetToSpawn = targetToSpawn;
        this.validQuestsID = validQuestsID;
        this.isConsistentSpawner = isConsistentSpawner;
        this.startSpawnTime = startSpawnTime;
        this.endSpawnTime = endSpawnTime;
        this.island = island;
        isSpawning = false;
    }

    public virtual void AddUnitToList(ISpawnable unit)
    {
        if (!sidsToSpawn.Contains(unit.GetSid()))
        {    
            return;
        }
        
        spawnedUnits.Add(unit);
    }
    
    public virtual void RemoveUnitFromList(ISpawnable unit)
    {
        if (!spawnedUnits.Contains(unit))
        {    
            return;
        }
        
        spawnedUnits.Remove(unit);
    }

    public bool IsContainsUnit(ISpawnable unit) => sidsToSpawn.Contains(unit.GetSid());

    public bool IsContainsUnit(int sid) => sidsToSpawn.Contains(sid);
    
    public virtual int GetSidToSpawn()
    {
        // Here targetToSpawn holds scene numbers: the active scene's name is parsed as an integer
        // and must be in the list.
        if (!targetToSpawn.Contains(int.Parse(SceneManager.GetActiveScene().name)))
        {
            return 0;
        }
    
        if (spawnedUnits.Count >= maxCount || UserManager.instance.userLevel < startSpawnLevel)
        {
            return 0;
        }

        int unitSidToSpawn = 0;
    
        if (!CheckQuests())
        {
            return 0;
        }

        if (!CheckTime())
        {
            return 0;
        }
        
        if (!canSpawnEquals)
        {
            if (spawnedUnits.Count >= sidsToSpawn.Count)
            {
                return 0;
            }
            
            // Each Remove drops at most one entry, so after the check above at least one sid
            // remains; sids 5, 7, 9 with a spawned 7 leave 5 and 9, and Random.Range excludes its
            // upper bound.
            List<int> sidsToSpawnCopy = new List<int>(sidsToSpawn);
            for (int i = 0; i < spawnedUnits.Count; i++)
            {
                sidsToSpawnCopy.Remove(spawnedUnits[i].GetSid());
            }

            unitSidToSpawn = sidsToSpawnCopy[Random.Range(0, sidsToSpawnCopy.Count)];
        }
        else
        {
            // Repeated entries in sidsToSpawn make those sids proportionally more likely.
            unitSidToSpawn = sidsToSpawn[Random.Range(0, sidsToSpawn.Count)];
        }
            
        return unitSidToSpawn;
    }

    /// <summary>
    /// A start time of 0 turns the window off; otherwise the current Unix time must lie between
    /// start and end, both inclusive.
    /// </summary>
    protected virtual bool CheckTime()
    {
        if (startSpawnTime == 0)
        {
            return true;
        }
        
        if (startSpawnTime > UnixTime.instance.GetNowTime() ||
            endSpawnTime < UnixTime.instance.GetNowTime())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Passes when no quests are listed, or when any listed quest is open.
    /// </summary>
    protected virtual bool CheckQuests()
    {
        if (validQuestsID == null)
        {
            return true;
        }
        if (validQuestsID.Count == 0)
        {
            return true;
        }
        
        foreach (var VARIABLE in validQuestsID)
        {
            if (QuestManager.instance.IsOpenQuest(VARIABLE))
            {
                return true;
            };
        }

        return false;
    }

    public virtual IEnumerator Spawn(int sidToSpawn = 0) //0 - auto
    {
        if (isSpawning)
            yield break;
            
        isSpawning = true;

        if (island != null)
        {
            if (sidToSpawn == 0)
            {
                // A result of 0 skips the search and ends the coroutine with nothing spawned.
                sidToSpawn = GetSidToSpawn();
            }

            if (sidToSpawn != 0)
            {
                int sizeX = 1;
                int sizeY = 1;
                // Cells are drawn from 10 up to 10 below each grid dimension, upper bound
                // exclusive, and the try count equals the grid area; on a 50 by 40 grid x runs 10
                // to 39, y runs 10 to 29, and up to 2000 frames are spent.
                int maxXGrid = island.grid.GetLength(0);
                int maxYGrid = island.grid.GetLength(1);
                int trysCount = maxXGrid * maxYGrid;

                while (trysCount > 0)
                {
                    int randomXPos = UnityEngine.Random.Range(10, maxXGrid - 10);
                    int randomYPos = UnityEngine.Random.Range(10, maxYGrid - 10);

                    if (island.checkPlace(new Vector2(randomXPos, randomYPos), new Vector2(sizeX, sizeY)))
                    {
                        int zoneIndex = island.GetUnitZoneId(new Vector2(randomXPos, randomYPos));
                        if (island.IsOpenZone(zoneIndex))
                        {
                            Vector2 newPos = new Vector2(randomXPos, randomYPos);
                            SpawnUnit(sidToSpawn, island, newPos, new Vector2(sizeX, sizeY));
                            // Exits with isSpawning still set; OnUnitSpawn clears it once the unit
                            // has been created.
                            yield break;
                        }
                    }

                    yield return null;
                    trysCount--;
                }
            }
        }
    
        isSpawning = false;
    }

    protected void SpawnUnit(int sid, Island island, Vector2 pos, Vector2 size)
    {
        Debug.Log("Spawn unit " + sid + " to " + pos.ToString());
        UnitsCreator.CreateUnit(sid, pos, OnUnitSpawn);
    }

    /// <summary>
    /// Callback from UnitsCreator: places the unit on its grid cell, runs its ISpawnable setup and
    /// reopens this spawner for the next request.
    /// </summary>
    protected void OnUnitSpawn(Unit unit)
    {
        unit.replace.SetToPosition(unit.replace._positionInGrid, unit.replace.unitIsland);
        unit.gameObject.GetComponent<ISpawnable>().SpawnInit();
        isSpawning = false;
    }
}
