/*
 * Runs an animal unit that uses up stock materials, produces a reward over a timed period and pays
 * out when collected. Clicks, double-clicks and hand callbacks all lead to Action. Action takes
 * the current level's materials, sets crafted to now plus the work time and calls StartWork, which
 * records the start and finish times and shows the feed bubble. When ExtraInfo marks active
 * production, Tick counts _productTime down each timer tick, server syncs recompute it from
 * crafted, and at zero FinishWork switches to NeedCollect. Collect adds the level's rewards and
 * spends one capacity; at zero capacity the unit either levels up or, at the last level, grants
 * the final treasure and removes itself.
 */
using EventDrivenCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Animal : Unit, IHandCaller, IProduct
{
    #region Fields

    /// <summary>
    /// Sid of the first material in the current level's Obj table. The feed hand and bubble show
    /// it, only a hand carrying this sid can feed, and it is reset on level up.
    /// </summary>
    private int _materialProduct;
    /// <summary>
    /// Bubble built lazily by MarkNeedFeed as a child of this object. Collect sets it to null, so
    /// the next MarkNeedFeed builds a fresh one.
    /// </summary>
    private FeedSample _activeFeedSample;
    /// <summary>
    /// First key of the current level's reward table, set in StartWork and AfterPurchase and passed
    /// to the bubble.
    /// </summary>
    private int _productSid;
    /// <summary>
    /// Seconds left of production: Tick decrements it and RefreshTime recomputes it as crafted
    /// minus now.
    /// </summary>
    private int _productTime;
    /// <summary>
    /// Finish time minus the full production time, sent with _finishTime to the speed window; for
    /// example, a finish of 1000 with a duration of 300 gives 700.
    /// </summary>
    private int _startTime;

    /// <summary>
    /// The crafted timestamp last passed to StartWork.
    /// </summary>
    private int _finishTime;

    private Walk _walk;
    private GameDataModel.AnimalData _unitInfo;

    /// <summary>
    /// True for 0.2 s after a click while WaitToClick runs; a second click in that window counts as
    /// a double click.
    /// </summary>
    private bool _waitDoubleClick = false;
    /// <summary>
    /// Rebuilt by every CheckEnough call. Action and OpenPurchaseWindow read it afterwards, so
    /// CheckEnough must run first.
    /// </summary>
    private Dictionary<int, int> _need;

    #endregion Fields

    #region Methods

    public override void Start()
    {
        base.Start();
        _walk = GetComponent<Walk>();
        // The walk stays centred on the unit's grid position.
        _walk.walkCenter = replace.positionInGrid;
        _unitInfo = GameData.GetModel<GameDataModel.AnimalDataModel>().GetAnimal(sid);
        _unitDataObj = _unitInfo;

        // Units restored from saved data resume work once every unit has loaded, except in a
        // friend's world. Units placed from shop or stock get their starting capacity instead: the
        // data's Count when it is nonzero, else the level's c.
        if (replace.fromShopOrStock == false)
        {
            if (!WorldManager.instance.IsFriendWorld)
            {
                UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
            }
        }
        else
        {
            if (_unitInfo.Count != 0)
                capacity = _unitInfo.Count;
            else
                capacity = _unitInfo.Devel.Req[unitLevel].c;
        }
        // The walk level is one-based, while unitLevel indexes the Devel tables from zero.
        _walk.SetLevel(unitLevel + 1);
        _materialProduct = _unitInfo.Devel.Obj[unitLevel].Keys.First();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Without these removals the timer and server sync would keep calling into a destroyed
        // unit.
        UnixTime.OnServerTimeSync -= RefreshTime;
        Timer.OnTick -= Tick;
    }

    /// <summary>
    /// Resumes work from the saved crafted and ExtraInfo, then unsubscribes so it runs only once.
    /// </summary>
    private void StartWorkOnAllUnitsLoad()
    {
        StartWork(0, crafted, ExtraInfo);
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    public int takeSid
    {
        get { return _materialProduct; }
    }

    public override bool OnHelp(object param)
    {
        // Pans the camera over 2 s to the unit's x and to 2 units below its parent's y.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", transform.position.x, "y", transform.parent.transform.position.y - 2, "time", 2f));
        HighlightUtil.HighlightObject(this.gameObject);
        Clicked();
        return true;
    }

    public override void Clicked()
    {
        // Friend worlds ignore clicks. During production the base click runs; in any other state
        // the window path runs.
        if (WorldManager.instance.IsFriendWorld) return; ;
        switch (unitState)
        {
            case UnitState.Product:
                base.Clicked();
                break;
            default:
                OpenWindow();
                break;
        }
    }

    public override void OpenWindow()
    {
        switch (unitState)
        {
            case UnitState.Product:
                // The speed-up window gets the start and finish timestamps, so it can show the
                // progress between them.
                Hashtable data = new Hashtable();
                data.Add("startTime", _startTime);
                data.Add("finishTime", _finishTime);
                WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindow, WindowPriority.Low, data);
                break;
            default:
                // An unblocked first click shows the hand (Harvest when output waits, else Feed
                // with the material) and opens the 0.2 s double-click window.
                if (replace != null)
                {
                    if (replace.isBlocked)
                        return;
                    else
                    {
                        if (!_waitDoubleClick)
                        {
                            // Started by name so that DoubleClick can stop this same coroutine
                            // with StopCoroutine.
                            StartCoroutine("WaitToClick");

                            switch (unitState)
                            {
                                case UnitState.NeedCollect:
                                    Hand.instance.CreateHand(this, Hand.HandStates.Harvest, 0);
                                    break;
                                default:
                                    Hand.instance.CreateHand(this, Hand.HandStates.Feed, _materialProduct);
                                    break;
                            }
                        }
                        else
                            DoubleClick();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Skips the hand and acts at once. If stock is short, it opens the purchase window for the
    /// first missing material instead.
    /// </summary>
    private void DoubleClick()
    {
        if (!CheckEnough())
        {
            OpenPurchaseWindow();
            return;
        }
        Hand.instance.HideHand();
        string paramsString = unitState.Equals(UnitState.NeedCollect) ? "Gather" : "Feed";
        Action(paramsString);
        StopCoroutine("WaitToClick");
        _waitDoubleClick = false;
    }

    private bool CheckEnough()
    {
        // Copies the level's Obj requirements into _need, then asks the stock whether every amount
        // is held.
        DictInt_Int need = _unitInfo.Devel.Obj[unitLevel];
        _need = new Dictionary<int, int>();
        foreach (var key in need.Keys)
            _need.Add(key, need[key]);
        return Stock.instance.CheckMaterial(_need);
    }

    private IEnumerator WaitToClick()
    {
        _waitDoubleClick = true;
        float waitTime = 0.2f;
        yield return new WaitForSeconds(waitTime);
        _waitDoubleClick = false;
    }

    /// <summary>
    /// Production ignores all requests. While output waits, "Feed" is ignored, the bubble collects,
    /// and only "Gather" pays out through Collect. Otherwise materials are taken and work starts.
    /// </summary>
    public override void Action(string paramsString)
    {
        if (unitState == UnitState.Product)
            return;
        else
        {
            if (unitState == UnitState.NeedCollect)
            {
                if (paramsString == "Feed")
                    return;
                iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f,
                                                            "easetype", iTween.EaseType.easeOutElastic));
                _activeFeedSample.Collect();
                if (paramsString == "Gather")
                    Collect(false);
            }
            else
            {
                Stock SC = Stock.instance;
                if (CheckEnough())
                {
                    SC.TakeAll(_need, null);
                    int SyncTime = UnixTime.instance.GetNowTime();
                    int workTime = 0;

                    // A nonzero Duration overrides the level's t; for example, Duration 0, t 600
                    // and now 10000 give crafted 10600.
                    if (_unitInfo.Duration != 0) // constant time
                    {
                        workTime = _unitInfo.Duration;
                    }
                    else
                    {
                        workTime = _unitInfo.Devel.Req[this.unitLevel].t;
                    }
                    crafted = SyncTime + workTime;
                    ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform);
                    DictInt_Int inData = _unitInfo.Devel.Obj[unitLevel];
                    Dictionary<int, int> needs = inData.Keys.ToDictionary(matSid => matSid, matSid => inData[matSid]);
                    // Falling objects show the consumed materials leaving the stock.
                    TreasuresManager.instance.GenerateFallingObjects(needs, this.gameObject);

                    // "1" marks active production, so StartWork subscribes to ticks instead of
                    // staying idle.
                    StartWork(0, crafted, "1");
                    QuestManager.instance.CheckAction(type, "feed", sid, 1);
                }
                else
                {
                    OpenPurchaseWindow();
                }
            }
        }
    }

    public override void AfterPurchase()
    {
        // Only the first reward key is kept. The bubble is built without a product countdown.
        DictInt_Int animalReward = _unitInfo.Devel.Rew[unitLevel];
        foreach (var key in animalReward.Keys)
        {
            _productSid = key;
            break;
        }
        MarkNeedFeed(false);
    }

    /// <summary>
    /// Loops forever: every 10 to 15 random seconds it walks, unless the walk is stopped or the
    /// unit came from shop or stock.
    /// </summary>
    public IEnumerator StartWalk()
    {
        float rndTime = UnityEngine.Random.Range(10.0f, 15.0f);

        yield return new WaitForSeconds(rndTime);

        if (!replace.fromShopOrStock)
        {
            if (!_walk.IsWalkStoped)
                _walk.StartWalk();
        }
        StartCoroutine(StartWalk());
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);
        _finishTime = crafted;
        // If crafted is already past, this is zero or negative and the first Tick finishes the
        // work.
        _productTime = crafted - UnixTime.instance.GetNowTime();

        GameDataModel.AnimalData animalData = _unitInfo;

        DictInt_Int animalReward = animalData.Devel.Rew[unitLevel];
        ICollection<int> animalRewardKeys = animalReward.Keys;

        foreach (var key in animalRewardKeys)
        {
            _productSid = key;
            break;
        }
        int productionTime = 0;
        if (animalData.Duration != 0) // constant time
        {
            productionTime = animalData.Duration;
        }
        else
        {
            productionTime = animalData.Devel.Req[unitLevel].t;
        }
        _startTime = _finishTime - productionTime;

        // "1" disables clicking, shows the shine effect and starts the bubble's product countdown,
        // then saves the marker back into ExtraInfo.
        if (fId == "1")
        {
            cantClick = true;
            ParticleManager.instance.GenerateParticle(ParticleType.Shining, transform, Vector3.zero, -5);

            MarkNeedFeed(true);
            ExtraInfo = fId;
        }
        else
        {
            MarkNeedFeed(false);
        }
        // Returns early and leaves the unit idle when ExtraInfo is "0" (the value Collect writes),
        // null or empty.
        if (CheckForStartTick())
            return;

        PrepareForStartTick();
    }

    private bool CheckForStartTick()
    {
        return ExtraInfo == "0" ||
                string.IsNullOrEmpty(ExtraInfo) ||
                ExtraInfo[0].Equals(string.Empty);
    }

    private void PrepareForStartTick()
    {
        // Production relies on both events: the timer counts down and server sync corrects drift.
        // Tick and FinishWork remove both.
        UnixTime.OnServerTimeSync += RefreshTime;
        Timer.OnTick += Tick;
        StartCoroutine(StartWalk());
        unitState = UnitState.Product;
        ((IProduct)this).StartProduct();
    }

    private void StopWalk()
    {
        if (_walk != null)
            _walk.StopWalk();
    }

    private void Tick()
    {
        // Counts one second per tick. At zero it unsubscribes and finishes the work.
        if (_productTime > 0)
            --_productTime;
        else
        {
            UnixTime.OnServerTimeSync -= RefreshTime;
            Timer.OnTick -= Tick;
            FinishWork();
        }
    }

    protected override void Product()
    {
        base.Product();
        StopWalk();
        // Walking stops, and the child bubble shows the product and the time left.
        GetComponentInChildren<FeedSample>().Initialization(_productSid, _productTime);
    }

    public override void Collect(bool isConstruct)
    {
        _activeFeedSample = null;
        QuestManager.instance.CheckAction(type, "storage", sid, 1);
        ExtraInfo = "0";
        crafted = 0;
        // Each collection spends one unit of capacity.
        --capacity;
        DictInt_Int inData = null;
        inData = _unitInfo.Devel.Rew[unitLevel];
        Dictionary<int, int> curData = new Dictionary<int, int>();
        // Every reward entry goes to the stock and is reported to quests with its own amount.
        foreach (var key in inData.Keys)
        {
            int curKey = key;
            int curValue = inData[key];
            curData.Add(curKey, curValue);
            QuestManager.instance.CheckAction(type, "storage", curKey, curValue);
        }

        Stock.instance.AddAll(curData);
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(curData),
                                                transform.position + new Vector3(0, 1f, 0),
                                                true,
                                                2));
        // Returning to None makes the next click or hand feed again.
        unitState = UnitState.None;

        if (capacity <= 0)
        {
            // With no next Req entry the animal is finished; for example, 3 Req entries at
            // unitLevel 2 give 3 <= 3, so the final treasure is granted.
            if (_unitInfo.Devel == null || _unitInfo.Devel.Req.Count <= unitLevel + 1)
            {
                string finalReward = _unitInfo.Treasure;

                GetComponent<Collider>().enabled = false;
                Dictionary<int, int> serverData = new Dictionary<int, int>();
                // Generate returns the items to display and fills serverData with the amounts
                // added to stock.
                List<TreasuresItemVO> finList = TreasuresManager.instance.Generate(finalReward, false, ref serverData);
                Stock.instance.AddAll(serverData);
                TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(finList,
                                                                                                        transform.position + new Vector3(0, 1f, 0),
                                                                                                        true,
                                                                                                        2));
                WorldManager.instance.DestroyUnit(replace);
                Destroy(transform.parent.gameObject, 2f);
                return;
            }
            else
            {
                // Moves to the next level, taking new capacity and material from its Req and Obj
                // entries. The sprite level changes after 0.25 s of smoke.
                ++unitLevel;
                capacity = _unitInfo.Devel.Req[unitLevel].c;
                _materialProduct = _unitInfo.Devel.Obj[unitLevel].Keys.First();

                StartCoroutine(TransformationSmoke());
            }
        }
        // Rebuilds the bubble (cleared at the top) without a countdown, then saves the unit.
        MarkNeedFeed(false);
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    private IEnumerator TransformationSmoke()
    {
        ParticleManager.instance.GenerateParticle(ParticleType.HideInSmoke, transform);
        yield return new WaitForSeconds(0.25f);
        _walk.SetLevel(unitLevel + 1);
    }

    public override void FinishWork()
    {
        base.FinishWork();
        _productTime = 0;
        Product();
        // After completion, crafted holds the time the output became ready.
        crafted = UnixTime.instance.GetNowTime();
        _activeFeedSample.CompleteProduct();
        unitState = UnitState.NeedCollect;

        UnixTime.OnServerTimeSync -= RefreshTime;
        Timer.OnTick -= Tick;

        ((IProduct)this).FinishProduct();
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    protected override void RefreshTime()
    {
        // Recomputes the time left from crafted after each server sync. This also picks up a
        // finish time moved by a speed-up.
        if (WorldManager.instance.IsFriendWorld)
            return;
        _productTime = crafted - UnixTime.instance.GetNowTime();
        if (unitState == UnitState.Product)
            _activeFeedSample.RefreshTime(_productTime);
    }

    private void MarkNeedFeed(bool product)
    {
        // Builds the bubble only once per cycle. With product set, it also starts the product
        // countdown.
        if (_activeFeedSample == null)
        {
            GameObject bubble = (GameObject)Instantiate(PrefabsManager.instance.feedSample, new Vector3(0, 0, 0), Quaternion.identity);
            _activeFeedSample = bubble.GetComponent<FeedSample>();
            _activeFeedSample.tag = "Cloud";

            _activeFeedSample.background.GetComponent<SpriteRenderer>().sprite = _activeFeedSample.stage[0];
            bubble.transform.parent = transform;
            SpriteRenderer SR = GetComponent<SpriteRenderer>();
            float x = SR.sprite.bounds.center.x;
            // Placed 0.8 above the centre of the unit's sprite.
            float y = SR.sprite.bounds.center.y + 0.8f;
            bubble.transform.localPosition = new Vector3(x, y, 0);
            Vector3 scaleVector = bubble.transform.localScale;
            // Matching the parent's x sign cancels the flip: a parent at -1 gives the bubble -1,
            // so its world scale is 1.
            scaleVector.x = Mathf.Abs(scaleVector.x) * Mathf.Sign(transform.localScale.x);
            bubble.transform.localScale = scaleVector;
            bubble.transform.localEulerAngles = Vector3.zero;
            bubble.GetComponent<FeedSample>().sid = _productSid;
            bubble.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(_materialProduct);
            SpriteRenderer[] SRs = bubble.GetComponentsInChildren<SpriteRenderer>();
            // Child sprites other than clouds join the unit's sorting layer, with order unit + own
            // + 2, so they draw above the unit.
            foreach (SpriteRenderer child in SRs)
            {
                if (Cloud.CheckCloud(child))
                    continue;
                child.sortingLayerName = SR.sortingLayerName;
                child.sortingOrder = SR.sortingOrder + child.sortingOrder + 2;
            }
        }
        if (product)
            _activeFeedSample.Initialization(_productSid, _productTime);
    }

    public void TakeHand(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        // Gathering needs an empty hand (sid 0) clicked while output waits. Otherwise a hand
        // matching the material feeds when the unit is None or Initializing.
        if (unitState == UnitState.NeedCollect && Hand.instance.IsMouseClickOnHand && inSid != 109 && inSid == 0)
            Action("Gather");
        else
        {
            if (_materialProduct == inSid)
            {
                if (unitState == UnitState.None || unitState == UnitState.Initializing)
                    Action("Feed");
            }
        }

    }

    public void OnHarvest(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        // Harvest works only while output waits and the click landed on the hand.
        if (unitState == UnitState.NeedCollect && Hand.instance.IsMouseClickOnHand)
            Action("Gather");
    }

    public void OnFeed(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
        // Feeding needs the hand's sid to equal the level's material.
        if (_materialProduct == inSid)
        {
            if (unitState == UnitState.None || unitState == UnitState.Initializing)
                Action("Feed");
        }
    }

    public void OnPlant(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;
    }

    private void OpenPurchaseWindow()
    {
        // Uses the _need left by CheckEnough and opens a window only for the first missing
        // material.
        foreach (var item in _need)
        {
            if (!Stock.instance.CheckMaterial(item.Key, item.Value))
            {
                WindowManager.instance.helper.OpenPurchaseWindow(item.Key, WindowPriority.Normal);
                break;
            }
        }
    }

    public void ConfirmedSpeedUpByPercent(int boostTime, int startTime)
    {
        // Moves the finish earlier by boostTime and mirrors it into upgrade. The countdown follows
        // on the next RefreshTime.
        crafted -= boostTime;
        startTime = crafted - _unitInfo.Duration;
        upgrade = crafted;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    public int GetOutSid()
    {
        // Sid of the product this animal yields, as set from the reward table.
        return _productSid;
    }

    #endregion Methods

    #region Events

    void IProduct.StartProduct()
    {
        // Raises the production-start push trigger.
        Push(PushTriggers.StartProduct);
    }

    void IProduct.FinishProduct()
    {
        // Raises the production-finish push trigger.
        Push(PushTriggers.FinishProduct);
    }

    #endregion //Events
}
