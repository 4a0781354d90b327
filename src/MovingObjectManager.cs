/*
 * Base for the galaxy minigame's spawners: it pools instances of one prefab, moves every pooled
 * object each frame, and spawns whenever a random countdown runs out in the Start state.
 * Subclasses supply level data in OnLevelChange and per-object setup in InitializeObject. Game end
 * and time-up deactivate every pooled object so it can be reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MovingObjectManager<T,K> : MonoBehaviour where T:MGGalaxyMovingObject where K:GameDataModel.MGGalaxyCommonData
{
    [SerializeField]
    protected float minScale=1;
    [SerializeField]
    protected float maxScale=1;
    [SerializeField]
    private GameObject objectPrefab;
    /// <summary>
    /// Spawn-interval and speed ranges for the current level; subclasses replace it in
    /// OnLevelChange.
    /// </summary>
    [SerializeField]
    protected GameDataModel.MGGalaxyCommonData levelData;
    [SerializeField]
    private bool isFlippable;

    protected float timeToSpawn;
    protected GameDataModel.MGGalaxyLevelData[] Levels;

    /// <summary>
    /// Every instance ever created stays here; inactive ones are reused before new ones are made.
    /// </summary>
    private List<T> objList=new List<T>();
    public abstract void InitializeObject(T newObject);

    protected void Start()
    {
        Levels = MGGalaxyDataManager.instance.mgGlaxyData.levels;
        MGGalaxyDataManager.OnLevel += OnLevelChange;
        MGGalaxyDataManager.OnGameEnd += OnGameEnd;
        MGGalaxyDataManager.OnGameStart += OnGameStart;
    }

    protected void OnDestroy()
    {
        MGGalaxyDataManager.OnLevel -= OnLevelChange;
        MGGalaxyDataManager.OnGameEnd -= OnGameEnd;
        MGGalaxyDataManager.OnGameStart -= OnGameStart;
        MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
    }

    protected void Update()
    {
        // Runs for inactive pooled objects too, since the list is not filtered by active state.
        foreach (var mgGalaxyStar in objList)
        {
            mgGalaxyStar.Move();
            mgGalaxyStar.Deactivate();
        }
        // The countdown keeps falling outside the Start state, so the first spawn after a start
        // relies on OnGameStart resetting it.
        if (timeToSpawn<=0&&MGGalaxyDataManager.state== MGGalaxyDataManager.MGGalaxyGameState.Start)
        {
            spawnObject();
            timeToSpawn = UnityEngine.Random.Range(levelData.time.min,levelData.time.max);
        }
        timeToSpawn -= Time.deltaTime;
    }

    private T createObject()
    {
        T obj = Instantiate(objectPrefab).GetComponent<T>();
        objList.Add(obj);
        return obj;
    }

    protected T getEmtyObject()
    {
        // Reuses the first inactive object in creation order and reactivates it; a new prefab
        // instance is made only when none is free.
        T obj = getInactiveObject();
        if (obj!=null)
        {
            obj.gameObject.SetActive(true);
        }
        else
            obj = createObject();
        return obj;
    }

    protected virtual T setupObject()
    {
        T obj = getEmtyObject();
        InitializeObject(obj);
        // Scale is random between minScale and maxScale; with both left at 1, every object keeps
        // scale 1.
        obj.setScale(UnityEngine.Random.Range(minScale,maxScale));
        if (isFlippable)
        {
            obj.setFlip(UnityEngine.Random.Range(-1,1));
        }
      return obj;
    }

    public virtual T setupObject(Vector3 position,Vector2 speed)
    {
        T obj = setupObject();
        // Runs after the parameterless overload, so the given speed and position replace whatever
        // InitializeObject(obj) set.
        InitializeObject(obj,speed,position);
        return obj;
    }

    protected T getInactiveObject()
    {
        T obj = null;
        foreach (T item in objList)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }
        return null;
    }

    protected virtual void spawnObject()
    {
        setupObject();
    }

    protected Vector3 getRandomPosition()
    {
        float y = transform.position.y;
        // Spawns at the manager's x, anywhere within 4.5 units above or below its y.
        return new Vector3(transform.position.x, UnityEngine.Random.Range(y-4.5f,y+4.5f));
    }

    protected Vector2 getRandomXSpeed()
    {
        return new Vector2(UnityEngine.Random.Range(levelData.speed.min, levelData.speed.max), 0);
    }

    protected virtual void OnTimeUp()
    {
        MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
        OnGameEnd();
    }

    protected virtual void OnLevelChange(int level)
    {
       
    }

    private void OnGameEnd()
    {
        foreach (var mgGalaxyStar in objList)
        {
            mgGalaxyStar.gameObject.SetActive(false);
        }
    }
    private void OnGameStart()
    {
        MGGalaxyDataManager.OnTimeUp -= OnTimeUp;
        // Removing before adding keeps a single time-up subscription across restarts; OnTimeUp
        // removes it again once it fires.
        MGGalaxyDataManager.OnTimeUp += OnTimeUp;
        timeToSpawn = UnityEngine.Random.Range(levelData.time.min,levelData.time.max);
    }

    protected virtual void InitializeObject(T newObject, Vector2 speed, Vector3 position)
    {
        newObject.setSpeed(speed);
        newObject.setPosition(position);
    }
}
