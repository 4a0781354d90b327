/*
 * Drives a building unit through two timed phases, construction or upgrade and crafting of a
 * product, and then the collection of the result. Start reads the building data and takes the
 * level at which production opens from the craft dictionary. For a busy saved unit it defers
 * timing until all units are loaded. StartWork receives server timestamps, and StartUpgrade or
 * StartProduct derive finishTime and workTime from them. Tick then counts workTime down once per
 * timer tick and at zero calls Upgrade or Product, which set NeedCollect and unsubscribe from the
 * timer and time-sync events. Collect grants level rewards or crafted materials to Stock and
 * resets the state, while FinishWork and TakeAwayProductLeftTime shorten the remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using LitJson;
using UnityEngine;

/// <summary>
/// Компонент юнита, являющегося зданием
/// </summary>
public class Building : Unit, EventDrivenCore.IProduct
{
    /// <summary>
    /// Делегат для вызова событий начала и окончания создания продукта
    /// </summary>
    public delegate void buildingDelegate();

    /// <summary>
    /// Обработчик событий старта и окончания создания продукта
    /// </summary>
    public event buildingDelegate OnProduct;

    /// <summary>
    /// Спрайт сэмпла материала (в очереди)
    /// </summary>
    private GameObject _material = null;

    /// <summary>
    /// Emission is switched on by StartProduct only while crafting time remains and switched off by
    /// Product; a null effect is skipped in both places.
    /// </summary>
    public ParticleSystem specialEffect;

    /// <summary>
    /// Server time at which the current craft started; StartProduct adds the recipe time to it to
    /// get finishTime, and Product moves it to finishTime.
    /// </summary>
    [HideInInspector] public int lastCrafted = 0;

    /// <summary>
    /// Created on the first StartProduct; later products are added to the same queue instead of
    /// creating a new one.
    /// </summary>
    private MaterialSampleQueue materialSampleQueue = null;

    /// <summary>
    /// Сколько осталось работать юниту
    /// </summary>
    public int workTime;

    /// <summary>
    /// Текущие время на сервере, когда сработало crafted по ресурсу
    /// </summary>
    private int startTime;

    /// <summary>
    /// Текущие время на сервере, когда закончиться работа над продуктом
    /// </summary>
    private int finishTime;

    /// <summary>
    /// Pixel height of the building sprite, used to place the construct confirm and the material
    /// sample above the building; LazySampleUpdate refreshes it when the sprite changes.
    /// </summary>
    private float _spriteHeight = 0;

    /// <summary>
    /// Начали крафт из квеста?
    /// </summary>
    private bool helpFromQuest = false;

    /// <summary>
    /// Аниматор юнита
    /// </summary>
    private Animator animator;
    
    /// <summary>
    /// Отображаемый материал при поиске
    /// </summary>
    private int _sidToSearchInWindow = -1;

    /// <summary>
    /// Данные для юнита
    /// </summary>
    private GameDataModel.BuildingData _unitInfo;
    
    /// <summary>
    /// Overwritten from the building data in Start.
    /// </summary>
    public bool ADskip = true;
    public int currentlySelectedFid =-1;

    public override void Start()
    {
        base.Start();
        
        // Read first, because the placement code reached from this method (UpdateSamplePosition,
        // StartUpgrade) depends on it.
        _spriteHeight = GetComponent<SpriteRenderer>().sprite.rect.height;
        
        UnitsManager.instance.AddBuilding();
        
        _unitInfo = GameData.GetModel<GameDataModel.BuildingDataModels>().GetBuilding(sid);
        
        animator = GetComponent<Animator>();
        
        helpFromQuest = false;
        GetComponent<Replace>().oldSortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;

        //Определяем уровень открытия продукта 
        DictInt_DictIntInt CraftDict = _unitInfo.Devel.Craft;

        // Only the first enumerated key is used, because the loop breaks after one pass; with
        // craft keys {3, 5} enumerated in that order, openProductLevel becomes 3, and an empty
        // dictionary leaves it unchanged.
        ICollection<int> keyColl = CraftDict.Keys;
        foreach (int key in keyColl)
        {
            openProductLevel = key;
            break;
        }
        
        // A unit that is not placed from the shop or stock is being restored from saved state, so
        // saved work may need resuming.
        if (!replace.fromShopOrStock) //Идет установка копии юнита
        {
            // In a friend's world, a building that has reached its production level offers a
            // treasure bonus instead of resuming its own work.
            if (WorldManager.instance.IsFriendWorld && unitLevel >= openProductLevel)
            {
                CreateFriendBonus(_unitInfo.Treasure);
            }
            else
            {
                unitState = UnitState.None;
                
                if (IsBusy)
                {
                    // The saved crafted time becomes the craft start time from which StartProduct
                    // derives finishTime.
                    lastCrafted = crafted;
                    // Timing is deferred until every unit is loaded; StartWorkOnAllUnitsLoad then
                    // subscribes to the timer and removes itself from this event.
                    UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
                }
                else if (unitLevel < openProductLevel)
                {
                    // Below the production level the unit shows a notification, and its position
                    // is refreshed once the sprite settles.
                    CreateNotification(type);
                    UpdateSamplePosition();
                }
            }
        }
        else
        {
            unitState = UnitState.None;
        }

        maxLevel = _unitInfo.Devel.Obj.Count;
        
        //Есть ли возможность пропустить крафт материала в слоте бесплатно
        ADskip = _unitInfo.ADskip;
        
        //Устанавливаем состояние юнита для посещения гостем
        if (WorldManager.instance.IsFriendWorld)
        {
            // For a visitor the level is forced to the number of construction requirement entries,
            // so the fully built stage is shown.
            unitLevel = _unitInfo.Devel.Req.Count;
        }

        animator.SetInteger("Level", unitLevel);

        // Restores the product animation when saved work remains.
        if (workTime > 0)
        {
            animator.ResetTrigger("Ready");
            animator.SetTrigger("Product");
        }
    }

    private void StartWorkOnAllUnitsLoad()
    {
        // Removing before adding keeps exactly one Tick subscription even if this runs after
        // StartWork has already subscribed.
        Timer.OnTick -= Tick;
        Timer.OnTick += Tick;

        // An idle unit resumes upgrade timing from the upgrade timestamp, and a busy one resumes
        // product timing from ExtraInfo.
        if (!IsBusy)
        {
            StartUpgrade();
        }
        else
        {

            StartProduct();
        }

        UnixTime.OnServerTimeSync += RefreshTime;
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    /// <summary>
    /// Defers the help handling to a coroutine and reports the help as accepted at once.
    /// </summary>
    public override bool OnHelp(object param)
    {
        base.OnHelp(param);

        StartCoroutine(Help(param));

        return true;
    }

    private IEnumerator Help(object param)
    {
        // Waits one frame before acting on the help request.
        yield return null;

        // A finished result is collected before the click is simulated below.
        if (unitState == UnitState.NeedCollect)
        {
            Collect(false);
        }

        OnHelpParameter helpParameter = param as OnHelpParameter;
        JsonData incomeData = helpParameter.jsonData;

        // The first target id is kept so the production window can highlight that material;
        // OpenWindow resets it to -1 after use.
        _sidToSearchInWindow = (int) incomeData["target"][0];

        // The button shine is requested only when the help comes from a quest reward event.
        if (incomeData.Keys.Contains("event") && incomeData["event"].ToString() == "reward")
        {
            helpFromQuest = true;
        }
        else
        {
            helpFromQuest = false;
        }
        
        Clicked();
        
        // An unbuilt unit additionally opens help pointing at the construction window.
        if (unitLevel <= 0)
        {
            UnitWindowHelp.Instance.WindowHelpSub(incomeData, UnitWindowHelp.WindowType.ConstructionWindow);
        }
    }

    public override void AfterPurchase()
    {
        // During the teaching phase the base purchase handling is skipped entirely.
        if (!WorldManager.instance.IsTeachPhase)
        {
            base.AfterPurchase();
        }

        // Если level меньше начального, но больше установленного золотом, то устанавливаем уровень в начальный.
        int startLevel = _unitInfo.Start;
        // Raises the level to the configured start level; for example, with Start 2 and unitLevel
        // 1, the level becomes 2, and a higher level is kept as it is.
        if (startLevel > unitLevel)
            unitLevel = startLevel;

        if (unitLevel < openProductLevel)
        {
            CreateNotification(type);
            UpdateSamplePosition();
        }
    }

    /// <summary>
    /// Был совершен клик по юниту
    /// </summary>
    public override void Clicked()
    {
        // Visitors get the guest treasure action; the owner collects a ready result or otherwise
        // falls through to the base click handling.
        if (WorldManager.instance.IsFriendWorld)
        {
            GuestClicked(_unitInfo.Treasure);
        }
        else
        {
            if (unitState == UnitState.NeedCollect)
            {
                Collect(false);
            }
            else
            {
                base.Clicked();
            }
        }
    }

    /// <summary>
    /// Открытие окна юнита
    /// </summary>
    public override void OpenWindow()
    {
        Hashtable windowParameters = new Hashtable();

        // While under construction, only the speed-up window with the construction start and
        // finish times opens.
        if (unitState == UnitState.Upgrade)
        {
            WindowManager.instance.helper.OpenSpeedWindow(startTime, finishTime);
            return;
        }

        windowParameters.Add("target", this);
        
        // The production window opens once the production level is reached; below it, the
        // construct window receives the development data.
        if (unitLevel >= openProductLevel)
        {
            bool needSearchMaterialShine = false;
            if (helpFromQuest)
            {
                needSearchMaterialShine = true;
            }
            else
            {
                needSearchMaterialShine = false;
            }
            // The quest flag is consumed here, so the shine appears only on the first window
            // opened after the help.
            helpFromQuest = false;
            windowParameters.Add("needButtonShine", needSearchMaterialShine);
            windowParameters.Add("searchedMaterialSid", _sidToSearchInWindow);
            
            WindowManager.instance.AddWindowToQueue(WindowUtility.productionWindow, WindowPriority.Normal, windowParameters);
            _sidToSearchInWindow = -1;
        }
        else
        {
            windowParameters.Add("data", _unitInfo.Devel);

            WindowManager.instance.AddWindowToQueue(WindowUtility.constructWindow, WindowPriority.Normal, windowParameters);
        }
    }

    /// <summary>
    /// Запустить строительство/создание продукта, в зависимости от fId.
    /// <para><code>fId = "0"</code> - стоит флаг на строительство
    /// <para><code>fId != "0"</code> - стоит флаг на получение ресурса</para>
    /// </para>
    /// </summary>
    /// <param name="upgrade"></param>
    /// <param name="crafted"></param>
    /// <param name="fId"></param>
    public override void StartWork(int upgrade, int crafted, string fId)
    {
        // The world record is updated before any branch, so the stored unit reflects the call even
        // when only ExtraInfo changes.
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        
        // An fId of "0" means construction; upgrade then holds the server time at which
        // construction ends.
        if (fId == "0")
        {
            this.upgrade = upgrade;
            this.crafted = crafted;
            lastCrafted = this.crafted;
            ExtraInfo = "0";
            // StartUpgrade may call FinishWork immediately if the end time has already passed.
            StartUpgrade();

            UnixTime.OnServerTimeSync += RefreshTime;

            Timer.OnTick -= Tick;
            Timer.OnTick += Tick;
        }
        else
        {
            // A busy building only records the new fId, and running timing is not restarted.
            if (!IsBusy)
            {
                this.upgrade = upgrade;
                this.crafted = crafted;
                lastCrafted = this.crafted;
                ExtraInfo = fId;
                StartProduct();

                UnixTime.OnServerTimeSync += RefreshTime;

                Timer.OnTick -= Tick;
                Timer.OnTick += Tick;
            }
            else
            {
                ExtraInfo = fId;
            }
        }
    }
    
    /// <summary>
    /// Открыть новый слот под производство при усилении здания
    /// </summary>
    public void OpenProductSlot()
    {
        // A capacity of 0 is treated as 1, so the first call yields 2; for example 0 becomes 2 and
        // 2 becomes 3.
        if (capacity == 0)
            capacity = 1;

        capacity++;
    }
    
    /// <summary>
    /// Запуск производства продукта
    /// </summary>
    private void StartProduct()
    {
        ((EventDrivenCore.IProduct) this).StartProduct();
        
        // A result already waiting for collection keeps the NeedCollect state.
        if (unitState != UnitState.NeedCollect)
            unitState = UnitState.Product;

        // ExtraInfo holds the crafting id as text, so int.Parse throws on a non-numeric value.
        GameDataModel.CraftingData crafting = GameData.GetModel<GameDataModel.CraftingDataModels>().GetCrafting(int.Parse(ExtraInfo));
        int finishProductTime = crafting.Time;

        // Example: lastCrafted 1000, recipe time 300 and now 1100 give finishTime 1300 and
        // workTime 200.
        finishTime = lastCrafted + finishProductTime;
        workTime = finishTime - UnixTime.instance.GetNowTime();

        // An already elapsed craft is clamped to zero, and the effect starts only when time
        // remains.
        if (workTime <= 0)
            workTime = 0;
        else if (specialEffect != null)
        {
            ParticleSystem.EmissionModule em = specialEffect.emission;
            em.enabled = true;
        }

        TopPanelBridge.UIPanel.Refresh();
        
        int timeToStart = crafting.Time;
        // Because finishTime was built from lastCrafted, startTime equals lastCrafted here.
        startTime = finishTime - timeToStart;
        animator.ResetTrigger("Ready");
        animator.SetTrigger("Product");
        
        // The first product instantiates and places the sample queue, while later products are
        // appended with their remaining time.
        if (materialSampleQueue == null)
        {
            _material = Instantiate(PrefabsManager.instance.materialSampleQueue);

            materialSampleQueue = _material.GetComponent<MaterialSampleQueue>();
            materialSampleQueue.Create(this, ExtraInfo, workTime);

            UpdateMaterialSample();
        }
        else
        {
            materialSampleQueue.Add(ExtraInfo, workTime);
        }
    }

    /// <summary>
    /// При первой подгрузке сетки в LocalPathGrid при неопределённой позиции юнита инициализируем сетку с верной позицией юнита
    /// </summary>
    private void CheckGridInitialization()
    {
        // Creates the local path grid only once, from this unit's footprint and grid position.
        if (!LocalPathGrid.IsInitialized)
        {
            LocalPathGrid.CreateGrid(Area.AreaToVector2(lengthXwidth), replace.positionInGrid);
        }
    }
    
    /// <summary>
    /// Запуск строительства юнита
    /// </summary>
    private void StartUpgrade()
    {
        // upgrade holds the construction end timestamp; for example, upgrade 5000 at now 4800
        // gives workTime 200, and a requirement time of 600 gives startTime 4400.
        unitState = UnitState.Upgrade;
        finishTime = upgrade;
        workTime = upgrade - UnixTime.instance.GetNowTime();

        if (workTime <= 0)
            workTime = 0;

        startTime = finishTime - _unitInfo.Devel.Req[unitLevel].t;

        // A zero upgrade timestamp means no construction is pending, so no confirm marker is
        // created.
        if (upgrade != 0)
        {
            GameObject constructConfirm = Instantiate(PrefabsManager.instance.constructConfirm);
            constructConfirm.transform.parent = transform;

            // The marker sits at 0.9 of the sprite height scaled by 0.01; a 200-pixel sprite gives
            // 1.8.
            float constructConfirmDeltaHeight = _spriteHeight * 0.01f * 0.9f;

            constructConfirm.transform.localPosition =
                new Vector3(0, constructConfirmDeltaHeight, 0);
            constructConfirm.transform.localEulerAngles = Vector3.zero;

            //Блок присваивания SortingOrder спрайту Строительства
            SpriteRenderer[] goSR = constructConfirm.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in goSR)
            {
                if (!Cloud.CheckCloud(sr)) // Если спрайт не облако - присваивается SortingOrder
                {
                    // Each non-cloud sprite is shifted two above the building's order while
                    // keeping its own relative order, so the marker draws over the building.
                    sr.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + sr.sortingOrder + 2;
                }
            }

            constructConfirm.GetComponent<ConstructConfirm>().Initialization(workTime);
        }

        HideNotification();

        // If the end time has already passed, the upgrade completes at once.
        if (workTime == 0)
            FinishWork();
    }

    private void Tick()
    {
        // Counts down while more than one unit remains; at workTime 2 it becomes 1, and at
        // workTime 1 the finish branch runs on that tick.
        if (workTime - 1 > 0)
            workTime--;
        else
        {
            workTime = 0;

            switch (unitState)
            {
                case UnitState.Upgrade:
                    Upgrade();
                    break;
                case UnitState.Product:
                    Product();
                    break;
                case UnitState.NeedCollect:
                    // A waiting result is treated as construction when the upgrade timestamp is
                    // set, and as a product otherwise.
                    if (upgrade != 0)
                        Upgrade();
                    else
                        Product();
                    break;
            }
        }
    }

    /// <summary>
    /// Обновление остатка времени работы юнита
    /// </summary>
    protected override void RefreshTime()
    {
        // Visitors and idle units have no running timer to correct.
        if (WorldManager.instance.IsFriendWorld)
            return;

        if (unitState == UnitState.None)
            return;

        // Recomputes the remainder from the fixed finish time after a server time sync instead of
        // trusting the local countdown.
        workTime = finishTime - UnixTime.instance.GetNowTime();

        // Only product timing is mirrored in the sample queue.
        if(unitState == UnitState.Product && materialSampleQueue != null)
            materialSampleQueue.RefreshTime(workTime);
    }

    /// <summary>
    /// Был ли завершен апгрейд юнита
    /// </summary>
    protected override void Upgrade()
    {
        base.Upgrade();
        TopPanelBridge.UIPanel.Refresh();

        // Marks the construction result as ready; Collect later raises the level.
        unitState = UnitState.NeedCollect;

        // Both unsubscriptions stop further Tick and time-sync calls after completion.
        UnixTime.OnServerTimeSync -= RefreshTime;
        Timer.OnTick -= Tick;
    }

    /// <summary>
    /// Был ли завершен крафт ресурса юнитом
    /// </summary>
    protected override void Product()
    {
        if (specialEffect != null)
        {
            ParticleSystem.EmissionModule em = specialEffect.emission;
            em.enabled = false;
        }

        TopPanelBridge.UIPanel.Refresh();

        // The next product's start time defaults to this product's finish time.
        lastCrafted = finishTime;
        unitState = UnitState.NeedCollect;

        ((EventDrivenCore.IProduct) this).FinishProduct();

        // Clears the static flag on the Replace component once a product is ready.
        replace.isStatic = false;

        UnixTime.OnServerTimeSync -= RefreshTime;
        Timer.OnTick -= Tick;
        
        animator.ResetTrigger("Product");
        animator.SetTrigger("Ready");
    }

    /// <summary>
    /// Сбор произведённого продукта юнитом
    /// </summary>
    /// <param name="isConstruct">Нацелен ли сбор на строительство строения</param>
    public override void Collect(bool isConstruct)
    {
        // A nonzero upgrade timestamp means the waiting result is construction: the level rises
        // and that level's rewards are granted.
        if (upgrade != 0)
        {
            ParticleManager.instance.GenerateConstructParticle(this.transform);
            unitLevel++;
            if (unitLevel < openProductLevel)
            {
                CreateNotification(string.Empty);
                UpdateSamplePosition();
            }
            
            upgrade = 0;
            animator.SetInteger("Level", unitLevel);

            // Rewards are indexed by the new level minus one; raising level 2 to 3 reads Rew[2].
            DictInt_Int Rewards = _unitInfo.Devel.Rew[unitLevel - 1];
            // The copy lets the confirm marker show the same amounts that are added to Stock in
            // this loop.
            Dictionary<int, int> rewards = new Dictionary<int, int>(Rewards.Count);
            
            foreach (int materId in Rewards.Keys)
            {
                rewards.Add(materId, Rewards[materId]);
                Stock.instance.Add(materId, Rewards[materId]);
            }

            ExtraInfo = "0";

            ConstructConfirm constructConfirm = GetComponentInChildren<ConstructConfirm>();
            if (constructConfirm != null)
                constructConfirm.Take(rewards);
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
            unitState = UnitState.None;
        }
        else
        {
            // A product collection needs a sample queue or bonus item child; otherwise a cloud
            // child, if present, receives the click and the method returns without changing state.
            if (GetComponentInChildren<MaterialSampleQueue>())
            {
                GetComponentInChildren<MaterialSampleQueue>().Take();
            }
            else if (!GetComponentInChildren<BonusItem>())
            {
                if (GetComponentInChildren<Cloud>())
                    GetComponentInChildren<Cloud>().MouseUp();
                return;
            }

            crafted = lastCrafted;
            GameDataModel.CraftingData crafting =
            GameData.GetModel<GameDataModel.CraftingDataModels>().GetCrafting(int.Parse(ExtraInfo));

            int craftedMaterialSid = crafting.Out;
            int countMaterials = crafting.Count;

            // A failed quest check is only logged, so the material is still added to Stock.
            try
            {
                QuestManager.instance.CheckAction(type, "storage", craftedMaterialSid, countMaterials);
            }
            catch
            {
                Debug.LogError("No pair TYPE-EVENT in quest.json");
            }

            GameDataModel.MaterialsData material = GameData.GetModel<GameDataModel.MaterialsDataModel>().GetMaterial(craftedMaterialSid);
            Stock.instance.Add(craftedMaterialSid, countMaterials);
            animator.SetInteger("Level", unitLevel);

            // Statistics must be recorded before ExtraInfo is reset, because they parse the
            // crafting id from it.
            StatisticsCollector.AddToCraftsStatistic(sid, int.Parse(ExtraInfo));

            ExtraInfo = "0";
            crafted = 0;
            unitState = UnitState.None;
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        }
    }

    /// <summary>
    /// Срабатывает, когда пользователь пропускает время и закканчивается процесс
    /// </summary>
    public override void FinishWork()
    {
        // Runs when the user skips the remaining time; the Upgrade case sets upgrade to the
        // current time so that Collect still takes the construction branch.
        switch (unitState)
        {
            case UnitState.Upgrade:
                SoundManager.Instance.PlaySingle("FinishBuilding");
                
                Upgrade();
                upgrade = UnixTime.instance.GetNowTime();

                GetComponentInChildren<ConstructConfirm>().CompleteProduct();
                
                break;
            case UnitState.NeedCollect:
            case UnitState.Product:
                //Вычисляем время, которое прошло до закрытия игры
                finishTime -= workTime;
                crafted -= workTime;
                workTime = 0;

                materialSampleQueue.Finish();
                WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

                Product();
                // OnProduct is raised only on this skip path, not when Tick finishes a product.
                if (OnProduct != null)
                    OnProduct();
                break;
        }
    }

    public int GetFullCraftTime()
    {
        GameDataModel.CraftingDataModels craftingDataModels = GameData.GetModel<GameDataModel.CraftingDataModels>();
        // Returns the recipe's full duration while busy, and 0 when idle or when the crafting
        // model is missing.
        if (IsBusy)
            return (craftingDataModels) ? craftingDataModels.GetCrafting(int.Parse(ExtraInfo)).Time : 0;
        else
            return 0;
    }

    /// <summary>
    /// Получить остаток времени работы юнита
    /// </summary>
    /// <returns>Остаток времени в секундах</returns>
    public int GetWorkTime()
    {
        return workTime;
    }

    /// <summary>
    /// Списать оставшееся время работы у юнита с помощью BoostTap'а
    /// </summary>
    /// <param name="boostTime">Количество вычитаемого времени</param>
    public void TakeAwayProductLeftTime(int boostTime)
    {
        // Moves every time field back by boostTime; workTime 200 and finishTime 1300 with a boost
        // of 60 become 140 and 1240, and lastCrafted follows crafted.
        workTime -= boostTime;
        finishTime -= boostTime;
        crafted -= boostTime;
        lastCrafted = crafted;
        materialSampleQueue.TakeOffProductTime(boostTime);
        GenerateHudText(boostTime);
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }
    
    /// <summary>
    /// Создание анимации вылетающей надписи при использовании фрагмента ускорения
    /// </summary>
    /// <param name="boostTime">Какое время было списано</param>
    private void GenerateHudText(int boostTime)
    {
        Color color = Color.green;
        Vector3 mousePosition = InputController.InputPosition;
        
        // The z value of 10 is the depth ScreenToWorldPoint uses to turn the pointer position into
        // a world point.
        mousePosition.z = 10.0f;
        Vector3 objectPosition = Camera.main.ScreenToWorldPoint(mousePosition) - transform.position;
        Vector3 targ = objectPosition;
        GameObject currentHudText = HUDText.CreateTextUnparent("- " + TimeConverter.timeToCuts(boostTime), 
                        GetComponent<SpriteRenderer>().sortingOrder, targ, transform);
        
        currentHudText.transform.position = transform.position;
        
        HUDText.SetTextParams(currentHudText, color, 0.04f);
    }
    
    /// <summary>
    /// Инициализация спрайта сэмпла
    /// </summary>
    private void UpdateMaterialSample()
    {
        _material.transform.parent = transform;

        
        // The sample sits at 0.009 of the sprite height plus the configured offset; a 200-pixel
        // sprite gives 1.8 before the offset.
        float materialSampleDeltaHeight = _spriteHeight * 0.018f * 0.5f;

        _material.transform.localPosition =
            new Vector3(MaterialSampleDeltaPosition.x, materialSampleDeltaHeight + MaterialSampleDeltaPosition.y, 0);
        _material.transform.localEulerAngles = Vector3.zero;

        //Блок присваивания SortingLayerName и SortingOrder спрайту Материала
        SpriteRenderer[] goSR = _material.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in goSR)
        {
            if (!Cloud.CheckCloud(sr)) // Если спрайт не облако - присваивается SortingOrder
            {
                // Sample sprites take the building's original sorting layer recorded in Start and
                // are ordered two above the building.
                sr.sortingLayerName = GetComponent<Replace>().oldSortingLayerName;
                sr.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + sr.sortingOrder + 2;
            }
        }

        UpdateSamplePosition();
    }
    
    private void UpdateSamplePosition()
    {
        // Stopping by name first keeps a single polling coroutine running.
        StopCoroutine("LazySampleUpdate");
        StartCoroutine("LazySampleUpdate");
    }
    
    /// <summary>
    /// Polls every 0.1 seconds for about three seconds; the first time the sprite height changes,
    /// it stores the new height, repositions the notification and material sample once, and stops.
    /// </summary>
    private IEnumerator LazySampleUpdate()
    {
        float secondsToWait = 3f;
        SpriteRenderer buildingSprite = GetComponent<SpriteRenderer>();

        float firstSpriteHeight = _spriteHeight;

        while (secondsToWait > 0f)
        {
            yield return new WaitForSeconds(0.1f);
            secondsToWait -= 0.1f;

            _spriteHeight = buildingSprite.sprite.rect.height;
            if (firstSpriteHeight != _spriteHeight)
            {
                NotificationSample notificationSample  = 
                    GetComponentInChildren<NotificationSample>();
                
                if (notificationSample)
                {
                    notificationSample.SetPos(gameObject);
                }
                
                if (_material)
                {
                    UpdateMaterialSample();
                }

                break;
            }
        }
    }
    
    /// <summary>
    /// Поиск юнита в островах с определенными параметрами
    /// </summary>
    /// <param name="sids">Список идентификаторов необходимых юнитов</param>
    /// <param name="needCollect">Бустить юнита, не в крафтинге / строительстве?</param>
    /// <returns>Возвращает ссылку на юнит с наименьшим оставшимся временем до окончания крафтинга / строительства</returns>
    public override SearchUnit.SearchUnitModule.UnitSearchResult FindUnit(List<int> sids, bool needCollect, string targetSid = "")
    {
        var findModule = SearchUnit.SearchUnitModule.Instance;

        SearchUnit.SearchUnitModule.findUnitArg[] Args = null;
        
        // Six search criteria are passed in the listed order to the search module, which makes the
        // choice; the first four carry the nonzero-level filter, UNFINISHED carries the zero-level
        // filter, and BLOCKED carries none.
        Args = new SearchUnit.SearchUnitModule.findUnitArg[6];
        SearchUnit.SearchUnitModule.findUnitEnum[] addargForFreeCollected = {SearchUnit.SearchUnitModule.findUnitEnum.UNIT_LVL_NOT_ZERO};
        Args[0] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE,
            addArg = addargForFreeCollected,
            del = null
        };
        Args[1] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED,
            addArg = addargForFreeCollected,
            del = null
        };

        SearchUnit.SearchUnitModule.findUnitEnum[] addargForOtherEnums = {SearchUnit.SearchUnitModule.findUnitEnum.UNIT_LVL_ZERO};
        Args[2] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED,
            addArg = addargForFreeCollected,
            del = null
        };
        Args[3] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY,
            addArg = addargForFreeCollected,
            del = null
        };
        Args[4] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED,
            addArg = addargForOtherEnums,
            del = null
        };
        Args[5] = new SearchUnit.SearchUnitModule.findUnitArg
        {
            argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED,
            addArg = null,
            del = null
        };
        
        SearchUnit.SearchUnitModule.UnitSearchResult results = findModule.ChooseUnitBySids(sids, Args, targetSid);
        
        return results;
    }
    
    /// <summary>
    /// Explicit interface members, reached through the casts in StartProduct and Product, that push
    /// the matching event trigger.
    /// </summary>
    void EventDrivenCore.IProduct.StartProduct()
    {
        Push(EventDrivenCore.PushTriggers.StartProduct);
    }

    void EventDrivenCore.IProduct.FinishProduct()
    {
        Push(EventDrivenCore.PushTriggers.FinishProduct);
    }

    /// <summary>
    /// Buildings always report the recipe crafted type.
    /// </summary>
    public override UnitCratedType GetCraftedType()
    {
        return Unit.UnitCratedType.Recipe;
    }
}
