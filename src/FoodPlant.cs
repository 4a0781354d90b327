/*
 * Runs a feedable food plant on the island. The player feeds it materials from stock, it grows for
 * a fixed time, and it is then harvested for products until its capacity is used up. Action spends
 * the materials and calls StartWork, which subscribes Tick to the timer. Tick counts workTime down
 * and calls FinishWork, and Collect pays out and either resets the plant or destroys it. A child
 * FoodPlantSample shows the needed material and the progress bar, and MarkNeedFeed creates it when
 * first needed. In a friend's world, clicks, saved-state restore and time syncs are skipped.
 */
using GameDataModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
// Food plant: original foodplants and with watering plant(e.x cabbage, apple tree, etc)
/// </summary>

public class FoodPlant : Unit, IHandCaller
{
    /// <summary>
    /// Sprites by growth stage: index 0 is shown after collecting, 1 while growing and 2 when the
    /// product is ready.
    /// </summary>
    public Sprite[] stage;

    /// <summary>
    /// Material sids mapped to the amounts taken from stock for one feeding. It is rebuilt from
    /// UnitInfo.In on every feed attempt.
    /// </summary>
    private Dictionary<int, int> _need;
    private GameDataModel.FoodPlantData unitInfo;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Collect sets this to null, and the next MarkNeedFeed call then creates a new sample.
    /// </summary>
    private FoodPlantSample activeFeedSample; //used to show product progress bar

    /// <summary>
    /// Time left until the product is ready. Tick lowers it by one per timer tick, and RefreshTime
    /// recomputes it as crafted minus server time.
    /// </summary>
    private int workTime;
    /// <summary>
    /// Product sid kept as a string; GetOutSid and MarkNeedFeed parse it back to an int.
    /// </summary>
    private string productSid;
    /// <summary>
    /// Time the current growth began, equal to crafted minus UnitInfo.Time; together with crafted
    /// it bounds the progress bar.
    /// </summary>
    private int startTime;
    /// <summary>
    /// True for 0.2 seconds after a click, during which a second click counts as a double click.
    /// </summary>
    private bool waitDoubleClick;

    /// <summary>
    /// Sid of the material this plant accepts, taken as the first key of UnitInfo.In; hands
    /// carrying another sid do not feed it.
    /// </summary>
    public int takeSid { get; private set; }

    public FoodPlantData UnitInfo
    {
        get { return unitInfo; }
        set { unitInfo = value; }
    }

    /// <summary>
    /// Loads the plant data for this sid. A plant placed from the shop or stock only takes its
    /// capacity here. A saved plant waits until all units have loaded before restoring its state,
    /// and in a friend's world it is not restored.
    /// </summary>
    public override void Start()
    {
        base.Start();
        spriteRenderer = GetComponent<SpriteRenderer>();
        UnitInfo = GameData.GetModel<FoodPlantDataModel>().GetFoodPlant(sid);
        _unitDataObj = UnitInfo;
        takeSid = UnitInfo.In.Keys.First();
        if (!replace.fromShopOrStock)
        {
            if (WorldManager.instance.IsFriendWorld)
                return;
            UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
        }
        else
        {
            capacity = UnitInfo.Capacity;
        }
    }

    /// <summary>
    /// A non-empty ExtraInfo[0] resumes growth toward the saved crafted time; otherwise only the
    /// feed marker is shown. The handler removes itself so it runs once.
    /// </summary>
    private void StartWorkOnAllUnitsLoad()
    {
        unitState = UnitState.None;
        if (!ExtraInfo[0].Equals(string.Empty))
        {
            StartWork(0, crafted, ExtraInfo);
        }
        else
        {
            MarkNeedFeed(false);
        }
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    /// <summary>
    /// int.Parse throws while productSid is still unset, that is, before AfterPurchase or StartWork
    /// has assigned it.
    /// </summary>
    public int GetOutSid()
    {
        return int.Parse(productSid);
    }

    /// <summary>
    /// The hard cast throws on any other parameter type instead of returning false, and a null
    /// parameter returns false. The helped plant becomes the picked unit and is highlighted before
    /// the base handler runs.
    /// </summary>
    public override bool OnHelp(System.Object param)
    {
        OnHelpParameter p = (OnHelpParameter)param;
        if (p != null)
        {
            FoodPlant unit = (FoodPlant)p.Unit;
            RaycastThrow.Instance.pickedUnit = unit.gameObject;
            HighlightUtil.HighlightObject(unit.gameObject);
            return base.OnHelp(param);
        }
        return false;
    }

    /// <summary>
    /// A growing plant defers to the base click; in any other state the window or hand logic in
    /// OpenWindow runs.
    /// </summary>
    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
            return;
        if (unitState == UnitState.Product)
        {
            base.Clicked();
        }
        else
        {
            OpenWindow();
        }
    }

