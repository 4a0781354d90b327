/*
 * Spawns lantern prefabs once, after UnitPool reports that all units have loaded. Each prefab gets
 * a guaranteed number of copies, and random picks then top the count up to poolSize. Every lantern
 * appears after its own random delay, joins lanternPool, and is registered with UnitsManager under
 * the next free id. GetPositionToSpawn and GetPostionToMove return random points inside a left and
 * a right rectangular zone, each bounded by two of the four corner fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomLogger;

public class LanternSpawner : MonoBehaviour
{
    private static LanternSpawner _instance;
    public static LanternSpawner instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LanternSpawner>();
            }

            return _instance;
        }
    }

    public Island parentIsland;
    
    public List<GameObject> prefabs;
    /// <summary>
    /// This is the number of guaranteed copies spawned for every prefab, before any random spawns.
    /// </summary>
    public int minNoRandomLanternCount = 2;
    public int poolSize = 5;
    public int lanternSpeed = 2;
    public int lanternDelay = 5;
    public float lanternZPos = -2f;
    public float yMoveShifting = 7f;

    public Vector3 leftTopZonePoint;
    public Vector3 leftBottomZonePoint;
    public Vector3 rightTopZonePoint;
    public Vector3 rightBottomZonePoint;

    List<Lantern> lanternPool;

    void Start()
    {
        // GenerateLanterns removes itself from the event, so lanterns are generated only on the
        // first load notification.
        UnitPool.OnAllUnitsLoad += GenerateLanterns;
    }

    void GenerateLanterns()
    {
        UnitPool.OnAllUnitsLoad -= GenerateLanterns;

        lanternPool = new List<Lantern>();
        //spawn minNoRandomLanternCount of all lanterns
        var count = 0;
        for (int i = 0; i < prefabs.Count; i++)
        {
            for(int j = 0; j < minNoRandomLanternCount; j++)
            {
                StartCoroutine(SpawnAndRegisterNewLantern(i));
                count++;
            }
            
        }

        //spawn random lantern
        var randomCount = Mathf.Clamp(poolSize - count, 0, poolSize); //if poolSize - count less then zero then return zero
        // For example, 2 prefabs with 2 copies each make 4, so a poolSize of 5 leaves 1 random
        // spawn. With 3 prefabs the count is 6, so no random spawns are added and the pool ends up
        // larger than poolSize.
        for(int i = 0; i < randomCount; i++)
        {
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // Count-1. With an empty prefabs list it returns 0, and the guard in
            // SpawnAndRegisterNewLantern stops that spawn.
            var rndPrefabIndex = Random.Range(0, prefabs.Count);
            StartCoroutine(SpawnAndRegisterNewLantern(rndPrefabIndex));
        }

        // The island check runs at once, while every spawn coroutine is still waiting.
        CheckIsland();
    }

    IEnumerator SpawnAndRegisterNewLantern(int prefabIndex)
    {
        if (prefabIndex >= prefabs.Count)
            yield break;

        // Each lantern waits its own 5 to 10 s, so lanterns appear and register in order of their
        // delays, not their spawn order.
        yield return new WaitForSeconds(Random.RandomRange(5f, 10f));
        var go = Instantiate(prefabs[prefabIndex], Vector3.zero, Quaternion.identity);
        // The object is instantiated without a parent, so this local position is also its world
        // position.
        go.transform.localPosition = new Vector3(0f, 0f, lanternZPos);

       Lantern lantern = go.GetComponentInChildren<Lantern>();
       lantern.replace.unitIsland = parentIsland;
        lanternPool.Add(lantern);

        //Since the lanterns instantiating while loading, we have to register theme to get right IDs
        Replace unitReplace = lantern.replace;
        // Each lantern reads the shared counter and then increments it, which gives every lantern
        // a distinct id.
        unitReplace.id = UnitsManager.instance.id;
        UnitsManager.instance.id++;
        UnitsManager.instance.AddUnit(lantern);
    }

    void CheckIsland()
    {
        if(parentIsland == null)
        {
            DebugLogger.Warning(this, "LanterSpawner: parent island is null");
        }
    }

    /// <summary>
    /// A coin flip picks the left or the right zone. x lies between the zone's top and bottom
    /// corner x values, and y between its bottom and top corner y values.
    /// </summary>
    public Vector3 GetPositionToSpawn()
    {
        Vector3 spawnPosition = new Vector3();
        var rndPosition = Random.Range(0, 2);
        if (rndPosition == 1)
        {
            float xPos = Random.Range(rightTopZonePoint.x, rightBottomZonePoint.x);
            float yPos = Random.Range(rightBottomZonePoint.y, rightTopZonePoint.y);
            spawnPosition = new Vector3(xPos, yPos, lanternZPos);
        }
        else
        {
            float xPos = Random.Range(leftTopZonePoint.x, leftBottomZonePoint.x);
            float yPos = Random.Range(leftBottomZonePoint.y, leftTopZonePoint.y);
            spawnPosition = new Vector3(xPos, yPos, lanternZPos);
        }

         return spawnPosition;
    }

    /// <summary>
    /// A lantern at or to the left of the left zone's bottom x is sent to the right zone, and any
    /// other lantern is sent to the left zone. The upper y bound is the current y minus
    /// yMoveShifting. For example, at y=20 with a shift of 7 and a bottom of -10, the target y lies
    /// in -10 to 13.
    /// </summary>
    public Vector3 GetPostionToMove(Vector3 currentPosition)
    {
        Vector3 movePosition = new Vector3();

        if(currentPosition.x <= leftBottomZonePoint.x)
        {
            float xPos = Random.Range(rightTopZonePoint.x, rightBottomZonePoint.x);
            float yPos = Random.Range(rightBottomZonePoint.y, (currentPosition.y - yMoveShifting));
            movePosition = new Vector3(xPos, yPos, lanternZPos);
        }
        else
        {
            float xPos = Random.Range(leftTopZonePoint.x, leftBottomZonePoint.x);
            float yPos = Random.Range(leftBottomZonePoint.y, (currentPosition.y - yMoveShifting));
            movePosition = new Vector3(xPos, yPos, lanternZPos);
        }

        return movePosition;
    }
}
