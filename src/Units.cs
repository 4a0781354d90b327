/*
 * Builds and drives the per-unit game logic: swapping a placed unit for a new one, the
 * serializable UnitData record, a timed tip dialog, remaining-time calculations, and a family of
 * states that each unit moves through. Every state derives from UnitSimpleState, shares the unit
 * and its UnitData with it, and moves on by calling GoToNextState, which persists the unit through
 * WorldManager and then calls the next state's Go. UnitData fields are reused as state-specific
 * counters. crafted holds an end timestamp in Unix seconds, with 0 meaning "not started". upgrade
 * and capacity hold per-state counts or flags. Producing states count time by incrementing a local
 * clock on each Timer tick and resync it from UnixTime whenever server time syncs.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using CustomLogger;

public static class UpdateUnitsSpawner
{
	/// <summary>
	/// Loads the prefab for newUnitSid first and does the swap only in the load callback, so the
	/// old unit stays in place until the new prefab is available.
	/// </summary>
	public static void ChangeUnit<T>(int newUnitSid, Unit oldUnit, Action<T> returnedUnit = null) where T : Unit
	{
		PrefabsManager.instance.TryLoadUnit(newUnitSid, () => SetNewUnit(newUnitSid, oldUnit, returnedUnit));
	
	}
	private static void SetNewUnit<T>(int unitSid, Unit oldUnit, Action<T> returnedUnit) where T : Unit
	{
		// Read the old data before deletion, because DeleteOldUnit destroys the old unit's object.
		var oldUnitData = oldUnit.unitData;
		DeleteOldUnit(oldUnit);
		var obj = UnityEngine.Object.Instantiate(PrefabsManager.instance.GetUnit(unitSid));
		var newUnit = obj.GetComponentInChildren<T>();
		var replace = newUnit.replace;
		replace.fromShopOrStock = false;
		// Ids come from a shared counter on UnitsManager that is bumped before use, so the new
		// unit gets the next unused id rather than reusing the old one's.
		UnitsManager.instance.id++;
		var newUnitId = UnitsManager.instance.id;
		// Only the grid position is carried over. Rotation, level, upgrade, crafted and capacity
		// start at their defaults of 0, and extraInfo starts empty.
		var newUnitData = new UnitData
		{
			sid = unitSid.ToString(),
			id = newUnitId,
			x = oldUnitData.x,
			z = oldUnitData.z,
			extraInfo = new List<string>()
		};

		// Registers the data in the world first, then places the object with that same data, then
		// claims its cells and rebuilds the path grid so pathing sees the new footprint.
		WorldManager.instance.AddUnitData(Island.CurrentIsland.name, newUnitData);
		Island.CurrentIsland.PlaceOnIsland(obj, newUnitData);
		replace.TakePlaceOnIsland();
		Island.CurrentIsland.UpdatePathGrid();

		var worldManagerHelper = WorldManager.instance.helper;
		// Records the new unit under its island and id as a pending change.
		worldManagerHelper.AddToCurrentChanges(replace.unitIsland.islandName, newUnitId.ToString(), newUnitData);

		// The caller's callback receives the new component only after placement, so it can rely on
		// the unit being on the island.
		if(returnedUnit != null)
			returnedUnit(newUnit);

		ParticleManager.instance.GenerateParticle(ParticleType.LightAir, newUnit.transform, Vector3.down*0.5f, 5);
	}
	public static void DeleteOldUnit(Unit unit)
	{
		// Removes the unit from the world records, then immediately destroys the parent
		// GameObject, which holds the unit component as a child.
		WorldManager.instance.DestroyUnit(unit.replace);

		UnityEngine.Object.DestroyImmediate(unit.transform.parent.gameObject);
	}
}
[Serializable]
public class UnitData
{
	public UnitData()
	{

	}
	/// <summary>
	/// The extraInfo list is copied into a new list, so later edits to either list do not affect
	/// the other. A null extraInfo throws here.
	/// </summary>
	public UnitData(string sid, int id, int x, int z, int rotation, int level, int upgrade, int crafted, List<string> extraInfo, int capacity)
	{
		this.sid = sid;
		this.id = id;
		this.x = x;
		this.z = z;
		this.rotation = rotation;
		this.level = level;
		this.upgrade = upgrade;
		this.crafted = crafted;
		this.extraInfo = new List<string>(extraInfo);
		this.capacity = capacity;
	}

	public string sid { get; set; }
	public int id { get; set; }
	public int x { get; set; }
	public int z { get; set; }
	public int rotation { get; set; }
	public int level { get; set; }
	public int upgrade { get; set; }
	public int crafted { get; set; }
	public List<string> extraInfo { get; set; }
	public int capacity { get; set; }
}
/// <summary>
/// Tip dialog that follows DialogSpawn for a set number of seconds and then asks its UnitTipWindow
/// to close. It reports back to the owner through the released and position delegates.
/// </summary>
public class UnitDialogBox : MonoBehaviour
{
    public Vector3 DialogSpawn;
    public GameObject DialogPrefab;

    //should be initialized in executing scope;
    public System.Action<UnitDialogBox> released;
    public Action<UnitDialogBox, Vector3> position;

    /// <summary>
    /// During his life time keeps dialog alive. If under false, someone should be destroy the current instance. 
    /// Dialog can't be inited again, if one exists.
    /// Sets to false in destroyHandle method.
    /// </summary>
    [HideInInspector]
    public bool IsInited;

    private UnitTipWindow tipWnd;
    private bool isOn;
    private float time = 3 ;
    /// <summary>
    /// position must already be assigned, because it is invoked here before anything else.
    /// Subscribing to the window's DestroyEvent is what lets kill() run when the window finally
    /// goes away.
    /// </summary>
    public virtual void Initialize(GameObject obj, string text, float time = 3)
    {
        this.time = time;
        IsInited = true;
        position(this, transform.position);
        tipWnd = obj.GetComponentInChildren<UnitTipWindow>();
        tipWnd.SetText(text);
        tipWnd.DestroyEvent += destroyHandle;
        isOn = true;
    }
    private System.Collections.IEnumerator update()
    {
        Debug.Log("t " + time);
		while (time > 0)
        {
            Debug.Log("d "+Time.deltaTime);
			time -= Time.deltaTime;
            var pos = DialogSpawn;
            Debug.Log(pos);
            position(this, pos);
            yield return null;
        }
        //On delay time has expired finish the tip's life time.
        tipWnd.StartKill();
    }
    /// <summary>
    /// Counts time down by frame delta and repositions the dialog each frame. On the first frame
    /// with time at or below 0 it clears isOn, so StartKill is requested only once. For example,
    /// with time 3 at 60 fps it runs about 180 frames.
    /// </summary>
    public void Update()
    {
        if (!isOn)
            return;
        if (time > 0)
        {
            time -= Time.deltaTime;
            Vector3 pos = DialogSpawn;
            position(this, pos);
        }
        else
        {
            isOn = false;
            tipWnd.StartKill();
        }
    }
    /// <summary>
    /// Can be called before Initialize or after the window has gone, so the window is checked for
    /// null first.
    /// </summary>
    public void KillDialogManually()
    {
        if(tipWnd != null)
            tipWnd.StartKill();
    }
    private void destroyHandle(System.Object sender, EventArgs e)
    {
        kill();
    }
    /// <summary>
    /// Runs only from the window's destroy event. It clears IsInited so a new dialog may be
    /// initialised, then hands this instance back through released.
    /// </summary>
    private void kill()
    {
        IsInited = false;
        released(this);
    }
}
public static class UnitExtensions
{
    private delegate int GetLeftTimeForCurrentRecipeDelegate(Unit unit);
    private static bool getLeftTimeForCurrentRecipe = false;
    private static bool first = false;
    /// <summary>
    /// Read once when the class is first used, so GameData.instance and its jsonData must be loaded
    /// before any UnitExtensions call.
    /// </summary>
    private static readonly LitJson.JsonData Data = GameData.instance.jsonData;
    /// <summary>
    /// Chooses a calculation from the unit's crafted type and returns seconds left, which can be
    /// negative once the end time has passed.
    /// </summary>
    public static int GetLeftTimeForCurrentRecipe(Unit unit)
    {
        var getLeftTimeForCurrentRecipe = ChooseLeftTimeAlghoritm(unit);
        return getLeftTimeForCurrentRecipe(unit);
    }

    /// <summary>
    /// Treats crafted as an absolute end timestamp. For example, crafted 5000 and now 4800 gives
    /// 200.
    /// </summary>
    private static int SingleGetLeftTimeForCurrentRecipe(Unit unit)
    {
        var endTime = unit.crafted;
        var nowTime = UnixTime.instance.GetNowTime();
        var res = endTime - nowTime;
        
        return res;
    }
    /// <summary>
    /// Subtracts the time elapsed since crafted from the recipe duration found under crafting in
    /// the game data.
    /// </summary>
    private static int RecipeGetLeftTimeForCurrentRecipe(Unit unit)
    {
        var endTime = unit.crafted;
        var nowTime = UnixTime.instance.GetNowTime();
        var startDiff = nowTime - endTime;
        var fullDuration = GetCraftedDurations(unit);
        int x = GetTimeLeft(fullDuration, startDiff);
        getLeftTimeForCurrentRecipe = true;
        return x;

    }
    private static int GetTimeLeft(int dur, int startDiff)
    {
        first = true;
        return dur - startDiff;
    }
    /// <summary>
    /// Returns 0 when the recipe key or its "time" entry is absent. A present but non-numeric time
    /// makes int.Parse throw.
    /// </summary>
    private static int GetTimeFromExtraInfo(LitJson.JsonData craftingData, string extraInfo)
    {
        if (!craftingData.Keys.Contains(extraInfo))
            return 0;
        var obj = craftingData[extraInfo];
        if (!obj.Keys.Contains("time"))
            return 0;

        var durString = obj["time"].ToString();
        var duration = int.Parse(durString);
        return duration;
    }
    private static int GetCraftedDurations(Unit unit)
    {
        var craftingData = Data["crafting"]; 
        return GetTimeFromExtraInfo(craftingData, unit.ExtraInfo);
    }
    /// <summary>
    /// Looks up the tm and cm values for the unit's storage sid at level index unitLevel - 1, so
    /// level 1 reads index 0. Both must parse as integers.
    /// </summary>
    private static int GetTimeForProductOneItem(Unit unit)
    {
        var sid = unit.sid;
        var lvlIndex = unit.unitLevel - 1;
        var capacity = unit.capacity;
        var crafted = unit.crafted; 

        var tmKey = "storage/" + sid + "/devel/req/" + lvlIndex + "/tm";
        var JsonData = IAPSystem.UnitTest.App.GetTokenData(Data, tmKey);
        var l = JsonData.ToString();
        var tm = int.Parse(l); //tempo value

        var cmKey = "storage/" + sid + "/devel/req/" + lvlIndex + "/cm";
        var cmJsonData = IAPSystem.UnitTest.App.GetTokenData(Data, cmKey);
        var cmStr = cmJsonData.ToString();
        var cm = int.Parse(cmStr); //tempo multiplicator
        // Integer division gives seconds per item. For example, tm 60 and cm 4 give 15, and with
        // capacity 3 the end is crafted + 45.
        var remainder = tm/cm;

        var x = crafted + remainder*capacity; //capacity - count of collecting all planted material
        var now = UnixTime.instance.GetNowTime();
        var timeLeft = x - now;
        return timeLeft;
    }

    /// <summary>
    /// The None type leaves the delegate null. Any value outside the four handled ones throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static GetLeftTimeForCurrentRecipeDelegate ChooseLeftTimeAlghoritm(Unit unit)
    {
        GetLeftTimeForCurrentRecipeDelegate getLeftTimeForCurrentRecipe = null;
        switch (unit.GetCraftedType())
        {
            case Unit.UnitCratedType.Recipe:
                getLeftTimeForCurrentRecipe = RecipeGetLeftTimeForCurrentRecipe;
                break;
            case Unit.UnitCratedType.Single:
                getLeftTimeForCurrentRecipe = SingleGetLeftTimeForCurrentRecipe;
                break;
            case Unit.UnitCratedType.Mining:
                getLeftTimeForCurrentRecipe = GetTimeForProductOneItem;
                break;
            case Unit.UnitCratedType.None:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return getLeftTimeForCurrentRecipe;
    }
}
/// <summary>
/// Construction steps through the levels in develData.Obj. capacity == 1 marks a finished step that
/// still waits for the player's confirmation.
/// </summary>
public class UnitConstructState : UnitSimpleState
{
    private readonly GameDataModel.DevelData _develData;
    private readonly Animator _animator;

    private const float markDeltaYPos = 0.6f;

    public UnitConstructState(Unit unit, GameDataModel.DevelData develData, Animator animator)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");
        if (develData == null) throw new ArgumentNullException("develData is null");

        _unit = unit;
        _unitData = unit.unitData;
        _develData = develData;
        _animator = animator;
    }
    public override void Go()
    {
        base.Go();
        // Trace with Obj.Count 3: level 2 and capacity 0 shows a notification. After Upgrade,
        // level 3 and capacity 1 shows the check mark. After Click, capacity 0 makes level equal
        // the count, so the unit moves to NextStates[0].
        _unit.openProductLevel = _develData.Obj.Count;
        _animator.SetInteger("Level", _unitData.level);
        _unit.HideNotification();
        if (_unitData.level == _develData.Obj.Count && _unitData.capacity != 1)
        {
            GoToNextState(NextStates[0]);
        }
        else if (_unitData.capacity == 1)
        {
            SetCheckMark();
        }
        else
        {
            _unit.CreateNotification(string.Empty);
        }
    }
    public override void Click()
    {
        // Confirming a step consumes the confirm mark, clears the flag, saves, and re-runs Go,
        // which either finishes construction or shows the notification for the next step.
        if (_unitData.capacity == 1)
        {
            var constructConfirm = _unit.transform.GetComponentInChildren<ConstructConfirm>();
            if (constructConfirm != null)
                constructConfirm.Take(_develData, _unitData.level);
            _unitData.capacity = 0;
            WorldManager.instance.UpdateUnit(_unit.replace.unitIsland.name, _unit);

            Go();
        }
        else
        {
            // Otherwise the construct window is queued with the unit, the develop data and Upgrade
            // as its onUpgrade callback.
            var hashTable = new System.Collections.Hashtable();
            hashTable.Add("target", _unit);
            hashTable.Add("data", _develData);

            Action onUpgradeCallback = Upgrade;
            hashTable.Add("onUpgrade", onUpgradeCallback);

            WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.Normal, hashTable);
        }
    }
    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.Upgrade;
    }
    /// <summary>
    /// Raises the level and sets the confirmation flag before Go, so Go shows the check mark. The
    /// unit is saved after that.
    /// </summary>
    private void Upgrade()
    {
        _unitData.level++;
        _unitData.capacity = 1;
        Go();
        WorldManager.instance.UpdateUnit(_unit.replace.unitIsland.name, _unit);
    }
    private void SetCheckMark()
    {
        var mark = UnityEngine.Object.Instantiate(PrefabsManager.instance.constructConfirm);
        mark.transform.parent = _unit.transform;
        // The mark is placed above the unit at 1.6 times its collider height, in local space under
        // the unit.
        var deltaY = _unit.GetComponent<Collider>().bounds.size.y * 1.6f;
        mark.transform.localPosition = new Vector3(0, deltaY, 0);
        mark.transform.localEulerAngles = Vector3.zero;

        var sprites = mark.GetComponentsInChildren<SpriteRenderer>();
        // Non-cloud sprites are lifted by the unit's own sortingOrder plus 2, so the mark draws
        // above the unit.
        foreach (var sprite in sprites)
        {
            if (!Cloud.CheckCloud(sprite))
                sprite.sortingOrder = _unit.GetComponent<SpriteRenderer>().sortingOrder + sprite.sortingOrder + 2;
        }

        //previously confirm sprite was in the root unit with replace new, and its rendereres sotring orders had been updating automaticaly 
        mark.GetComponent<ConstructConfirm>().Initialization(0);
    }
}
public class UnitDeathState : UnitSimpleState
{
    public UnitDeathState(Unit unit)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");

        _unit = unit;
    }
    /// <summary>
    /// Entering this state removes the unit immediately through its Replace component.
    /// </summary>
    public override void Go()
    {
        base.Go();
        var replace = _unit.GetComponent<Replace>();
        replace.FreeAfterDelete();
        replace.DeleteUnit();
    }
    public override void Click()
    {

    }
    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.None;
    }
}
public class UnitFriendWorldState : UnitSimpleState
{
    private readonly string _treasure;
    /// <summary>
    /// Set on the first successful collect, so a friend-world bonus can be taken only once per
    /// state instance.
    /// </summary>
    private bool isCollect;

    public UnitFriendWorldState(Unit unit, UnitData unitData, string treasure)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");
        if (unitData == null) throw new ArgumentNullException("unitData is null");

        _unit = unit;
        _unitData = unitData;
        _treasure = treasure;
    }


    public override void Go()
    {
        base.Go();
        _unit.CreateFriendBonus(_treasure);
    }
    public override void Click()
    {
        if (isCollect)
        {
            return;
        }

        // When the guest action check fails, a purchase window opens and nothing is collected or
        // marked.
        bool result = Stock.instance.CheckGuestAction();
        if (result == false)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(180);
            return;
        }

        _unit.HideNotification();
        isCollect = true;
        Dictionary<int, int> reward = new Dictionary<int, int>();
        // Generates the treasure into reward, adds it to the stock, shows it over the unit, and
        // only then records the guest action.
        TreasuresManager.instance.Generate(_treasure, true, ref reward, TreasuresManager.TreasureType.SIMPLE);
        Stock.instance.AddAll(reward);
        MakeRewardVisulaEffect(reward);
        Stock.instance.MakeGuestAction();
    }

    private void MakeRewardVisulaEffect(Dictionary<int, int> reward)
    {
        BonusItem materialIco = NGUITools.AddChild(_unit.gameObject, PrefabsManager.instance.bonusItem).GetComponent<BonusItem>();
        materialIco.SetPos(_unit.gameObject);
        materialIco.MakeBonus(reward);
    }
    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.None;
    }
}
public class UnitHarvestState : UnitSimpleState
{
    private readonly string _treasure;
    private readonly TreasuresManager _treasures;
    private BonusItem _materialIco;
    private Dictionary<int, int> _reward;

    public UnitHarvestState(Unit unit, UnitData unitData, string treasure)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");
        if (unitData == null) throw new ArgumentNullException("unitData is null");

        _unit = unit;
        _unitData = unitData;
        _treasures = TreasuresManager.instance;
        _treasure = treasure;
        _reward = new Dictionary<int, int>();
    }
    /// <summary>
    /// upgrade = 1 marks a harvest as pending. The reward is generated once here and kept until
    /// Click.
    /// </summary>
    public override void Go()
    {
        base.Go();
        _unitData.upgrade = 1;

        _treasures.Generate(_treasure, false, ref _reward, TreasuresManager.TreasureType.SIMPLE);

        if (_reward.Keys.Count > 0)
        {
            var icoObj = NGUITools.AddChild(_unit.gameObject, PrefabsManager.instance.bonusItem);
            _materialIco = icoObj.GetComponent<BonusItem>();
            // The icon shows only the first material in the reward, although Click grants all of
            // them.
            _materialIco.Create(_unit, _reward.First().Key);
            _materialIco.SetPos(_unit.gameObject);
        }
    }
    /// <summary>
    /// Does nothing when the reward is empty. Otherwise it grants the reward, clears it, resets the
    /// upgrade flag, and moves to NextStates[0].
    /// </summary>
    public override void Click()
    {
        if (_reward.Keys.Count > 0)
        {
            Stock.instance.AddAll(_reward);

            _materialIco.MakeBonus(_reward);
            _reward.Clear();
            _unitData.upgrade = 0;

            GoToNextState(NextStates[0]);
        }
    }

    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.NeedCollect;
    }
}
public class UnitIdleState : UnitSimpleState
{ 
    public UnitIdleState(Unit unit)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");

        _unit = unit;
    }
    public override void Click()
    {
        
    }
    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.None;
    }

}
/// <summary>
/// Mining stores finished items in upgrade, up to _maxCapacity, with crafted as the end time of the
/// item in progress. Each item yields _outMaterialSidAndCount multiplied by the item count.
/// </summary>
public class UnitMiningState : UnitSimpleState
{
    private readonly DictInt_Int _outMaterialSidAndCount;
    private readonly int _maxCapacity;
    private readonly int _time;
    private readonly UnixTime _unixTime;
    private int _currentProductionTime;
    private BonusItem _materialIco;
    private Animator _animator;

    public UnitMiningState(Unit unit, UnitData unitData, DictInt_Int outMaterialSidAndCount, int maxCapacity, int time, Animator animator)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");

        _unit = unit;
        _unitData = unitData;
        _maxCapacity = maxCapacity;
        _outMaterialSidAndCount = outMaterialSidAndCount;
        _time = time;
        _animator = animator;
        _unixTime = UnixTime.instance;
    }

    public override void Go()
    {
        base.Go();
        _animator.SetInteger("Level", _unitData.level);
        var nowTime = _unixTime.GetNowTime();
        // Catches up on items finished while the game was not running. For example, with crafted
        // 1000, now 1250 and _time 100, 250 / 100 = 2, so upgrade grows by 2, clamped to
        // 0.._maxCapacity.
        if (nowTime > _unitData.crafted && _unitData.crafted != 0)
        {
            var capacityTimeRemainder = nowTime - _unitData.crafted;
            var capacityIterationCount = Mathf.Floor(capacityTimeRemainder / _time);
            _unitData.upgrade = (int)Mathf.Clamp(_unitData.upgrade + capacityIterationCount, 0f, _maxCapacity);
        }
        StartCraftIteration();
        UnixTime.OnServerTimeSync += RefreshTime;
    }
    /// <summary>
    /// When the local clock reaches crafted, one item is added and the next iteration starts with a
    /// fresh end time, because crafted is zeroed first.
    /// </summary>
    private void OnTick()
    {
        if (ReleaseIfUnitDestroyed())
            return;
        if (_currentProductionTime < _unitData.crafted)
        {
            _currentProductionTime++;
        }
        else
        {
            _unitData.crafted = 0;
            _unitData.upgrade++;
            StartCraftIteration();
        }
    }
    private void RefreshTime()
    {
        if (ReleaseIfUnitDestroyed())
            return;
        _currentProductionTime = _unixTime.GetNowTime();
    }
    /// <summary>
    /// A destroyed unit keeps no handlers: both are removed, and the caller returns.
    /// </summary>
    private bool ReleaseIfUnitDestroyed()
    {
        if (_unit != null)
            return false;
        Timer.OnTick -= OnTick;
        UnixTime.OnServerTimeSync -= RefreshTime;
        return true;
    }
    /// <summary>
    /// Below capacity, it keeps any existing end time or sets a new one of now + _time, and ensures
    /// the tick handler is registered once. At capacity, it stops ticking and pins upgrade to the
    /// maximum.
    /// </summary>
    private void StartCraftIteration()
    {
        RefreshTime();
        if (_unitData.upgrade < _maxCapacity)
        {
            _unitData.crafted = _unitData.crafted == 0 ? _time + _unixTime.GetNowTime() : _unitData.crafted;
            if (!Timer.IsEventHandlerRegistered(OnTick))
                Timer.OnTick += OnTick;
        }
        else
        {
            if (Timer.IsEventHandlerRegistered(OnTick))
                Timer.OnTick -= OnTick;
            _unitData.upgrade = _maxCapacity;
        }

        if (_unitData.upgrade > 0)
        {
            SetRewardMaterialIco();
        }

		WorldManager.instance.UpdateUnit(_unit.replace.unitIsland.name, _unit);
	}
    public override void Click()
    {
        // Taking the output computes the reward from the current count before resetting upgrade
        // and crafted, then restarts production and removes the icon.
        Func<Dictionary<int, int>> onTake = () =>
        { 
            var reward = CalculateReward();

            _unitData.upgrade = 0;
            _unitData.crafted = 0;

            StartCraftIteration();

            if (_materialIco != null)
            {
                UnityEngine.Object.DestroyImmediate(_materialIco.gameObject);
            }
            return reward;
        };
        Func<int> calculation = () => { return _unitData.upgrade; };
        // Before production has an end time, the rest time falls back to a full _time.
        Func<int> calcRestTime = () =>
        {
            var restTime = _unitData.crafted - _currentProductionTime;
            return restTime > 0 ? restTime : _time;
        };

        System.Collections.Hashtable hashTable = new System.Collections.Hashtable
        {
            { "onTake", onTake },
            { "unitData", _unitData },
            { "calculateCraftedItems", calculation },
            { "calculateRestTime", calcRestTime }

        };

        WindowManager.instance.AddWindowToQueue(WindowUtility.miningWindow, WindowPriority.Normal, hashTable);

    }

    /// <summary>
    /// Each output material amount is multiplied by the stored item count. For example, {5: 2} with
    /// upgrade 3 gives {5: 6}.
    /// </summary>
    private Dictionary<int, int> CalculateReward()
    {
        var reward = new Dictionary<int, int>();

        var multiplicator = _unitData.upgrade;
        foreach (var materialValue in _outMaterialSidAndCount) // Calculate max resources, grown up to now.
        {
            reward.Add(materialValue.Key, materialValue.Value * multiplicator);
		}

        return reward;
    }

    /// <summary>
    /// Created at most once. The icon uses the first output material.
    /// </summary>
    private void SetRewardMaterialIco()
    {
        if (_materialIco != null)
            return;

		var icoObj = NGUITools.AddChild(_unit.gameObject, PrefabsManager.instance.bonusItem);
        _materialIco = icoObj.GetComponent<BonusItem>();
        _materialIco.Create(_unit, _outMaterialSidAndCount.Keys.First());
        _materialIco.SetPos(_unit.gameObject);
    }
    protected override void ChnageUnitState()
    {
    }
}
/// <summary>
/// Each completed production raises capacity by one and goes to NextStates[0]. Once capacity
/// reaches _capacity, it goes to NextStates[1] instead. The state passed in as nextState is not
/// used.
/// </summary>
public class UnitProductCapacityState : UnitProductState
{
    private readonly int _capacity;
    public UnitProductCapacityState(Unit unit, UnitData unitData, int productionTime, int speedUpCurrency, int SpeedUpPrice, int capacity)
        : base(unit, unitData, productionTime, speedUpCurrency, SpeedUpPrice)
    {
        _capacity = capacity;
    }
    public override void Go()
    {
        // base.Go registers the timers first. When capacity is already full, the immediate
        // transition removes them again through UnitProductState.GoToNextState.
        base.Go();
        if (_unitData.capacity >= _capacity)
        {
            GoToNextState(NextStates[1]);
        }
    }
    protected override void GoToNextState(UnitSimpleState nextState)
    {
        if (_unitData.capacity >= _capacity)
        {
            base.GoToNextState(NextStates[1]);
        }
        else
        {
            _unitData.capacity++;
            base.GoToNextState(NextStates[0]);
        }
    }
}
public class UnitProductState : UnitSimpleState
{
    private readonly int _productionTime;
    private readonly int _speedUpCurrency;
    private readonly int _speedUpPrice;
    private readonly UnixTime _unixTime;
    private int _currentProductionTime;

    public UnitProductState(Unit unit, UnitData unitData, int productionTime, int speedUpCurrency, int SpeedUpPrice)
    {
        if (unit == null) throw new ArgumentNullException("unit is null");
        if (unitData == null) throw new ArgumentNullException("unitData is null");

        _unit = unit;
        _unitData = unitData;
        _productionTime = productionTime;
        _speedUpCurrency = speedUpCurrency;
        _speedUpPrice = SpeedUpPrice;
        _unixTime = UnixTime.instance;
    }

    /// <summary>
    /// crafted is the end timestamp. It is set only when it is 0, so a restored unit keeps its
    /// saved end time.
    /// </summary>
    public override void Go()
    {
        base.Go();
        if (_unitData.crafted == 0)
        {
            _unitData.crafted = _productionTime + _unixTime.GetNowTime();
        }
        RefreshTime();
        UnixTime.OnServerTimeSync += RefreshTime;

        if (!Timer.IsEventHandlerRegistered(OnTick))
            Timer.OnTick += OnTick;
    }

    /// <summary>
    /// Unhooks both handlers and clears crafted before the base transition, so the next production
    /// starts with a fresh end time.
    /// </summary>
    protected override void GoToNextState(UnitSimpleState nextState)
    {
        if (Timer.IsEventHandlerRegistered(OnTick))
            Timer.OnTick -= OnTick;
        UnixTime.OnServerTimeSync -= RefreshTime;
        _unitData.crafted = 0;
        base.GoToNextState(nextState);
    }
    public override void Click()
    {
		WindowManagerHelper wmh = new WindowManagerHelper();
        // The speed window gets the start time (crafted - _productionTime), the end time, and
        // SpeedUp as its callback.
        wmh.OpenSpeedWindowExtended(_unitData.crafted - _productionTime, _unitData.crafted, SpeedUp);

		DebugLogger.Log(null, "UnitProductState clicked. Time: " + TimeConverter.timeToString(_unitData.crafted - _currentProductionTime));
    }
    protected override void ChnageUnitState()
    {
        _unit.unitState = Unit.UnitState.Product;
    }
    /// <summary>
    /// _currentProductionTime advances one unit per timer tick, starting from the UnixTime sync,
    /// until it reaches crafted.
    /// </summary>
    private void OnTick()
    {
        if (_currentProductionTime < _unitData.crafted)
        {
            _currentProductionTime++;
        }
        else
        {
            GoToNextState(NextStates[0]);
        }
    }
    private void RefreshTime()
    {
        _currentProductionTime = _unixTime.GetNowTime();
    }
    /// <summary>
    /// Zeroing crafted makes the next OnTick see the clock at or past the end and complete
    /// production.
    /// </summary>
    private void SpeedUp()
    {
        _unitData.crafted = 0;
    }
}
/// <summary>
/// Base for unit states. Go applies the state's unitState through ChnageUnitState. Subclasses call
/// GoToNextState to move on, picking from NextStates, which the owner must fill.
/// </summary>
public abstract class UnitSimpleState
{
    protected UnitData _unitData;
    protected Unit _unit;
    public List<UnitSimpleState> NextStates { get; set; }
    public event Action<UnitSimpleState> StateChanged;

    public virtual void Go()
    {
        ChnageUnitState();
    }
    protected virtual void GoToNextState(UnitSimpleState nextState)
    {
        // Subscribers are notified even when NextStates is null and no transition happens.
        FireStateChanged(nextState);
        if (NextStates == null)
        {
            DebugLogger.Log(null, "Next state is null");
            return;
        }
        // The unit is saved before entering the next state. It is saved again after Go unless that
        // state set unitState to None.
        WorldManager.instance.UpdateUnit(_unit.replace.unitIsland.name, _unit);
        nextState.Go();
        if (_unit.unitState != Unit.UnitState.None)
        {
            WorldManager.instance.UpdateUnit(_unit.replace.unitIsland.name, _unit);
        }
    }
    private void FireStateChanged(UnitSimpleState nextState)
    {
        var handler = StateChanged;
        if (handler != null) handler(nextState);
    }
    public abstract void Click();
    protected abstract void ChnageUnitState();
}
