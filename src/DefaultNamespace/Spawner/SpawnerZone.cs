/*
 * Spawns units on the grid cells that belong to the zones listed in targetToSpawn, instead of on
 * arbitrary cells. On the first Spawn call it scans the whole island grid and caches each cell
 * whose zone sid is a target. It then shuffles that cache and tries its cells a few per frame. If
 * no cached cell is free and in an open zone, it falls back to the inherited random search over
 * the whole grid. Picking the sid follows the base rules, except that the active scene is not
 * checked, and the shared isSpawning flag keeps one search running per spawner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Spawner
{
    internal class SpawnerZone : SpawnerBase
    {
        /// <summary>
        /// Candidate cells filled by FindCellsOfZones; while it is empty the grid has not been
        /// scanned yet, and it is reshuffled in place before each search.
        /// </summary>
        private List<Vector2> cellsOffZone;

        /// <summary>
        /// Failed cell checks allowed before yielding one frame; with 35 failing cells the search
        /// yields after the 10th, 20th and 30th check.
        /// </summary>
        private const int TRIES_TO_SPAWN_PER_FRAME = 10;
        
        public SpawnerZone() : base()
        {
        }

        public SpawnerZone(List<int> sidsToSpawn,
            bool canSpawnEquals,
            int maxCount,
            int startSpawnLevel,
            List<int> worldsToSpawn,
            List<int> validQuestsID,
            bool isConsistentSpawner,
            int startSpawnTime,
            int endSpawnTime,
            Island island) : base(sidsToSpawn,
            canSpawnEquals,
            maxCount,
            startSpawnLevel,
            worldsToSpawn,
            validQuestsID,
            isConsistentSpawner,
            startSpawnTime,
            endSpawnTime,
            island)
        {
            cellsOffZone = new List<Vector2>();
        }

        /// <summary>
        /// Returns 0 when nothing should spawn, checking in order the unit cap and player level,
        /// then quests, then the time window. Unlike the base version it makes no active-scene
        /// check, since targetToSpawn holds zone sids here.
        /// </summary>
        public override int GetSidToSpawn()
        {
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

                // Each Remove drops at most one entry, so at least sidsToSpawn.Count minus
                // spawnedUnits.Count entries remain, which the check above keeps at one or more;
                // for example sids 5, 7, 9 with a spawned 7 leave 5 and 9 to choose from.
                List<int> sidsToSpawnCopy = new List<int>(sidsToSpawn);
                for (int i = 0; i < spawnedUnits.Count; i++)
                {
                    sidsToSpawnCopy.Remove(spawnedUnits[i].GetSid());
                }

                unitSidToSpawn = sidsToSpawnCopy[Random.Range(0, sidsToSpawnCopy.Count)];
            }
            else
            {
                unitSidToSpawn = sidsToSpawn[Random.Range(0, sidsToSpawn.Count)];
            }

            return unitSidToSpawn;
        }
        
        /// <summary>
        /// A successful search exits right after SpawnUnit and leaves isSpawning set; the base
        /// OnUnitSpawn callback clears it once the unit exists. Only the paths that spawn nothing
        /// reach the reset at the end.
        /// </summary>
        public override IEnumerator Spawn(int sidToSpawn = 0) //0 - auto
        {
            if (isSpawning)
                yield break;
            
            isSpawning = true;

            if (island != null)
            {
                if (sidToSpawn == 0)
                {
                    sidToSpawn = GetSidToSpawn();
                }

                if (sidToSpawn != 0)
                {
                    FindCellsOfZones();

                    // No cell is searched unless at least one target zone sid is open on the
                    // island.
                    bool anyTargetZoneOpen = false;

                    foreach (var VARIABLE in targetToSpawn)
                    {
                        if (island.IsOpenZoneSid(VARIABLE))
                        {
                            anyTargetZoneOpen = true;
                            break;
                        }
                    }

                    if (anyTargetZoneOpen)
                    {
                        int sizeX = 1;
                        int sizeY = 1;
                        Vector2 size = new Vector2(sizeX, sizeY);
                        
                        cellsOffZone.Shuffle();

                        int triesCount = TRIES_TO_SPAWN_PER_FRAME;

                        foreach (var cell in cellsOffZone)
                        {
                            // A cached cell still needs a free place and an open zone, because the
                            // cache was built from zone sids alone.
                            if (island.checkPlace(cell, size) && island.IsOpenZone(island.GetUnitZoneId(cell)))
                            {
                                SpawnUnit(sidToSpawn, island, cell, size);
                                yield break;
                            }
                            
                            triesCount--;
                            
                            if (triesCount < 1)
                            {
                                triesCount = TRIES_TO_SPAWN_PER_FRAME;
                                yield return null;
                            }
                        }
                        
                        // Fallback: random cells anywhere in the inner grid, one per frame and at
                        // most grid-area tries, with no restriction to target zones.
                        int maxXGrid = island.grid.GetLength(0);
                        int maxYGrid = island.grid.GetLength(1);
                        int trysCount = maxXGrid * maxYGrid;

                        while (trysCount > 0)
                        {
                            int randomXPos = UnityEngine.Random.Range(10, maxXGrid - 10);
                            int randomYPos = UnityEngine.Random.Range(10, maxYGrid - 10);

                            if (island.checkPlace(new Vector2(randomXPos, randomYPos), size))
                            {
                                int zoneIndex = island.GetUnitZoneId(new Vector2(randomXPos, randomYPos));
                                if (island.IsOpenZone(zoneIndex))
                                {
                                    Vector2 newPos = new Vector2(randomXPos, randomYPos);
                                    SpawnUnit(sidToSpawn, island, newPos, size);
                                    yield break;
                                }
                            }

                            yield return null;
                            trysCount--;
                        }
                    }
                }
            }

            isSpawning = false;
        }

        private void FindCellsOfZones()
        {
            var maxXGrid = island.grid.GetLength(0);
            var maxYGrid = island.grid.GetLength(1);

            // The scan runs only while the cache is empty, so if no cell matches a target, the
            // grid is scanned again on every call.
            if (cellsOffZone.Count == 0)
            {
                for (int x = 0; x < maxXGrid; x++)
                {
                    for (int y = 0; y < maxYGrid; y++)
                    {
                        var cell = new Vector2(x, y);

                        var zoneId = island.GetUnitZoneId(cell);
                        var sidZone = island.zoneManager.GetZoneSid(zoneId);


                        if (targetToSpawn.Contains(sidZone))
                        {
                            cellsOffZone.Add(cell);
                        }
                    }
                }
            }
        }
    }
}
