/*
 * Keeps a registry of live units keyed by sid and then by their Replace id, filled and emptied
 * through AddUnit and RemoveUnit and read by the Find and count methods. It also raises an
 * all-units-loaded event a tenth of a second after InvokedAllUnitsLoad is called. It counts
 * buildings so it can raise a static event once as many buildings have started production as were
 * added.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UnitsManager : MonoBehaviour
{
    private static UnitsManager _instance;
    public static UnitsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UnitsManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set only in AllUnitsLoad, after subscribers to InvokedOnAllUnitsLoad have run.
    /// </summary>
    public bool isAllUnitsLoaded;

    #region Events

    public delegate void invokedAfterLoad();
    public event invokedAfterLoad InvokedOnAllUnitsLoad;

    #endregion
    #region Error strings
    private static class ErrorText
    {
        public const string OBJECT_IS_NULL = "Added unit is empty";
        public const string UNIT_IS_NULL = "No Unit component";
        public const string REPLACE_IS_NULL = "No Replace component";
        public const string NOT_CONTAINS_SID = "No unit with such SID";
    }
    #endregion

    private int uId;
    /// <summary>
    /// The value only grows: a set that is not above the current value is ignored, so setting 5 and
    /// then 3 leaves 5.
    /// </summary>
    public int id
    {
        get
        {
            return this.uId;
        }
        set
        {
            if (value > this.uId)
                this.uId = value;
        }
    }

    #region Add
    /// <summary>
    /// Looks up the Unit component on this GameObject itself, not its children, and then runs the
    /// Unit overload.
    /// </summary>
    public void AddUnit(GameObject addedUnit)
    {
        if (addedUnit != null)
        {
            Unit unit = GetUnitComponent(addedUnit);
            AddUnit(unit);
        }
        else
        {
            Debug.LogError(ErrorText.UNIT_IS_NULL);
        }
    }

    public void AddUnit(Unit unit)
    {
        if (unit != null)
        {
            Replace unitReplace = unit.replace;
            if (unitReplace != null)
            {
                PushUnit(unit, unitReplace);
            }
            else
            {
                Debug.LogError(ErrorText.REPLACE_IS_NULL);
            }
        }
        else
        {
            Debug.LogError(ErrorText.UNIT_IS_NULL);
        }
    }

    public void RemoveUnit(GameObject addedUnit)
    {
        if (addedUnit != null)
        {
            Unit unit = GetUnitComponent(addedUnit);
            RemoveUnit(unit);
        }
        else
        {
            Debug.LogError(ErrorText.UNIT_IS_NULL);
        }
    }

    public void RemoveUnit(Unit unit)
    {
        if (unit != null)
        {
            // Removal looks for Replace on the unit's own GameObject, while AddUnit reads
            // unit.replace.
            Replace unitReplace = unit.gameObject.GetComponent<Replace>();
            if (unitReplace != null)
            {
                PopUnit(unit, unitReplace);
            }
            else
            {
                Debug.LogError(ErrorText.REPLACE_IS_NULL);
            }
        }
        else
        {
            Debug.LogError(ErrorText.UNIT_IS_NULL);
        }
    }

    /// <summary>
    /// Returns one unit of the sid: the first in the dictionary's enumeration order, or a random
    /// one when randomUnit is set. With onlyUnlocked, only entries whose Replace is not blocked
    /// count, and null comes back if none do.
    /// </summary>
    public Unit FindBySid(int sid, bool randomUnit = false, bool onlyUnlocked = false)
    {
        if (sidsAndUnits.ContainsKey(sid) && sidsAndUnits.Count > 0)
        {
            int itt = 0;

            Dictionary<int, Unit> units = new Dictionary<int, Unit>();
            if (onlyUnlocked)
            {
                foreach (var unit in sidsAndUnits[sid])
                {
                    Replace replace = unit.Value.GetComponent<Replace>();
                    if (replace != null && replace.isBlocked == false)
                    {
                        units.Add(unit.Key, unit.Value);
                    }
                }

                if (units.Count <= 0)
                {
                    return null;
                }
            }

            // The map is empty here only when onlyUnlocked is off, and then the stored per-sid map
            // itself is used.
            if (units.Count == 0)
            {
                if (sidsAndUnits[sid].Count > 0)
                {
                    units = sidsAndUnits[sid];
                }
                else
                {
                    return null;
                }
            }

            if (randomUnit)
                itt = UnityEngine.Random.Range(0, units.Count);

            // Steps past the first entry itt more times, so with three units and itt = 2 the third
            // is returned.
            System.Collections.IEnumerator it = units.GetEnumerator();
            it.MoveNext();
            for (int i = 0; i < itt; i++)
            {
                it.MoveNext();
            }
            return ((KeyValuePair<int, Unit>)it.Current).Value;
        }
        return null;
    }

    public Unit FindById(int sid, int id)
    {
        if (sidsAndUnits.ContainsKey(sid) && sidsAndUnits[sid].ContainsKey(id))
        {
            return sidsAndUnits[sid][id];
        }
        return null;
    }

    public Unit FindById(int id)
    {
        // Searches every sid map for this id and takes the sid of the first map that holds it.
        int key = sidsAndUnits.FirstOrDefault(sidAndUnits => sidAndUnits.Value.ContainsKey(id)).Key;
        if (sidsAndUnits.ContainsKey(key))
            return sidsAndUnits[key][id];
        return null;
    }

    public Unit FindOnIsland(int sid, Island island)
    {
        if (island != null)
        {
            string islandName = island.islandName;
            return FindOnIsland(sid, islandName);
        }
        return null;
    }

    /// <summary>
    /// Returns the first unit of the sid whose Replace sits on an island with this name; it returns
    /// null for an empty name, an unknown sid or no match.
    /// </summary>
    public Unit FindOnIsland(int sid, string islandName)
    {
        if (string.IsNullOrEmpty(islandName))
        {
            return null;
        }

        if (sidsAndUnits.ContainsKey(sid))
        {
            Unit unit = null;
            foreach (var item in sidsAndUnits[sid])
            {
                Replace replace = item.Value.GetComponent<Replace>();
                if (replace != null && replace.unitIsland.islandName == islandName)
                {
                    unit = item.Value;
                    break;
                }
            }
            return unit;
        }
        return null;
    }

    public List<Unit> FindAllBySid(int sid)
    {
        if (sidsAndUnits.ContainsKey(sid))
        {
            // Builds a new list, so callers can change it without touching the registry; an
            // unknown sid gives null, not an empty list.
            List<Unit> units = sidsAndUnits[sid].Values.Select(u => u).ToList();
            return units;
        }
        return null;
    }
    #endregion

    public int GetCount(int sid)
    {
        if (sidsAndUnits.ContainsKey(sid))
        {
            return sidsAndUnits[sid].Count;
        }
        return 0;
    }

    public List<Unit> GetUnitsByType(System.Type type)
    {
        // Flattens all sids and keeps units whose runtime type is exactly this type; subclasses
        // are left out.
        return sidsAndUnits.SelectMany(keyValue => keyValue.Value).Select(unit => unit.Value).ToList().Where(unit => unit.GetType() == type).ToList();
    }

    // Sid & Unit Id & Unit
    private readonly Dictionary<int, Dictionary<int, Unit>> sidsAndUnits = new Dictionary<int, Dictionary<int, Unit>>();

    /// <summary>
    /// A unit whose sid and id are already registered is left as it is, and a new sid gets its own
    /// inner map.
    /// </summary>
    private void PushUnit(Unit unit, Replace unitReplace)
    {
        int sid = unit.sid;
        int id = unitReplace.id;
        if (sidsAndUnits.ContainsKey(sid))
        {
            Dictionary<int, Unit> units = sidsAndUnits[sid];
            if (!units.ContainsKey(id))
            {
                units.Add(id, unit);
            }
        }
        else
        {
            Dictionary<int, Unit> units = new Dictionary<int, Unit>() { { id, unit } };
            sidsAndUnits.Add(sid, units);
        }
    }

    /// <summary>
    /// The inner map stays after its last unit is removed, so ContainsKey(sid) stays true and
    /// GetCount returns 0.
    /// </summary>
    private void PopUnit(Unit unit, Replace unitReplace)
    {
        int sid = unit.sid;
        int id = unitReplace.id;
        if (sidsAndUnits.ContainsKey(sid))
        {
            if (sidsAndUnits[sid].ContainsKey(id))
            {
                sidsAndUnits[sid].Remove(id);
            }
            else
            {
                Debug.LogError(ErrorText.OBJECT_IS_NULL);
            }
        }
        else
        {
            Debug.LogError(ErrorText.NOT_CONTAINS_SID);
        }
    }

    public void InvokedAllUnitsLoad()
    {
        // Invoke finds AllUnitsLoad by its name as a string, so renaming that method silently
        // stops the event.
        Invoke("AllUnitsLoad", 0.1f);
    }

    private void AllUnitsLoad()
    {
        if (InvokedOnAllUnitsLoad != null)
            InvokedOnAllUnitsLoad();
        isAllUnitsLoaded = true;
    }

    private Unit GetUnitComponent(GameObject unit)
    {
        Unit comp = unit.GetComponent<Unit>();
        return comp;
    }


    public static event Action AllBuildingsStartProduct;

    private static void OnAllBuildingsStartProduct()
    {
        // Copying the handler first means a listener removed between the check and the call cannot
        // cause a null call.
        Action handler = AllBuildingsStartProduct;
        if (handler != null) handler();
    }

    int buildingCount;

    public void AddBuilding()
    {
        buildingCount++;
    }

    int curBuildingStartProduct;

    /// <summary>
    /// The static event fires only when the started count equals buildingCount, for example on the
    /// third call after three AddBuilding calls; later calls run past it and never fire it again.
    /// </summary>
    public void BuildingStartProduct()
    {
        curBuildingStartProduct++;

        if (curBuildingStartProduct == buildingCount)
        {
            OnAllBuildingsStartProduct();
            Debug.LogError("AllBuildingsStartProduct");
        }
    }
}
