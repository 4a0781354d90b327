/*
 * Keeps the player's material counts per sid in a singleton created on first access, loads them
 * from the user JSON, and sends most changes through Add, AddAll, Take and TakeAll. Those paths
 * trigger level-ups, achievements, quest checks, statistics and events after each change. Counts
 * live in a nested dictionary that stores every value XORed with a key generated per instance. It
 * splits them between a global store and an island store, choosing by the current world on each
 * access, while currency sids always go to the global store. Static events tell UI subscribers
 * about changes, and StockAddEvent fires once for each added sid.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using GameDataModel;
using JetBrains.Annotations;
using UnityEngine;
using LitJson;
using System;



public class StockAddEventArgs : System.EventArgs
{
    public int SID { get; set; }
    public int Count { get; set; }
}

public class Stock
{
	// We cant use EventHandler because our EventArgs i need later.
	public event Action<StockAddEventArgs> StockAddEvent;
	private static Stock _instance;

	public static Stock instance
    {
		get
        {
			return _instance ?? (_instance = new Stock());
		}
	}

	/// <summary>
	/// Set only by RefreshEnergyLimit, so it reads 0 until that has run.
	/// </summary>
	public int energyLimit
    {
		get
        {
			return this._energyLimit;
		}
	}

    #region Constants
    public const int EXP = 1;
    public const int COINS = 2;
    public const int GEMS = 3;
    public const int FANTASY = 4;

    public const int GUEST_ACTIONS = 180;
    public const int JAM_ENERGY = 5;

    public const int WATER = 100;
    public const int MANURE = 109;
    public const int HUT = 90;

    public const int AD = 359;

    public const int EXP_SID = EXP;
    public const int COINS_SID = COINS;
    /// <summary>
    /// ENERGY_SID maps to FANTASY (4), the sid UserManager refills up to energyLimit after a
    /// level-up.
    /// </summary>
    public const int ENERGY_SID = FANTASY;
    // The friend and treasure panels show gems (3) in the slot they call FANTASY_SID.
    public const int FANTASY_SID = GEMS;
    public const int GUEST_ACTION_RESOURCE_SID = GUEST_ACTIONS;


    #endregion

    /// <summary>
    /// Changed only for sids that Consider accepts; Consider returns false for every sid, so add,
    /// remove and load paths leave it at its starting value.
    /// </summary>
    public int stockValue;

    private int _energyLimit;

    public Dictionary<int, int> tempSidAndCount;

	private Stock.StockDictionary sidAndCount = new Stock.StockDictionary();

	public int backPackValue;

	public int backPackLimit;

	public int freeGuestAction;

	public int stockLimit = 99999;

	/// <summary>
	/// While this stays true as initialized, both IsPlaced overloads return before comparing
	/// against stockLimit.
	/// </summary>
	private bool unlimitStock = true;

	public StockHelper helper = new StockHelper();

	public void LoadStockData()
	{
		this.LoadStock();
	}

    public Dictionary<int, int> GetStock(bool encryptedStock = false) {
        return sidAndCount.GetStock(encryptedStock);
    }

    public Dictionary<int, int> GetStockByWorldState() {
        return sidAndCount.GetStockByWorldState();
    }

    /// <summary>
    /// Writes straight through the indexer and bypasses AddToStock, so no level-up, quest,
    /// achievement or update event follows. A zero is stored as an entry rather than removed.
    /// </summary>
    public void SetStockValue(int sid, int value) {
        if (value < 0) {
            value = 0;
            Debug.LogError("Strange value set to sid " + sid + " in STOCK");
        }
        this.sidAndCount[sid] = value;
    }

	public bool CheckGuestAction()
	{
		// Uses raw sid 180, which equals GUEST_ACTIONS; reading a missing sid through the indexer
		// inserts a zero entry.
		return this.sidAndCount[180] > 0 || this.freeGuestAction > 0;
	}

	public void MakeGuestAction()
	{
		if (this.sidAndCount[180] > 0 || this.freeGuestAction > 0)
		{
			// Free actions are spent first, and the stocked resource is taken only when none
			// remain. Take gets no statData here, so if this sid is tracked, an error is logged
			// and nothing is recorded.
			if (this.freeGuestAction > 0)
			{
				this.freeGuestAction--;
			}
			else
			{
				this.Take(180, 1);
			}
			if (Stock.OnGuestAction != null)
			{
				Stock.OnGuestAction();
			}
            TopPanelBridge.UIPanel.Refresh();
            QuestManager.instance.CheckAction("user", "guestkick", Stock.GUEST_ACTIONS, 1, 0.5f);
			GameServicesManager.instance.ReportAchievementProgress(AchievementType.GuestAction, 1);
		}
	}

    public bool Add(int sid, int count)
    {
        // The capacity check comes first, so a rejected add changes nothing and shows no gem hint.
        if (!IsPlaced(sid, count))
            return false;

        if (sid == Stock.GEMS && count > 0) {
            // Эффект добавляния гемов на топ панели
            TopPanelBridge.UIPanel.GetPurchaseTip().ShowHint(count);
        }

        // The static events fire only after AddToStock has written the count and run its side
        // effects, so handlers read the new value. OnAddToStock is raised by this single-item path
        // only.
        this.AddToStock(sid, count);
        if (Stock.OnStockUpdate != null) {
            Stock.OnStockUpdate();
        }
        if (Stock.OnAddToStock != null) {
            Stock.OnAddToStock(sid, count);
        }
        return true;
    }

	public bool AddAll(Dictionary<int, int> addSidCount)
	{
        // With unlimitStock true, IsPlaced returns before touching the dictionary, so a null
        // argument reaches the null check below. Items go one at a time through AddToStock, so an
        // EXP reward can level up mid-loop, while OnStockUpdate fires once at the end.
        if (!IsPlaced(addSidCount))
        {
			return false;
		}
        if (addSidCount == null) {
            Debug.LogError("Stock.AddAll addSidCount is null");
            return false;
        }
		foreach (KeyValuePair<int, int> keyValuePair in addSidCount)
		{
			this.AddToStock(keyValuePair.Key, keyValuePair.Value);
		}
		if (Stock.OnStockUpdate != null)
		{
			Stock.OnStockUpdate();
		}
		return true;
	}

    public bool Take(int sid, int count, StatData statData = null)
	{
        // Fails without changes when the sid is absent or short. A currency sid always counts as
        // present, so taking 0 of an absent currency succeeds.
        if (!CheckMaterial(sid,count))
        {
            return false;
		}

        #region Stock operations  

        RemoveFromStock(sid, count);

        // Тратим гемы на покупки еда-растений и корма
        if (sid == GEMS)
            CallGemsSpendEvent(count);

        #endregion

        //update UI
        if (OnStockUpdate != null) {
			OnStockUpdate();
		}

 #region TakeStatistics

        // Statistics are written after the UI update; a missing statData only matters for sids the
        // collector tracks.
        AddToStatistic(sid, count, statData);
        #endregion

        return true;
    }

	public bool TakeAll(Dictionary<int, int> removeSidCount, StatData statData = null)
	{
        // Every item is checked before any is removed, so one short sid leaves the whole stock
        // untouched. Example: {COINS: 50, 100: 2} with 2 coins held returns false and keeps the
        // coins.
        if (!CheckMaterial(removeSidCount))
        {
			return false;
		}

        #region Stock operations  

		foreach (KeyValuePair<int, int> keyValuePair in removeSidCount)
		{
			int sid = keyValuePair.Key;
			int count = keyValuePair.Value;

            RemoveFromStock(sid, count);

            // Тратим гемы на покупки еда-растений и корма
            if (sid == GEMS)
                CallGemsSpendEvent(count);

            // Эффект отнимания гемов на топ панели
            if (sid == GEMS && count > 0) {
                TopPanelBridge.UIPanel.GetPurchaseTip().ShowHint( -count );
            }

            #region Stock Statistics

            AddToStatistic(sid, count, statData);
            #endregion
        }
		if (Stock.OnStockUpdate != null)
		{
			Stock.OnStockUpdate();
		}
        #endregion
		return true;
	}

    /// <summary>
    /// Records a spent amount under the sid's string form: for statData of a non-objects type, one
    /// normal entry and one with the true flag. statData is the caller's object and is mutated in
    /// place, so if AddToStat throws while it is switched, it stays set to actions.
    /// </summary>
    private static void AddToStatistic(int sid, int count, StatData statData)
    {
        if (!StatisticsCollector.NeedInStatistics(sid))
            return;

        if (statData == null)
        {
            // A null statData is logged, not thrown, and the spend goes unrecorded.
            DebugLogger.Error(null,
                                "Статистика по затратам не была добавлена. Sid материала не попавшего в статистику: " + sid,
                                LogColor.none);
            return;
        }

        // For an objects stat, materials are recorded once under objects and then again under
        // actions. The caller's statData is switched to actions for these calls and restored
        // afterwards.
        bool wasObjects = false;
        if (statData.StatType == StatisticType.objects)
        {
            wasObjects = true;

            // В статистике действий, но не в статистике по объектам,
            // записываем материалы в отдельные файлы в папке objects.
            // Это сделано, чтобы не разбирать всю папку actions и не искать в ней файлы 
            // с sid'ами вместо названий объектов
            StatisticsCollector.instance.AddToStat(statData, count, sid.ToString());

            // Теперь но переключаемся на запись в статистике действий.
            statData.StatType = StatisticType.actions;
        }

        StatisticsCollector.instance.AddToStat(statData, count, sid.ToString());
        StatisticsCollector.instance.AddToStat(statData, count, sid.ToString(), true);

        if (wasObjects)
            statData.StatType = StatisticType.objects;
    }

    #region Check methods

    /* Check if there is enough space in the stock for a certain number of resources
     * 
     */
    public bool IsPlaced(int sid, int addCount)
    {
        // Zero adds and sids Consider rejects always fit. Consider returns false for every sid, so
        // this returns true even without the unlimited flag.
        if (this.unlimitStock || addCount == 0 || !this.Consider(sid))
        {
            return true;
        }

        if (this.stockValue + addCount <= this.stockLimit)
        {
            return true;
        }
        return false;
    }

    /* Check if there is enough space in the stock for list of resources
     */
    public bool IsPlaced(Dictionary<int, int> addSidAndCount)
    {
        // Sums only the sids Consider accepts. Example: with stockValue 99990 and limit 99999,
        // counted items totalling 9 fit and 10 do not.
        if (this.unlimitStock)
        {
            return true;
        }
        int num = 0;
        foreach (KeyValuePair<int, int> keyValuePair in addSidAndCount)
        {
            if (this.Consider(keyValuePair.Key))
            {
                num += keyValuePair.Value;
            }
        }
        if (this.stockValue + num <= this.stockLimit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// These six sids always live in the global dictionary and always report as contained, even on
    /// the treasure island.
    /// </summary>
    public static bool IsCurrency(int sid)
    {
        return (sid == COINS ||
                sid == GEMS ||
                sid == FANTASY ||
                sid == JAM_ENERGY ||
                sid == EXP ||
                sid == GUEST_ACTIONS);
    }

    public bool CheckMaterial(int sid)
    {
        // Needs a positive count. ContainsKey is true for every currency sid, and the read that
        // follows inserts a zero entry if the sid was absent.
        if (this.sidAndCount.ContainsKey(sid) && this.sidAndCount[sid] > 0)
        {
            return true;
        }
        return false;
    }

    public bool CheckMaterial(int sid, int count)
    {
        if (this.sidAndCount.ContainsKey(sid))
        {
            return this.sidAndCount[sid] >= count;
        }
        return false;
    }

    public bool CheckMaterial(Dictionary<int, int> need)
    {
        // Stops at the first sid that is absent or short; an empty dictionary passes.
        foreach (KeyValuePair<int, int> keyValuePair in need)
        {
            int key = keyValuePair.Key;
            int count = keyValuePair.Value;
            if (this.sidAndCount.ContainsKey(key))
            {
                if (this.sidAndCount[key] < count)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Lists each unmet sid with the full required count, not the shortfall: need {100: 10} with 3
    /// held gives {100: 10}.
    /// </summary>
    public Dictionary<int, int> GetNeedMaterialsFromList(Dictionary<int, int> need)
    {
        Dictionary<int, int> result = new Dictionary<int, int>();
        foreach (int num in need.Keys)
        {
            int count = need[num];
            if (!CheckMaterial(num, count))
            {
                result.Add(num, count);
            }
        }
        return result;
    }

    public int GetMaterialCount(int sid)
    {
        // Currency sids pass ContainsKey even when absent, so the read inserts a zero entry and
        // returns 0.
        if (this.sidAndCount.ContainsKey(sid))
        {
            return this.sidAndCount[sid];
        }
        return 0;
    }

    private bool Consider(int sid)
    {
        return false;
    }

    #endregion

    /// <summary>
    /// Static, so handlers are shared by all code that subscribes; SubscribeOnUpdate adds a handler
    /// only once.
    /// </summary>
    public static event Stock.stockDelegate OnStockUpdate;

    public static event Stock.stockDelegate OnGuestAction;
    public static event Action<int> OnHardSpendWithCount;
    public static event Action<int, int> OnAddToStock;
    
    /// <summary>
    /// Applies a count change and its side effects. EXP can level the user up, gems report crystal
    /// progress, and every other sid, coins and energy included, goes to a quest check.
    /// StockAddEvent fires last for every sid.
    /// </summary>
    private void AddToStock(int sid, int count)
    {
        // Reading a missing sid inserts an encoded zero first, so adding to a new sid stores
        // exactly count.
        this.sidAndCount[sid] += count;
        if (this.Consider(sid))
        {
            this.stockValue += count;
        }

        switch (sid)
        {
            case EXP:
                {
                    // Loops because one gain can pass several thresholds. LevelUp raises needExp
                    // before granting its reward, so each pass compares against the new threshold,
                    // and an EXP reward re-enters AddToStock. Example: EXP 250 with needExp 100
                    // calls LevelUp once; if the next needExp is 300, the loop stops.
                    while (this.sidAndCount[1] >= UserManager.instance.needExp)
                    {

                        #region UserLevelUp

                        UserManager.instance.LevelUp();

                        #endregion

                        GameServicesManager.instance.ReportAchievementProgress(AchievementType.LevelUp, 1);
                    }
                }
                break;
            case GEMS:
                {
                    GameServicesManager.instance.ReportAchievementProgress(AchievementType.Crystal, count);
                }
                break;
            default:
                {
                    // Event: 'User get material'
                    this.CheckQuestAction("stock", "add", sid, count);
                }
                break;
        }

        ExecuteStockAddEvent(sid, count);
    }

    private void ExecuteStockAddEvent(int sid, int count)
    {
        var eventArgs = new StockAddEventArgs();
        eventArgs.SID = sid;
        eventArgs.Count = count;

        if (StockAddEvent != null)
            StockAddEvent(eventArgs);
    }

    /// <summary>
    /// Public and unchecked: it does no availability check and raises no events or statistics.
    /// Example: 5 held minus 8 stores 0, and the entry is removed. A negative count raises the
    /// value.
    /// </summary>
    public void RemoveFromStock(int sid, int count)
	{
        // Set min material value to 0
        this.sidAndCount[sid] = Mathf.Clamp(this.sidAndCount[sid] - count, 0, Int32.MaxValue);

        if (this.Consider(sid))
		{
			this.stockValue -= count;
		}
        // Dropping zero entries keeps spent sids out of GetStock results; a later read recreates a
        // zero entry.
        if (this.sidAndCount[sid] == 0)
        {
            sidAndCount.Remove(sid);
        }
	}

	/// <summary>
	/// Removes without checking availability, clamping each sid at zero, then fires OnStockUpdate
	/// once.
	/// </summary>
	public void RemoveAllFromStock(Dictionary<int, int> items)
	{
		foreach (KeyValuePair<int, int> keyValuePair in items)
		{
            RemoveFromStock(keyValuePair.Key, keyValuePair.Value);
		}
		if (Stock.OnStockUpdate != null)
		{
			Stock.OnStockUpdate();
		}

	}

    /// <summary>
    /// Raised for each gem take with the amount spent.
    /// </summary>
    private void CallGemsSpendEvent(int count) {
        if (Stock.OnHardSpendWithCount != null) {
            Stock.OnHardSpendWithCount(count);
        }        
    }

	private void CheckQuestAction(string controller, string _event, int sId, int count)
	{
		QuestManager.instance.CheckAction(controller, _event, sId, count, 0.5f);
	}

	/// <summary>
	/// Sets worldState before each parse and restores the caller's state at the end, so loading
	/// leaves the current world as it was. The island stock is read only outside friend worlds, and
	/// before the main stock.
	/// </summary>
	private void LoadStock()
	{
        #region Parse World State
        // Load global stock
        WorldState lastWorldState = WorldManager.instance.worldState;

        if (!WorldManager.instance.IsFriendWorld) {
            WorldManager.instance.worldState = WorldState.TREASURE_WORLD;

            JsonData treasureStock = SceneGameDataManager.instance.userCurrentWorldFile[WorldManager.instance.currentWorldName]["islandStock"];
            this.ParseStockData(treasureStock);
        }

        WorldManager.instance.worldState = WorldState.MAIN_WORLD;
        JsonData mainStock = SceneGameDataManager.instance.userJsonFile["stock"];
        this.ParseStockData(mainStock);

        // to return origin state
        WorldManager.instance.worldState = lastWorldState;
        #endregion

	}

	private void ParseStockData(JsonData stockData)
	{
		// Clear empties only the global dictionary; island entries already present are kept.
		this.sidAndCount.Clear();
		foreach (string text in stockData.Keys)
		{
            int materialId = int.Parse(text);
            // Values are parsed from the JSON text; a non-integer key or value makes int.Parse
            // throw and stops the load partway.
            int materialCount = int.Parse(stockData[text].ToString());
            this.sidAndCount[materialId] = materialCount;
            if (this.Consider(materialId))
            {
                this.stockValue += materialCount;
            }
        }
	}

	public void RefreshEnergyLimit()
	{
		// Takes the limit from the row of the levels model for the current level; UserManager
		// calls this after loading and after each level-up.
		int userLevel = UserManager.instance.userLevel;
		GameDataModel.LevelsDataModels model = GameData.GetModel<GameDataModel.LevelsDataModels>();

		int energyLimit = model.GetLevel(userLevel).EnergyLimit;
		this._energyLimit = energyLimit;
	}

	public static void SubscribeOnUpdate(Stock.stockDelegate method)
	{
		// Checking the invocation list first keeps a handler from being added twice and then
		// running twice per update. Delegate equality matches both the target object and the
		// method.
		if (!Stock.IsEventHandlerRegistered(method))
		{
			Stock.OnStockUpdate += method;
		}
	}

	public static void UnsubscribeOnUpdate(Stock.stockDelegate method)
	{
		if (Stock.IsEventHandlerRegistered(method))
		{

			Stock.OnStockUpdate -= method;
		}
	}

	/// <summary>
	/// Returns false when there are no subscribers or the handler is null, so a null handler is
	/// never added or removed.
	/// </summary>
	private static bool IsEventHandlerRegistered(Stock.stockDelegate searchDel)
	{
        return (Stock.OnStockUpdate != null && searchDel != null) &&
               ((System.Delegate)Stock.OnStockUpdate).GetInvocationList().Any<System.Delegate>((System.Delegate curDelegate) => curDelegate == searchDel);

    }

	public delegate void stockDelegate();

    public Dictionary<int, int> GetPlacedObjects()
    {

        // Filters the current world's decoded stock to sids found in any of these six object
        // models, copying their counts.
        GameDataModel.BuildingDataModels building = GameData.GetModel<GameDataModel.BuildingDataModels>();
        GameDataModel.WalkGoldenDataModel walkGolden = GameData.GetModel<GameDataModel.WalkGoldenDataModel>();
        GameDataModel.GoldenDataModel golden = GameData.GetModel<GameDataModel.GoldenDataModel>();
        GameDataModel.SingledecorDataModel singledecor = GameData.GetModel<GameDataModel.SingledecorDataModel>();
        GameDataModel.AnimalDataModel animal = GameData.GetModel<GameDataModel.AnimalDataModel>();
        GameDataModel.FoodPlantDataModel foodplant = GameData.GetModel<GameDataModel.FoodPlantDataModel>();

        Dictionary<int, int> placedObjectResult = new Dictionary<int, int>();
        Dictionary<int, int> stock = sidAndCount.GetStock();
        foreach (KeyValuePair<int, int> keyValuePair in stock)
        {
            int key = keyValuePair.Key;
            if (building.Contains(key)
                || walkGolden.Contains(key)
                || golden.Contains(key)
                || singledecor.Contains(key)
                || animal.Contains(key)
                || foodplant.Contains(key))
            {
                placedObjectResult.Add(key, keyValuePair.Value);
            }
        }
        return placedObjectResult;
    }

    /// <summary>
    /// Stores each count XORed with a key generated per instance, so raw dictionary values differ
    /// from counts, and every read and write applies the XOR. Non-currency sids go to the island
    /// dictionary while IsTreasureIslandWorld is true; otherwise they go to the global one.
    /// </summary>
    private class StockDictionary
    {
        public StockDictionary() {
            XORKey = KeyGenerator.GenerateXORKey();
        }

        /// <summary>
        /// Глобальный запасник, там где храняться гемы, оплата.
        /// </summary>
        private Dictionary<int, int> globalStock = new Dictionary<int, int>();

        /// <summary>
        /// Запасник острова
        /// </summary>
        private Dictionary<int, int> localStock = new Dictionary<int, int>();

        private int XORKey = -1;

        public int this[int key]
        {
            get
            {
                // A missing key is inserted as an encoded zero, so even reads grow the dictionary.
                if (WorldManager.instance.IsTreasureIslandWorld && !Stock.IsCurrency(key))
                {
                    if (localStock.ContainsKey(key))
                        return localStock[key] ^ XORKey;
                    else
                    {
                        localStock.Add(key, 0 ^ XORKey);
                        return 0;
                    }
                }
                else
                {
                    if (globalStock.ContainsKey(key))
                        return globalStock[key] ^ XORKey;
                    else
                    {
                        globalStock.Add(key, 0 ^ XORKey);
                        return 0;
                    }
                }
            }
            set
            {
                if (WorldManager.instance.IsTreasureIslandWorld && !Stock.IsCurrency(key))
                {
                    if (localStock.ContainsKey(key))
                        localStock[key] = value ^ XORKey;
                    else
                        localStock.Add(key, value ^ XORKey);
                }
                else
                {
                    if (globalStock.ContainsKey(key))
                        globalStock[key] = value ^ XORKey;
                    else
                        globalStock.Add(key, value ^ XORKey);
                }
            }
        }

        /// <summary>
        /// With encryptedStock true, the live dictionary with XORed values is returned, not a copy,
        /// so changing it changes the stock. Otherwise the result is a new dictionary of plain
        /// counts.
        /// </summary>
        public Dictionary<int, int> GetStock(bool encryptedStock = false) {
            Dictionary<int, int> localStock;
            if (WorldManager.instance.IsTreasureIslandWorld) {
                localStock = this.localStock;
            } else {                
                localStock = globalStock;
            }

            if (encryptedStock) {
                return localStock;
            }

            return EncodeStock(localStock);
        }

        public Dictionary<int, int> GetStockByWorldState() {
            Dictionary<int, int> localStock;
            if (WorldManager.instance.IsTreasureIslandWorld) {
                localStock = this.localStock;
            }
            else {
                localStock = globalStock;
            }

            return EncodeStock(localStock);
        }

        /// <summary>
        /// XOR with the same key undoes itself, so a stored v^k becomes v, and the result holds
        /// plain counts.
        /// </summary>
        private Dictionary<int, int> EncodeStock(Dictionary<int, int> stock) {
            var decodedResult = new Dictionary<int, int>();
            int key;
            int value;

            foreach (var pair in stock) {
                key = pair.Key;
                value = pair.Value ^ XORKey;
                decodedResult.Add(key, value);
            }

            return decodedResult;
        }

        public bool ContainsKey(int key)
        {
            // Currency sids report true even when absent, so callers go on to read them through
            // the indexer, which returns 0.
            return (localStock.ContainsKey(key) && WorldManager.instance.IsTreasureIslandWorld ||
                    globalStock.ContainsKey(key) && !WorldManager.instance.IsTreasureIslandWorld ||
                    Stock.IsCurrency(key));
        }

        public void Clear()
        {
            globalStock.Clear();
        }

        /// <summary>
        /// Removes only from the dictionary of the current world.
        /// </summary>
        public void Remove(int key)
        {
            Dictionary<int, int> localStock;
            if (WorldManager.instance.IsTreasureIslandWorld)
            {
                localStock = this.localStock;
            }
            else
            {
                localStock = globalStock;
            }
            localStock.Remove(key);
        }
    }
}