    //event 'Product Speed Up'
    public void ConfirmedSpeedUpByPercent(int boostTime)
    {
        // Moves the finish time earlier by boostTime and keeps startTime at crafted minus the full
        // growth time, so the bar keeps its length. Example: crafted 1060, Time 60 and boost 20
        // give crafted 1040 and startTime 980, with workTime also cut by 20.
        crafted -= boostTime;
        workTime -= boostTime;
        startTime = (crafted - UnitInfo.Time);
        upgrade = crafted;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        activeFeedSample.TakeOffProductTime(boostTime);
    }

    /// <summary>
    /// Does nothing unless the picked unit is a food plant. A growing plant opens the speed-up
    /// window with its start and finish times. Otherwise, on an unblocked tile, a second click
    /// inside the WaitToClick window acts at once through DoubleClick. A first click starts that
    /// window and shows a harvest hand when the product is ready, or a feed hand for takeSid.
    /// </summary>
    public override void OpenWindow()
    {
        if (!RaycastThrow.Instance.pickedUnit.GetComponent<FoodPlant>())
        {
            return;
        }

        if (unitState == UnitState.Product)
        {
            WindowManager.instance.helper.OpenSpeedWindowExtended(startTime, crafted);
        }
        else
        {
            if (replace != null && !replace.isBlocked)
            {
                if (waitDoubleClick)
                {
                    DoubleClick();
                }
                else
                {
                    // Started by name so that DoubleClick can stop it with StopCoroutine using the
                    // same name.
                    StartCoroutine("WaitToClick");
                    switch (unitState)
                    {
                        case UnitState.NeedCollect:
                            Hand.instance.CreateHand(this, Hand.HandStates.Harvest);
                            break;
                        default:
                            Hand.instance.CreateHand(this, Hand.HandStates.Feed, takeSid);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the hand and performs the action the hand offered, then closes the waiting window so a
    /// third click starts over.
    /// </summary>
    private void DoubleClick()
    {
        Hand.instance.HideHand();
        var actionType = (unitState == UnitState.NeedCollect) ? "Gather" : "Feed";
        Action(actionType);
        StopCoroutine("WaitToClick");
        waitDoubleClick = false;
    }

    /// <summary>
    /// The window lasts 0.2 seconds of scaled game time.
    /// </summary>
    private IEnumerator WaitToClick()
    {
        waitDoubleClick = true;
        float waitTime = 0.2f;
        yield return new WaitForSeconds(waitTime);
        waitDoubleClick = false;
    }

    /// <summary>
    /// The loop leaves productSid at the last key of UnitInfo.Out, currency included. The feed
    /// marker is then shown without a progress bar.
    /// </summary>
    public override void AfterPurchase()
    {
        var outDictionary = UnitInfo.Out;
        foreach (int key in outDictionary.Keys)
        {
            productSid = key.ToString();
        }
        MarkNeedFeed(false);
    }

    /// <summary>
    /// A growing plant ignores every call. A ready plant ignores "Feed"; any other string makes the
    /// sample take its product, and only "Gather" also collects. An idle plant treats any string as
    /// a feed attempt.
    /// </summary>
    public override void Action(string paramsString)
    {
        if (unitState == UnitState.Product)
            return;

        if (unitState == UnitState.NeedCollect)
        {
            if (paramsString == "Feed")
                return;
            activeFeedSample.Take();
            if (paramsString == "Gather")
                Collect(false);
        }
        else
        {
            // Copies the required materials so that CheckMaterial and TakeAll work on the same
            // amounts.
            _need = new Dictionary<int, int>();
            foreach (int key in UnitInfo.In.Keys)
            {
                _need.Add(key, UnitInfo.In[key]);
            }

            var stock = Stock.instance;
            if (stock.CheckMaterial(_need))
            {
                stock.TakeAll(_need);
                int nowTime = UnixTime.instance.GetNowTime();
                // Example: now 1000 and Time 60 give crafted 1060; StartWork then sets workTime to
                // 60 and startTime to 1000.
                crafted = nowTime + UnitInfo.Time;
                activeFeedSample.ShowHideMaterial(true);
                ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, default(Vector3), 5);
                TreasuresManager.instance.GenerateFallingObjects(_need, gameObject);
                // "1" marks an active feeding, and StartWork stores it into ExtraInfo so it is
                // saved.
                StartWork(0, crafted, "1");
                QuestManager.instance.CheckAction(type, "water", sid, 1);
                PunchAnim();
            }
            else
            {
                // Only the first missing material opens a purchase window, because the loop
                // returns there.
                foreach (var need in _need)
                {
                    if (!stock.CheckMaterial(need.Key, need.Value))
                    {
                        WindowManager.instance.helper.OpenPurchaseWindow(need.Key);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Derives the remaining and start times from crafted, so the same path serves a fresh feed and
    /// a plant resumed after loading. If crafted is already past, workTime is zero or negative and
    /// the first Tick finishes the work.
    /// </summary>
    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);
        workTime = crafted - UnixTime.instance.GetNowTime();
        int allTime = UnitInfo.Time;
        startTime = crafted - allTime;
        var outDictionary = UnitInfo.Out;
        // productSid ends up as the last non-currency key of UnitInfo.Out; currency outputs are
        // skipped.
        foreach (int key in outDictionary.Keys)
        {
            int prodSid = key;
            if (!Stock.IsCurrency(prodSid))
            {
                productSid = prodSid.ToString();
            }
        }
        // Only fId "1" starts growth: the stage 1 sprite, the progress bar, the Product state, a
        // save, and subscriptions to the timer and time sync. Any other value only shows the feed
        // marker.
        if (fId.Equals("1"))
        {
            // Raises the feed particle to 45% of the sprite height, treating 100 pixels as one
            // unit.
            float height = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.45f;
            ParticleManager.instance.GenerateParticle(ParticleType.FoodPlantFeed, transform, new Vector3(0f, height, 0f), 2);
            MarkNeedFeed(true);
            spriteRenderer.sprite = stage[1];
            ExtraInfo = fId;
            unitState = UnitState.Product;
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
            UnixTime.OnServerTimeSync += RefreshTime;
            Timer.OnTick += Tick;
        }
        else
        {
            MarkNeedFeed(false);
        }
    }

    /// <summary>
    /// Pays out one harvest and uses up one unit of capacity. Every Out entry goes to the stock and
    /// to quest progress, and the bonus animation starts one unit above the plant.
    /// </summary>
    public override void Collect(bool isConstruct)
    {
        activeFeedSample = null;
        spriteRenderer.sprite = stage[0];
        ExtraInfo = "0";
        crafted = 0;
        capacity -= 1;
        var outDictionary = UnitInfo.Out;
        Dictionary<int, int> prod = new Dictionary<int, int>();

        foreach (int key in outDictionary.Keys)
        {
            int itemSid = key;
            int amount = outDictionary[key];
            prod.Add(itemSid, amount);
            QuestManager.instance.CheckAction(type, "storage", itemSid, amount);
        }
        PunchAnim();
        Stock.instance.AddAll(prod);
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(prod), transform.position + new Vector3(0, 1f, 0), true, TreasureInteractType.Discrete));
        unitState = UnitState.None;
        // Once capacity is used up, the optional UnitInfo.Treasure is rolled and added to stock.
        // The collider is disabled so no more clicks arrive, and the world removes the unit while
        // the parent object is destroyed two seconds later.
        if (capacity <= 0)
        {
            var treasureStr = UnitInfo.Treasure;
            if (!treasureStr.Equals(string.Empty))
            {
                Dictionary<int, int> treasuresList = new Dictionary<int, int>();
                var list = TreasuresManager.instance.Generate(treasureStr, false, ref treasuresList);
                Stock.instance.AddAll(treasuresList);
                TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(list, transform.position + new Vector3(0, 1f, 0), true, TreasureInteractType.Discrete));
            }
            GetComponent<Collider>().enabled = false;
            Destroy(transform.parent.gameObject, 2.0f);
            WorldManager.instance.DestroyUnit(replace);
        }
        else
        {
            // With capacity left, the plant goes back to waiting for feed and is saved.
            MarkNeedFeed(false);
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        }
    }

    /// <summary>
    /// Subtracting workTime sets crafted to the current time when work finishes early; when reached
    /// from Tick, workTime is already zero. The state becomes NeedCollect and the sample shows the
    /// finished product.
    /// </summary>
    public override void FinishWork()
    {
        base.FinishWork();
        UnsubscribeTicks();
        crafted = crafted - workTime;
        workTime = 0;
        Product();
        unitState = UnitState.NeedCollect;
        GetComponentInChildren<FoodPlantSample>().CompleteProduct();
    }

    private void UnsubscribeTicks()
    {
        Timer.OnTick -= Tick;
        UnixTime.OnServerTimeSync -= RefreshTime;
    }

    /// <summary>
    /// Removing the handlers here and again in FinishWork does no harm, because removing a delegate
    /// that is not subscribed does nothing.
    /// </summary>
    private void Tick()
    {
        if (workTime > 0)
        {
            workTime -= 1;
        }
        else
        {
            UnixTime.OnServerTimeSync -= RefreshTime;
            Timer.OnTick -= Tick;
            FinishWork();
        }
    }

    protected override void Product()
    {
        PunchAnim();
        spriteRenderer.sprite = stage[2];
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    /// <summary>
    /// On first use, builds the sample as a child placed at the sprite height in world units, never
    /// below 0.9, scaled to 0.65 and showing the takeSid icon. Example: a 128 px sprite at 100
    /// pixels per unit gives a height of 1.28. The product flag then either shows the bar,
    /// initialized with productSid and the startTime to crafted range, or hides it.
    /// </summary>
    private void MarkNeedFeed(bool product)
    {
        if (activeFeedSample == null)
        {
            GameObject prefab = Instantiate(PrefabsManager.instance.foodPlantSample, Vector3.zero, Quaternion.identity);
            activeFeedSample = prefab.GetComponent<FoodPlantSample>();
            activeFeedSample.background.GetComponent<SpriteRenderer>().sprite = activeFeedSample.stage[0];

            Sprite spr = GetComponent<SpriteRenderer>().sprite;
            float value = spr.rect.height / spr.pixelsPerUnit;

            //default trunk height
            if (value < 0.9f)
                value = 0.9f;

            prefab.transform.parent = transform;
            prefab.transform.localPosition = new Vector3(0f, value, 0f);
            prefab.transform.localScale = (Vector3.one) * 0.65f;
            prefab.transform.localEulerAngles = Vector3.zero;
            prefab.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(takeSid);
        }
        if (product)
        {
            activeFeedSample.progressBar.SwitchBar(true);
            activeFeedSample.Initialization(this, int.Parse(productSid), startTime, crafted);
        }
        else
        {
            activeFeedSample.progressBar.SwitchBar(false);
        }
    }

    /// <summary>
    /// After a server time sync, recomputes the remaining time to correct drift in Tick's count,
    /// and passes it to the bar while the plant is growing.
    /// </summary>
    protected override void RefreshTime()
    {
        if (WorldManager.instance.IsFriendWorld)
            return;
        workTime = crafted - UnixTime.instance.GetNowTime();
        if (unitState == UnitState.Product)
        {
            activeFeedSample.RefreshTime(workTime);
        }
    }

    /// <summary>
    /// Removes the static event handlers so the destroyed plant is no longer called.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnixTime.OnServerTimeSync -= RefreshTime;
        Timer.OnTick -= Tick;
    }

    /// <summary>
    /// Hand callback, ignored while the plant's grid is closed. A ready plant is gathered when the
    /// click lands on the hand. Otherwise a matching material feeds a plant that is idle or
    /// initializing.
    /// </summary>
    public void TakeHand(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        if (unitState == UnitState.NeedCollect && Hand.instance.IsMouseClickOnHand)
        {
            Action("Gather");
        }
        else if (takeSid == inSid) 
        { 
            if (unitState == UnitState.None || unitState == UnitState.Initializing) 
            {
                Action("Feed");
            }
        }
    }
    public void OnHarvest(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        if (unitState == UnitState.NeedCollect && Hand.instance.IsMouseClickOnHand)
        {
            Action("Gather");
        }
    }

    /// <summary>
    /// Feeds only with the matching material while idle or initializing, but reports tree
    /// achievement progress on every call that passes the grid check.
    /// </summary>
    public void OnFeed(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        if (takeSid == inSid)
        {
            if (unitState == UnitState.None || unitState == UnitState.Initializing)
            {
                Action("Feed");
            }
        }
        GameServicesManager.instance.ReportAchievementProgress(AchievementType.Tree, 1);
    }
    public void OnPlant(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
    }

}
