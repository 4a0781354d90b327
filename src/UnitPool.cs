/*
 * Keeps units by id in one shared instance, created on first access, and tracks loading progress.
 * Callers first announce how many units to expect with RegistrateLoadUnits, then report each one
 * with AddUnit. CheckLoad runs after both calls. It either fires OnAllUnitsLoad and the units
 * manager's notice once, or reports the loaded fraction through OnUnitsCheck.
 */
using System.Collections.Generic;

public class UnitPool
{
    public delegate void unitPoolDelegate();
    public delegate void unitPoolLoadDelegate(float loadPercent);
    public static event unitPoolDelegate OnAllUnitsLoad;
    public static event unitPoolLoadDelegate OnUnitsCheck;
    private static UnitPool instance;

    public Dictionary<int, Unit> Units
    {
        get;
        private set;
    }

    public bool IsAllUnitsLoaded
    {
        get;
        private set;
    }

    /// <summary>
    /// Running totals that this class never resets, so several registration rounds add up.
    /// </summary>
    private int allUnitsCount;
    private int loadedUnitsCount;

    public UnitPool()
    {
        this.Units = new Dictionary<int, Unit>();
        this.allUnitsCount = 0;
    }

    public static UnitPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnitPool();
            }

            return instance;
        }
    }

    /// <summary>
    /// Регистрация количества обьектов които должны загрузиться
    /// </summary>
    /// <param name="unitsCount">Колличество юнитов (Можно использовать также и WorkerCount)</param>
    public void RegistrateLoadUnits(int unitsCount)
    {
        IsAllUnitsLoaded = false;
        allUnitsCount += unitsCount;
        CheckLoad();
    }

    /// <summary>
    /// Получить юнита по id
    /// </summary>
    /// <param name="id">инекс по которому регестрируется юнит</param>
    /// <returns>зарегестрированный юнит</returns>
    public Unit GetUnit(int id)
    {
        if (Units.ContainsKey(id))
        {
            return Units[id];
        }

        return null;
    }

    /// <summary>
    /// Добавление юнита в пулл обьектов
    /// </summary>
    /// <param name="id">Оздание добавления юнита</param>
    /// <param name="unit">Юнит</param>
    public void AddUnit(int id, Unit unit)
    {
        if (!Units.ContainsKey(id))
        {
            Units.Add(id, unit);
            loadedUnitsCount++;
        }
        else
        {
            // A duplicate id is not stored again; the expected total drops by one so it still
            // counts toward completion. Example: expect 3, then add ids 1, 1, 2. The counts become
            // 1/3, then 1/2, then 2/2, and loading completes.
            allUnitsCount--;
        }

        CheckLoad();
    }

    private void CheckLoad()
    {
        // Completion fires once per round, because only RegistrateLoadUnits clears
        // IsAllUnitsLoaded. With nothing registered, 0 >= 0 holds, so the first check fires at
        // once.
        if (loadedUnitsCount >= allUnitsCount && !IsAllUnitsLoaded)
        {
            IsAllUnitsLoaded = true;
            if (OnAllUnitsLoad != null)
            {
                OnAllUnitsLoad();
            }

            UnitsManager.instance.InvokedAllUnitsLoad();
        }
        else
        {
            if (OnUnitsCheck != null)
            {
                // This branch is also reached after completion when more units arrive, so the
                // reported value can then be 1 or higher.
                OnUnitsCheck((float)loadedUnitsCount / (float)allUnitsCount);
            }
        }
    }

    /// <summary>
    /// Removing a unit does not lower loadedUnitsCount, so the progress counts are unchanged.
    /// </summary>
    public void Remove(int id)
    {
        if (Units.ContainsKey(id))
        {
            Units.Remove(id);
        }
    }

    /// <summary>
    /// Same lookup as GetUnit; the replace id is used directly as the dictionary key.
    /// </summary>
    public Unit GetUnitByReplaceID(int rep_id)
    {
        if (Units.ContainsKey(rep_id))
        {
            return Units[rep_id];
        }

        return null;
    }
}
