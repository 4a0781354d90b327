/*
 * Keeps shared prefab references assigned in the inspector and a cache of unit prefabs keyed by
 * integer sid. TryLoadUnit calls back at once when the sid is cached. Otherwise it starts a
 * coroutine that waits for AssetBundleLoader.AddToPrefabsManager before calling back. Units enter
 * the cache through AddUnit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabsManager : MonoBehaviour
{
    private static PrefabsManager _instance;

    /// <summary>
    /// Lazily found in the scene and cached. It returns null if none exists.
    /// </summary>
    public static PrefabsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PrefabsManager>();
            }

            return _instance;
        }
    }

    [Header("Find this sid in prefab list")]
    [SerializeField]
    private int sidToFind;

    [Header("UI prefabs")]
    public GameObject buyedItem;
    public GameObject itemsLoss;
    public GameObject itemSubtrack;
    public GameObject dropAnimatedItem;

    [Header("Frefabs for units")]
    public GameObject cell;
    public GameObject bonusItem;
    public GameObject bonusItemResource;
    public GameObject feedSample;
    public GameObject foodPlantSample;
    public GameObject materialSampleQueue;
    public GameObject questSample;
    public GameObject notificationSample;
    public GameObject moveMarker;
    public GameObject dialogBox;
    public GameObject replaceArrows;
    public GameObject constructConfirm;
    public GameObject workerFeedSample;

    /// <summary>
    /// Loaded unit prefabs keyed by sid. An entry is never replaced once added.
    /// </summary>
    Dictionary<int, GameObject> units = new Dictionary<int, GameObject>();

    public delegate void GetUnitDelegate();

    /// <summary>
    /// A missing sid is logged and yields null instead of throwing.
    /// </summary>
    public GameObject GetUnit(int sid)
    {
        if (units.ContainsKey(sid))
            return units[sid];
        else
        {
            Debug.LogError("Can't find unit " + sid);
            return null;
        }
    }

    /// <summary>
    /// A null callback makes this return without starting any load.
    /// </summary>
    public void TryLoadUnit(int unitSid, GetUnitDelegate getUnitCallback)
    {
        if (getUnitCallback == null)
            return;

        if (units.ContainsKey(unitSid))
            getUnitCallback();
        else
            StartCoroutine(LoadUnit(unitSid, getUnitCallback));
    }

    /// <summary>
    /// Unlike the other overload, the loading path checks the cache after loading and calls back
    /// only on success.
    /// </summary>
    public void TryLoadUnit(int unitSid, Vector2 positionInGrid, Action<Unit> finalCallback, Action<int, Vector2, Action<Unit>> setPositionCallback)
    {
        if (setPositionCallback == null)
            return;

        if (units.ContainsKey(unitSid))
            setPositionCallback(unitSid, positionInGrid, finalCallback);
        else
            StartCoroutine(LoadUnit(unitSid, positionInGrid, finalCallback, setPositionCallback));
    }

    /// <summary>
    /// The first registration for a sid wins, and later ones are ignored.
    /// </summary>
    public void AddUnit(int unitSid, GameObject go)
    {
        if (!units.ContainsKey(unitSid))
            units.Add(unitSid, go);
    }

    public bool ContainsUnit(int unitSid)
    {
        return units.ContainsKey(unitSid);
    }

    /// <summary>
    /// The callback runs after the loader coroutine whether or not the sid was actually registered,
    /// so GetUnit may still return null.
    /// </summary>
    IEnumerator LoadUnit(int unitSid, GetUnitDelegate getUnitCallback)
    {
        yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(unitSid, PrefabsType.Unit));

        if (getUnitCallback == null)
            yield break;

        getUnitCallback();
    }

    IEnumerator LoadUnit(int unitSid, Vector2 positionInGrid, Action<Unit> finalCallback, Action<int, Vector2, Action<Unit>> setPositionCallback)
    {
        yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(unitSid, PrefabsType.Unit));

        if (units.ContainsKey(unitSid))
        {
            setPositionCallback(unitSid, positionInGrid, finalCallback);
        }
        else
        {
            // On failure the callbacks are never invoked, so the caller gets no result.
            CustomLogger.DebugLogger.Error(this, "Unit not loaded!", CustomLogger.LogColor.red);
        }
    }

    public enum PrefabsType
    {
        Unit,
        Territory
    }
}
