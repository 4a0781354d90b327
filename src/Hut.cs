/*
 * Runs a hut through its build levels and then keeps the bears tied to it. Upgrade shows a confirm
 * marker while a build is pending, and Collect then raises the level and pays that level's reward.
 * Once the hut is at its top level, Collect instead empties the bears' harvest slots into the
 * stock. The replace ids of the hut's bears are saved as a JSON list in unitData.extraInfo[0];
 * after all units load they are read back, and any missing non-donate bear the player's level
 * allows is created. Bear death, bear data updates and spawn position requests arrive as
 * BearMechanicsObserver events, which OnDestroy unsubscribes together with the timer and level-up
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bears;
using GameDataModel;
using Newtonsoft.Json;
using UnityEngine;

public class Hut : Unit
{
    /// <summary>
    /// Inspector values used only by the parameterless AddBear and RemoveBear: the order slot of
    /// the bear to add and the replace id of the bear to remove.
    /// </summary>
    [Header("Add bear")]
    [SerializeField] private int numberInOrder;
    [Header("Remove bear")]
    [SerializeField] private int removeBearReplaceId;
    /// <summary>
    /// Half-widths of the zone GetClosedZone builds around the hut cell; with freeZoneX = 1 and
    /// freeZoneY = 2 the zone is 3 by 5, or 15 cells.
    /// </summary>
    [Header("Free area above the hut. Important for bear spawning")]
    [SerializeField] private int freeZoneX;
    [SerializeField] private int freeZoneY;

    private BearMechanicsObserver _bearMechanicsObserver;
    private WorldManager _worldManager;
    private UnitsManager _unitsManager;
    private BearPathService _bearPathService;
    private HutData _hutData;
    private List<Bear> _bears;
    
    /// <summary>
    /// Shown by SetLastCraftedMaterialIco while any bear has a harvest slot; while it is visible,
    /// Clicked collects instead of opening a window.
    /// </summary>
    private BonusItem _bonusItem;

    /// <summary>
    /// Material sid set by Help and passed once to the bear window by OpenWindow, which then resets
    /// it to 0.
    /// </summary>
    private int _sidToSearchInWindow;
    private const int donateBearSid = 345;

    private Animator animator;
    /// <summary>
    /// Sprite rect height in pixels; Upgrade uses it to place the confirm marker, and
    /// LazySampleUpdate refreshes it.
    /// </summary>
    private float _spriteHeight;

    public void AddBear()
    {
        AddBear(numberInOrder);
    }
    
    public void RemoveBear()
    {
        RemoveBearFromBearList(removeBearReplaceId);
    }

    /// <summary>
    /// Bears are matched by unitData.id, the same value SaveBears writes and LoadBears looks up
    /// through FindById.
    /// </summary>
    public List<int> BearsIds => _bears
        .Select(b => b.unitData.id)
        .ToList();

    public override void Start()
    {
        _worldManager = WorldManager.instance;
        _unitsManager = UnitsManager.instance;
        _bearPathService = BearPathService.Instance;
        _bearMechanicsObserver = BearMechanicsObserver.Instance;
        
        animator = GetComponent<Animator>();
        _hutData = GameData.GetModel<HutDataModel>().GetHut(sid);
        
        _bears = new List<Bear>();
        
        _bearMechanicsObserver.SubscribeHut(this);

        _bonusItem = NGUITools.AddChild(gameObject, PrefabsManager.instance.bonusItem).GetComponent<BonusItem>();
        _bonusItem.SetPos(gameObject);
        NGUITools.SetActive(_bonusItem.gameObject, false);
        
        UserManager.UserLvlUp += UnlockBearByLevel;
        
        // Removing the handler before adding it keeps a single subscription even if Start runs
        // again on this object.
        _unitsManager.InvokedOnAllUnitsLoad -= OnAllUnitsLoad;
        _unitsManager.InvokedOnAllUnitsLoad += OnAllUnitsLoad;
        
        _bearMechanicsObserver.BearDie += RemoveBearFromBearList;
        _bearMechanicsObserver.BearNeedsUpdate += OnBearNeedsUpdate;
        _bearMechanicsObserver.HutPositionRequired += OnHutPositionRequired;
        
        // One build level per Req entry; openProductLevel is set to the same value, so a construct
        // notification appears at every level below the top one.
        maxLevel = _hutData.Devel.Req.Count;
        openProductLevel = maxLevel;
        animator.SetInteger("Level", unitLevel);
        _spriteHeight = GetComponent<SpriteRenderer>().sprite.rect.height;

        // Restores the pending-construction marker when the hut is loaded with a nonzero upgrade;
        // with upgrade at 0 it does nothing.
        Upgrade();
    }

    protected override void Upgrade()
    {
        // A nonzero upgrade means a build step is waiting to be collected; the state is set to
        // NeedCollect so the next click goes to Collect.
        if (upgrade != 0)
        {
            base.Upgrade();
            HideNotification();
            TopPanelBridge.UIPanel.Refresh();

            unitState = UnitState.NeedCollect;

            GameObject confirmClone = Instantiate(PrefabsManager.instance.constructConfirm);

            confirmClone.transform.parent = transform;
            
            // Converts the pixel height to a local offset at 90 percent of the sprite; a 200-pixel
            // sprite gives 200 * 0.01 * 0.9 = 1.8.
            float heighOffset = _spriteHeight * 0.01f * 0.9f;
            
            confirmClone.transform.localPosition = new Vector3(0, heighOffset, 0);
            confirmClone.transform.localEulerAngles = Vector3.zero;

            SpriteRenderer[] renders = confirmClone.GetComponentsInChildren<SpriteRenderer>();

            foreach (var t in renders)
            {
                // Renderers for which Cloud.CheckCloud returns true keep their own order; the rest
                // are drawn above the hut by adding the hut's order plus 2.
                if (!Cloud.CheckCloud(t))
                {
                    t.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + t.sortingOrder + 2;
                }
            }

            confirmClone.GetComponent<ConstructConfirm>().Initialization(0);
        }
    }

    public override void AfterPurchase()
    {
        // Base purchase handling is skipped during the teach phase, but the construct notification
        // is still created below the top level.
        if (!WorldManager.instance.IsTeachPhase)
        {
            base.AfterPurchase();
        }
        
        if (unitLevel < openProductLevel)
        {
            CreateNotification(type);
            UpdateSamplePosition();
        }
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        this.upgrade = upgrade;
        Upgrade();
        // Persists the new upgrade value so the pending build survives a reload.
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    private void OnDestroy()
    {
        Timer.OnTick -= SetLastCraftedMaterialIco;
        UserManager.UserLvlUp -= UnlockBearByLevel;
        _bearMechanicsObserver.HutPositionRequired -= OnHutPositionRequired;
        _bearMechanicsObserver.BearDie -= RemoveBearFromBearList;
        _bearMechanicsObserver.BearNeedsUpdate -= OnBearNeedsUpdate;
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld) return;
        
        // A visible bonus item or a pending build takes priority over opening any window.
        if (_bonusItem.isActiveAndEnabled || unitState == UnitState.NeedCollect)
        {
            Collect(false);
            return;
        }
        
        base.Clicked();
    }

    public override void OpenWindow()
    {
        if (!_worldManager.IsFriendWorld)
        {
            // At the top level the bear window opens with a status snapshot of every bear; below
            // it the construct window opens with the next build requirements.
            if (unitLevel >= maxLevel)
            {
                List<BearStatusData> statusData = new List<BearStatusData>();

                _bears.ForEach(b => { statusData.Add(b.BearStatusData); });

                Hashtable data = new Hashtable();
                data.Add("hut", this);
                data.Add("windowData", new BearWindowData
                {
                    HutData = _hutData,
                    BearsStatusData = statusData,
                    SearchedMaterialSid = _sidToSearchInWindow
                });

                // Cleared after being copied into the window data, so the searched material
                // applies to this opening only.
                _sidToSearchInWindow = 0;
                
                WindowManager.instance.AddWindowToQueue(WindowUtility.bearWindow, WindowPriority.Normal, data);
            }
            else
            {
                Hashtable data = new Hashtable();
                data.Add("target", this);
                data.Add("data", _hutData.Devel);

                WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.Normal, data);
            }
        }
    }

    public override bool OnHelp(object param)
    {
        base.OnHelp(param);
        StartCoroutine(Help(param));
        return true;
    }

    private IEnumerator Help(object param)
    {
        // Waits one frame, then reads the first entry of "target" as the material to search for
        // before running the base click handling.
        yield return null;
        OnHelpParameter helpParameter = param as OnHelpParameter;
        LitJson.JsonData incomeData = helpParameter.jsonData;
        _sidToSearchInWindow = (int)incomeData["target"][0];
        base.Clicked();
    }

    public override void Collect(bool isConstruct)
    {
        if (upgrade != 0)
        {
            ParticleManager.instance.GenerateConstructParticle(transform);
            // The level rises before the reward lookup, so a build from level 0 to 1 pays Rew[0].
            unitLevel++;

            if (unitLevel < openProductLevel)
            {
                CreateNotification(string.Empty);
                UpdateSamplePosition();
            }

            upgrade = 0;
            animator.SetInteger("Level", unitLevel);
            DictInt_Int rew = _hutData.Devel.Rew[unitLevel - 1];
            // Each reward goes to the stock and into a copy that the confirm marker displays
            // through Take.
            Dictionary<int, int> treasuresRew = new Dictionary<int, int>(rew.Count);
            
            foreach (int rewSid in rew.Keys)
            {
                treasuresRew.Add(rewSid, rew[rewSid]);
                Stock.instance.Add(rewSid, rew[rewSid]);
            }

            ConstructConfirm construct = GetComponentInChildren<ConstructConfirm>();

            if (construct != null)
            {
                construct.Take(treasuresRew);
            }
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
            unitState = UnitState.None;

            HideNotification();
        }
        else
        {
            // Only harvest slots with a nonzero material are paid out; each is added to the stock,
            // reported to quests, shown as a bonus drop one unit above the hut and then cleared,
            // and every bear is saved afterwards.
            for (int i = 0; i < _bears.Count; i++)
            {
                for (int j = 0; j < _bears[i].BearStatusData.MiningSlots.Count; j++)
                {
                    if (_bears[i].BearStatusData.MiningSlots[j].MaterialSid != 0 && _bears[i].BearStatusData.MiningSlots[j].SlotType == BearMiningSlotType.Harvest)
                    {
                        Dictionary<int, int> boxDic = new Dictionary<int, int>();
                        Stock.instance.Add(_bears[i].BearStatusData.MiningSlots[j].MaterialSid, _bears[i].BearStatusData.MiningSlots[j].MaterialCount);
                        QuestManager.instance.CheckAction("hut", "storage", _bears[i].BearStatusData.MiningSlots[j].MaterialSid, 1, 0.5f);
                        boxDic.Add(_bears[i].BearStatusData.MiningSlots[j].MaterialSid, _bears[i].BearStatusData.MiningSlots[j].MaterialCount);
                        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(boxDic), transform.position + new Vector3(0, 1f, 0), true, 2));
                        _bears[i].BearStatusData.MiningSlots[j].ClearData();
                    }
                }
                _bears[i].SaveSlot();
            }
        }
    }
    
    private void UpdateSamplePosition()
    {
        // Stopping by name before starting keeps only one height poll running when notifications
        // are created in quick succession.
        StopCoroutine("LazySampleUpdate");
        StartCoroutine("LazySampleUpdate");
    }

    private IEnumerator LazySampleUpdate()
    {
        float secondsToWait = 3f;
        float updateDelta = 0.1F;
        SpriteRenderer buildingSprite = GetComponent<SpriteRenderer>();
        float firstSpriteHeight = _spriteHeight;
        // Polls every 0.1 seconds for up to 3 seconds, about 30 polls, and moves the notification
        // to the new top as soon as the sprite height differs from its value at the start.
        while (secondsToWait > 0f)
        {
            yield return new WaitForSeconds(updateDelta);
            secondsToWait -= updateDelta;
            _spriteHeight = buildingSprite.sprite.rect.height;
            if (firstSpriteHeight != _spriteHeight)
            {
                NotificationSample sample = GetComponentInChildren<NotificationSample>();
                if (sample)
                {
                    sample.SetPos(gameObject);
                }
                break;
            }
        }
    }

    private Vector2 GetBearPosition(int orderInHut)
    {
        Vector2 bearPosition = new Vector2();

        // The three bear slots sit on the hut's far edges; for a hut at (10, 20) with lengthXwidth
        // (3, 2), order 0 gives (13, 20), order 1 gives (13, 22) and order 2 gives (10, 22). Any
        // other order falls through to (0, 0).
        switch (orderInHut)
        {
            case 0:
                bearPosition = new Vector2(replace.positionInGrid.x + lengthXwidth.x, replace.positionInGrid.y);
                break;
            case 1:
                bearPosition = new Vector2(replace.positionInGrid.x + lengthXwidth.x,
                    replace.positionInGrid.y + lengthXwidth.y);
                break;
            case 2:
                bearPosition = new Vector2(replace.positionInGrid.x, replace.positionInGrid.y + lengthXwidth.y);
                break;
        }

        return bearPosition;
    }

    private void OnBearNeedsUpdate(int bearReplaceId, int bearOrderInHut)
    {
        Bear bear = _bears.FirstOrDefault(b => b.unitData.id == bearReplaceId);
        if (bear != null)
        {
            // The bear's data is taken from the hut's list by the order the event supplies, not by
            // the bear's own stored order.
            BearData bearData = _hutData.Bears[bearOrderInHut];
            bear.UpdateBearData(bearData);
        }
    }

    private void OnHutPositionRequired(int bearReplaceId, Action<Vector2> callback)
    {
        // Every subscribed hut receives this event, so only the hut that owns the bear answers the
        // callback.
        if (BearsIds.Contains(bearReplaceId))
        {
            int bearOrder = _bears
                .First(b => b.BearStatusData.BearId == bearReplaceId)
                .BearStatusData.OrderInHut;
            
            Vector2 bearHutPosition = GetBearPosition(bearOrder);
            Vector2Int pathEdgePos = new Vector2Int((int) bearHutPosition.x, (int) bearHutPosition.y);
            
            var closedZone = GetClosedZone();

            // Converts the slot corner to whole grid cells and searches from there, passing the
            // hut's closed zone to the path service, the same way CreateBear places a new bear.
            Vector2 spawnPos =
                _bearPathService.FindNearestVisibleNode(pathEdgePos, replace.unitIsland.grid, closedZone);

            callback.Invoke(spawnPos);
        }
    }

    private void SetLastCraftedMaterialIco()
    {
        // Gathers the harvest slots of all bears; the bonus item is visible only while at least
        // one exists.
        List<BearMiningSlot> harvestSlots = new List<BearMiningSlot>(_bears.Count);
        _bears.ForEach(b => harvestSlots.AddRange(b.BearStatusData.MiningSlots.Where(s => s.SlotType == BearMiningSlotType.Harvest)));

        NGUITools.SetActive(_bonusItem.gameObject, harvestSlots.Count != 0);

        if (harvestSlots.Count == 0) return;
        
        // Picks the slot with the latest finish time, and the first such slot on ties; finish
        // times 100 and 250 show the material of the 250 slot.
        int iconSid = harvestSlots
            .First(s => s.FinishTime == harvestSlots.Max(ss => ss.FinishTime))
            .MaterialSid;
        
        _bonusItem.Create(this, iconSid);
    }

    private List<Vector2> GetClosedZone()
    {
        Vector2 hutPosition = replace.positionInGrid;
        List<Vector2> closedZone = new List<Vector2>();

        // Both loops include their bounds, so the zone is centred on the hut cell and includes it.
        for (int x = -freeZoneX; x <= freeZoneX; x++)
        {
            for (int y = -freeZoneY; y <= freeZoneY; y++)
            {
                closedZone.Add(new Vector2(hutPosition.x + x, hutPosition.y + y));
            }
        }
        
        return closedZone;
    }

    /// <summary>
    /// Skips unlocking once more than one non-donate bear is present; the level string must parse
    /// as an int or this throws.
    /// </summary>
    private void UnlockBearByLevel(string level)
    {
        List<Bear> notDonates = _bears
            .Where(b => b.sid != donateBearSid)
            .ToList();

        if (notDonates.Count > 1) return;
        
        int lvl = int.Parse(level);
        // Only a bear whose required level equals the new level exactly is unlocked, and its index
        // in the hut's bear list becomes its order.
        BearData bearToCreate = _hutData.Bears.FirstOrDefault(b => b.RequiredLevel == lvl);

        if (bearToCreate != null)
        {
            int orderInHut = _hutData.Bears.IndexOf(bearToCreate);
            CreateBear(orderInHut);
            Debug.Log(new StringBuilder("[Hut] ").Append("Id = " + replace.id + " Unlocked New Bear By Level"));
        }
    }

    public void AddBear(int numberInOrder)
    {
        Bear bear = CreateBear(numberInOrder);
        bear.UnlockSlot(0);
        Debug.Log(new StringBuilder("[Hut] ").Append("Id = " + replace.id + " Unlocked New Bear"));
    }

    private Bear CreateBear(int orderInHut)
    {
        Bear newBear = null;

        // The order indexes both the hut's bear data and the edge slot in GetBearPosition, so it
        // must be 0 to 2 and within the bear list.
        BearData bearData = _hutData.Bears[orderInHut];
    
        Vector2 bearHutPosition = GetBearPosition(orderInHut);
        Vector2Int pathEdgePos = new Vector2Int((int) bearHutPosition.x, (int) bearHutPosition.y);
        List<Vector2> closedZone = GetClosedZone();
            
        Vector2 bearPosition = _bearPathService.FindNearestVisibleNode(pathEdgePos, replace.unitIsland.grid, closedZone);

        // The new bear is positioned, sorted by the hut's depth, initialized, added to the list
        // and saved inside this callback.
        UnitsCreator.CreateUnit(bearData.Sid, bearPosition, unit =>
        {
            newBear = (Bear) unit;
            
            unit.replace.TakePlaceOnIsland();
            unit.GetComponent<SpriteRenderer>().sortingOrder = replace.CalculateUnitDepth();
            
            Vector2 unityDimension = Island.ConvertToUnityDimention(bearPosition);
            // The grid position is moved onto the bear's parent transform, converted to Unity
            // units by the island.
            unit.transform.parent.localPosition = new Vector3(unityDimension.x, unityDimension.y, 0);

            newBear.Initialize(orderInHut, sid, bearData);
            _bears.Add(newBear);
            SaveBears();
        });

        return newBear;
    }

    private void RemoveBearFromBearList(int bearId)
    {
        Bear removed = _bears.FirstOrDefault(b => b.unitData.id == bearId);
        if (removed != null)
        {
            _bears.Remove(removed);
            SaveBears();
        }
    }

    private void SaveBears()
    {
        List<int> bearsIds = _bears
            .Select(b => b.unitData.id)
            .ToList();
        // The whole id list replaces extraInfo as its single entry, which LoadBears reads back
        // from index 0.
        string ids = JsonConvert.SerializeObject(bearsIds);
        unitData.extraInfo = new List<string>();
        unitData.extraInfo.Add(ids);
        
        _worldManager.UpdateUnit(replace.unitIsland.name, this);
    }

    private void OnAllUnitsLoad()
    {
        LoadBears();
        // The icon timer and the low-level bear creation start only after the saved bears have
        // been restored, so existing slots are not created twice.
        Timer.OnTick += SetLastCraftedMaterialIco;
        StartCoroutine(CreateLowLevelBearsCoro());
    }

    public void LoadBears()
    {
        _bears.Clear();
        
        if (unitData.extraInfo != null && unitData.extraInfo.Count != 0)
        {
            List<object> jsonIds = LitJson.JsonMapper.ToObject<List<object>>(unitData.extraInfo[0]);
            foreach (var json in jsonIds)
            {
                Bear bear = (Bear) _unitsManager.FindById(int.Parse(json.ToString()));
                // A loaded bear's order is its position in the saved list, so the first saved id
                // becomes order 0.
                int orderInHut = _bears.Count;
                bear.Initialize(orderInHut, sid, _hutData.Bears[orderInHut]);
                _bears.Add(bear);
            }
        }
    }

    private IEnumerator CreateLowLevelBearsCoro()
    {
        // Waits frame by frame until the units manager reports that every unit has loaded.
        while (!UnitsManager.instance.isAllUnitsLoaded)
        {
            yield return null;
        }

        for (int i = 0; i < _hutData.Bears.Count; i++)
        {
            BearData bear = _hutData.Bears[i];

            // Creates a bear for each non-donate slot the player's level reaches if no loaded bear
            // already has that order; a player at level 5 gets every non-donate slot whose
            // required level is 5 or lower.
            if (bear.RequiredLevel <= UserManager.instance.userLevel && !bear.IsDonate)
            {
                Bear loadedBear = _bears.Find(b => b.BearStatusData.OrderInHut == i);
                if (loadedBear == null)
                {
                    CreateBear(i);
                }
            }
        }
    }
}
