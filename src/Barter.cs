/*
 * Runs a barter building that is built up over several construction levels and then opens a barter
 * window. Start loads the unit's data and counts its development stages, then either builds guest
 * bonus data in a friend's world or waits for all units to load before resuming saved work.
 * StartWork turns a saved finish time into a countdown that Tick runs down. FinishWork and
 * OnEndUpgrade stop the countdown and leave the unit waiting for collection. Collect raises the
 * level and saves the unit. OnHelp stores a material id that the next barter window opening uses
 * as its target.
 */
using GameDataModel;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Barter : Unit
{
    private Animator _animator;
    private BarterUnitData unitInfo;

    private Dictionary<int, int> guestBonus;
    private Hashtable searchParam = new Hashtable();

    private int workTime;

    private int startTime;
    private int finishTime;
    private float _spriteHeight;

    private Dictionary<int, int> refBonus = new Dictionary<int, int>();
    private string matSid;

    /// <summary>
    /// The building counts as finished once its level reaches the number of development stages that
    /// Start reads from the unit data.
    /// </summary>
    private bool IsBuilded
    {
        get
        {
            return unitLevel >= openProductLevel;
        }
    }

    public override void Start()
    {
        base.Start();

        _spriteHeight = GetComponent<SpriteRenderer>().sprite.rect.height;

        unitInfo = GameData.GetModel<BarterUnitModel>().GetBarter(sid);

        _animator = GetComponent<Animator>();
        _animator.SetInteger("Level", unitLevel);

        openProductLevel = unitInfo.Devel.Obj.Count;

        // Units just placed from the shop or stock skip restoring saved work and the notification
        // here; AfterPurchase does that work for them.
        if (!replace.fromShopOrStock)
        {
            if (WorldManager.instance.IsFriendWorld)
            {
                if (IsBuilded)
                    CreateBonusData();
            }
            else
            {
                // Saved work is resumed only after every unit has loaded, because StartWork saves
                // the unit through WorldManager.
                UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
            }
            if (!IsBuilded)
                CreateNotification(type);
        }
    }

    private void StartWorkOnAllUnitsLoad()
    {
        StartWork(upgrade, crafted, ExtraInfo);
        // The handler removes itself, so it resumes the work only once.
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    public override void AfterPurchase()
    {
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash(
            "x", transform.position.x,
            "y", transform.parent.transform.position.y - 2f,
            "time", 2f));

        Clicked();

        if (IsBuilded)
            return;

        CreateNotification(type);
        UpdateSamplePosition();
    }

    public override void Clicked()
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            GuestClicked(unitInfo.Treasure);
            return;
        }

        // A finished upgrade must be collected before the normal click behaviour applies.
        if (unitState == UnitState.NeedCollect)
            Collect(false);
        else
            base.Clicked();
    }

    public override void OpenWindow()
    {
        if (IsBuilded)
        {
            OpenBarterWindow();
        }
        else
        {
            if (unitState == UnitState.Upgrade)
            {
                // While an upgrade runs, the speed-up window gets the stored start and finish
                // times.
                WindowManager.instance.helper.OpenSpeedWindow(startTime, finishTime);
            }
            else
            {
                Hashtable parammap = new Hashtable();
                parammap.Add("data", unitInfo.Devel);
                WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.Normal, parammap);
            }
        }
    }

    private void OpenBarterWindow()
    {
        if (matSid != null)
        {
            // matSid is only set by OnHelp. The shared table is cleared straight after queuing, so
            // the next Add of "target" does not hit a duplicate key, and matSid is reset so later
            // openings carry no target.
            searchParam.Add("target", int.Parse(matSid));
            WindowManager.instance.AddWindowToQueue(WindowUtility.barterWindow, WindowPriority.Normal, searchParam);
            searchParam.Clear();
            matSid = null;
        }
        else
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.barterWindow, WindowPriority.Normal, null);
        }
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);

        // The else belongs to the inner if. With fId "0", a non-zero upgrade starts the countdown
        // and zero returns without saving. Any other fId only saves the unit.
        if (fId == "0")
            if (upgrade != 0)
                StartUpgrade();
            else
                return;

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    private void Tick()
    {
        // Counts down one unit per timer tick and calls FinishWork once the count reaches zero.
        if (workTime > 0)
            workTime--;

        else
            FinishWork();
    }

    protected override void RefreshTime()
    {
        if (WorldManager.instance.IsFriendWorld)
            return;

        // After a server time sync, the remaining time is recalculated from the fixed finish time,
        // so drift in the tick count is corrected.
        workTime = finishTime - UnixTime.instance.GetNowTime();
    }

    private void StartUpgrade()
    {
        unitState = UnitState.Upgrade;

        finishTime = upgrade;
        // upgrade holds the finish timestamp. For example, upgrade 1000 at now 940 gives 60
        // remaining. A finish time already in the past is clamped to 0.
        workTime = upgrade - UnixTime.instance.GetNowTime();
        if(workTime <= 0)
            workTime = 0;
        try
        {
            startTime = finishTime - 1;
        }
        catch (System.Exception exp)
        {
            Debug.LogException(exp);
        }
        if (upgrade != 0)
        {
            GameObject confirmObj = Instantiate(PrefabsManager.instance.constructConfirm, Vector3.zero, Quaternion.identity);
            confirmObj.transform.parent = transform;
            // Sprite height in pixels is scaled by 0.01 to get world units, then by 0.9. A
            // 200-pixel sprite puts the confirm marker 1.8 units up.
            float spHeight = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;
            confirmObj.transform.localPosition = new Vector3(0, spHeight, 0);
            confirmObj.transform.localEulerAngles = Vector3.zero;
            ConstructConfirm confirm = confirmObj.GetComponent<ConstructConfirm>();
            confirm.Initialization(workTime);
            HideNotification();
            ExtraInfo = "0";
            confirm.SetPos(gameObject);
        }

        UnixTime.OnServerTimeSync += RefreshTime;
        SubscribeTimer(true, Tick);

        // When the finish time has already passed, the countdown ends at once, and FinishWork
        // removes the subscriptions made just above.
        if (workTime == 0)
            FinishWork();
    }

    private void OnEndUpgrade()
    {
        SoundManager.Instance.PlaySingle("FinishBuilding");

        UnixTime.OnServerTimeSync -= RefreshTime;
        SubscribeTimer(false, Tick);
        TopPanelBridge.UIPanel.Refresh();
        unitState = UnitState.NeedCollect;
    }

    private void CreateBonusData()
    {
        // The Shake treasure is used first, with Treasure as the fallback when Shake is empty.
        string treasure = unitInfo.Shake;
        if (string.IsNullOrEmpty(treasure))
            treasure = unitInfo.Treasure;

        TreasuresManager.instance.Generate(treasure, false, ref refBonus, TreasuresManager.TreasureType.SIMPLE);
    }

    private void InstantiateBonusItem()
    {
        GameObject matObj = Instantiate(PrefabsManager.instance.bonusItem, Vector3.zero, Quaternion.identity);
        matObj.transform.parent = transform;
        float spHeight = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f;
        // Short sprites get the offset doubled. For example, 80 pixels gives 0.8, which becomes
        // 1.6.
        if (spHeight < 1)
            spHeight *= 2;

        matObj.transform.localPosition = new Vector3(0, spHeight, 0);
        matObj.transform.localEulerAngles = Vector3.zero;
        SpriteRenderer[] childMatSpritesContainer = matObj.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in childMatSpritesContainer)
        {
           if (!Cloud.CheckCloud(renderer))
            {
                renderer.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                // Cloud sprites are left alone. Every other child is drawn on the building's
                // layer, three orders above its own offset.
                renderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + renderer.sortingOrder + 3;
            }
        }
        // Material key 2 is preferred. Without it, the first key in the bonus dictionary is used.
        int mat = 2;
        if (!guestBonus.Keys.Contains(2))
            mat = guestBonus.Keys.First();
        int _materialSid = GameData.GetModel<MaterialsDataModel>().GetMaterial(mat).Collection;
        // The material's collection sprite is shown when it has one. Otherwise the sprite for the
        // material id itself is shown.
        if (_materialSid != 0)
            matObj.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(_materialSid);
        else
            matObj.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(mat);

        BonusItem item = matObj.GetComponent<BonusItem>();
        if (item != null)
        {
            item.SetPos(gameObject);
        }
    }

    public override void Collect(bool isConstruct)
    {
        CollectUpgrade();

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    private void CollectUpgrade()
    {
        ParticleManager.instance.GenerateConstructParticle(transform);

        unitState = UnitState.None;

        upgrade = 0;
        crafted = 0;
        unitLevel++;
        // The construct marker is released and destroyed before the level is shown, so a later
        // upgrade can create a new one.
        GetComponentInChildren<ConstructConfirm>().MouseUp();
        Destroy(GetComponentInChildren<ConstructConfirm>().gameObject);

        _animator.SetInteger("Level", unitLevel);

        // While development stages remain, a new notification is shown and ExtraInfo is reset to
        // "0".
        if (!IsBuilded)
        {
            CreateNotification(type);
            ExtraInfo = "0";
            UpdateSamplePosition();
        }
        else
            HideNotification();
    }

    private void UpdateSamplePosition()
    {
        // Stopping by name before restarting keeps only one polling coroutine running.
        StopCoroutine("LazySampleUpdate");
        StartCoroutine("LazySampleUpdate");
    }

    private IEnumerator LazySampleUpdate()
    {
        float secondsToWait = 3;
        var buildingSprite = GetComponent<SpriteRenderer>();
        var firstSpriteHeight = _spriteHeight;
        // Checks every 0.1 s for about three seconds. Once the building's sprite height differs
        // from the one cached at entry, the notification is repositioned on each later check.
        while (secondsToWait > 0)
        {
            yield return new WaitForSeconds(0.1f);
            secondsToWait -= 0.1f;
            _spriteHeight = buildingSprite.sprite.rect.height;
            if (firstSpriteHeight != _spriteHeight)
            {
                var notification = GetComponentInChildren<NotificationSample>();
                if (notification)
                    notification.SetPos(gameObject);
            }
        }
    }

    public override void FinishWork()
    {
        switch (unitState)
        {
            case UnitState.Upgrade:
                OnEndUpgrade();
                // The upgrade field now records the time the upgrade finished, not the planned
                // finish time.
                upgrade = UnixTime.instance.GetNowTime();
                if (GetComponentInChildren<ConstructConfirm>())
                    GetComponentInChildren<ConstructConfirm>().CompleteProduct();
                break;
        }

        // The unsubscribing runs in every state, so a call made outside an upgrade also stops the
        // countdown.
        UnixTime.OnServerTimeSync -= RefreshTime;
        SubscribeTimer(false, Tick);
    }

    public override bool OnHelp(object param)
    {
        OnHelpParameter p = (OnHelpParameter)param;
        JsonData data = p.jsonData;
        // Every non-digit is stripped from the JSON text. For example, {"sid":125} becomes "125",
        // which OpenBarterWindow later parses as an int.
        matSid = Regex.Replace(data.ToJson(), @"\D", string.Empty);
        StartCoroutine(MoveToBarter());
        return true;
    }

    private IEnumerator MoveToBarter()
    {
        // After a 0.2 s wait, the unit is marked as picked and clicked, which leads through the
        // normal window path to the barter window.
        yield return new WaitForSeconds(0.2f);
        base.OnHelp(null);
        RaycastThrow.Instance.pickedUnit = gameObject;
        Clicked();
    }

    public override void DeleteUnit()
    {
        base.DeleteUnit();
        // A finished but uncollected upgrade is collected and saved before the unit is disabled.
        if (unitState == UnitState.NeedCollect)
            Collect(false);

        UnixTime.OnServerTimeSync -= RefreshTime;
        SubscribeTimer(false, Tick);
        enabled = false;
    }
}
