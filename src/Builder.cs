/*
 * Building unit that is constructed level by level until openProductLevel and then crafts
 * materials. StartWork, or StartWorkOnAllUnitsLoad for a saved busy building, calls StartUpgrade
 * or StartProduct. These set unitState and the Unix timestamps and subscribe Tick and RefreshTime.
 * Tick counts workTime down, and at zero Upgrade or Product sets NeedCollect and unsubscribes both
 * handlers. Collect then raises the level and hands the level rewards to ConstructConfirm, or adds
 * the crafted output to Stock. ExtraInfo is "0" for construction and otherwise holds the crafting
 * sid as text. upgrade holds the finish timestamp of a construction, or 0 when there is none.
 */
using UnityEngine;
using System.Collections;
using GameDataModel;
using System.Collections.Generic;
using EventDrivenCore;
using LitJson;

public class Builder : Unit, IProduct
{
	private GameObject _material;
	public ParticleSystem specialEffect;

	[HideInInspector]
	public int lastCrafted = 0;

	MaterialSampleQueue materialSampleQueue;

    /// <summary>
    /// Seconds left in the current job. Tick lowers it by one, and RefreshTime recomputes it from
    /// server time.
    /// </summary>
    public int workTime;
    private int startTime;
    private int finishTime;

	private float _spriteHeight;	
	private bool helpFromQuest;
	public delegate void buildingDelegate();
	public event buildingDelegate OnProduct;

	private Animator animator;

	BuildingData _unitInfo;

	private List<Personages.PersonageModel> curWorkers;

    /// <summary>
    /// True once unitLevel reaches openProductLevel. A building needing 3 construction levels
    /// counts as built at level 3.
    /// </summary>
    public bool IsBuilded
    {
        get { return unitLevel >= openProductLevel; 
        }
    }

	public override void Start ()
	{
		base.Start ();

		_spriteHeight = GetComponent<SpriteRenderer> ().sprite.rect.height;
		UnitsManager.instance.AddBuilding();
		_unitInfo = GameData.GetModel<GameDataModel.BuildingDataModels>().GetBuilding(sid);
		curWorkers = new List<Personages.PersonageModel>();
		animator = GetComponent<Animator>();
		helpFromQuest = false;
		GetComponent<Replace>().oldSortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;

        var craft = _unitInfo.Devel.Craft;
        var keys = craft.Keys;

	    foreach (var k in keys)
	    {
	         openProductLevel = k;
	        break;
	    }

        // openProductLevel ends up as the number of entries in Devel.Req.
        openProductLevel = _unitInfo.Devel.Req.Count; 

		// Covers a building loaded from the saved world, as opposed to one just placed from the
		// shop or stock. In a friend's world a built building only offers a friend bonus.
		// Otherwise a busy building defers restarting its timer until all units are loaded, and an
		// unbuilt one shows its notification.
		if (!replace.fromShopOrStock)
		{
		    if (WorldManager.instance.IsFriendWorld && unitLevel >= openProductLevel)
		    {
                CreateFriendBonus(_unitInfo.Treasure);
		    }
		    else
		    {
		        unitState = UnitState.None;
		        if (IsBusy)
		        {
		            lastCrafted = crafted;
		            // StartWorkOnAllUnitsLoad removes itself from this event, so the deferred
		            // start runs once.
		            UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
		        }
		        else if (unitLevel < openProductLevel)
		        {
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
		
		animator.SetInteger("Level", unitLevel);

		// Switches the animator to production only when workTime is already positive at this
		// point.
		if (workTime > 0)
		{
			animator.ResetTrigger("Ready");
			animator.SetTrigger("Product");
		}
        if (IsBuilded)
        {
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
        }
	}

	private void StartWorkOnAllUnitsLoad()
	{
		Timer.OnTick += Tick;
		// "0" resumes construction. Any other value is parsed by StartProduct as a crafting sid.
		if (ExtraInfo == "0")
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

	public override bool OnHelp(object param)
	{		
		StartCoroutine(help_cor(param));		
		return true;		
	}

	/// <summary>
	/// The base purchase handling is skipped during the teaching phase. The level is then raised to
	/// at least the configured start level.
	/// </summary>
	public override void AfterPurchase()
	{
		if (!WorldManager.instance.IsTeachPhase)
		{
			base.AfterPurchase();
		}
		var startLevel = _unitInfo.Start;
		if (unitLevel < startLevel)
		    unitLevel = startLevel;
		if(unitLevel < openProductLevel)
		{
			CreateNotification(type);
			UpdateSamplePosition();
		}
	}

    public override void Clicked()
    {
        // Sid 309 keeps its collider even when built.
        if (IsBuilded && sid != 309) gameObject.GetComponent<CapsuleCollider>().enabled = false;
        Click();
    }
    public void Click()
	{
		if (WorldManager.instance.IsFriendWorld) return;
		// Order of priority: remaining treasure charges first, then collecting finished work, then
		// the base click handling.
		if (_unitData.capacity > 0)
		{
			giveTreasure();
		}
		else if (unitState == UnitState.NeedCollect)
		{
			Collect(false);
		}
		else
		{			
			base.Clicked ();		
		}
	}

	void giveTreasure()
	{
	    if (_unitInfo.Treasure == string.Empty)
	        return;
		// Each click spends one charge for one treasure roll, so a capacity of 3 gives three
		// rolls.
		if (_unitData.capacity <= 0) return ;
		_unitData.capacity--;
		Dictionary<int, int> resDic = new Dictionary<int, int>();
        List<TreasuresItemVO> compStrings = TreasuresManager.instance.Generate(_unitInfo.Treasure, false, ref resDic, TreasuresManager.TreasureType.SIMPLE);
		Stock.instance.AddAll(resDic);      
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(compStrings, transform.position, true, 2));
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

	}

	public override void OpenWindow()
	{
		Hashtable data = new Hashtable();
		// During construction, the speed-up window is opened with the start and finish timestamps.
		// Otherwise only an unbuilt building opens the construction window, with its Devel data.
		if (unitState == UnitState.Upgrade)
		{
			WindowManager.instance.helper.OpenSpeedWindow(startTime, finishTime);		
			return;
		}
		if (unitLevel >= openProductLevel)
			return;		
		data.Add("data", _unitInfo.Devel);
        WindowManager.instance.AddWindowToQueue (WindowUtility.constructWindow, WindowPriority.Normal, data);
	}

	public override void StartWork(int upgrade, int crafted, string fId)
	{
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);	
			// fId "0" starts construction. A craft starts only when the building is not busy, and
			// while it is busy only ExtraInfo takes the new id.
			if (fId == "0")
			{				
				this.upgrade = upgrade;
				this.crafted = crafted;
				lastCrafted = this.crafted;
				ExtraInfo = "0";
				StartUpgrade();
				UnixTime.OnServerTimeSync += RefreshTime;
				Timer.OnTick += Tick;
			}
			else if (!IsBusy)
			{
				this.upgrade = upgrade;
				this.crafted = crafted;
				lastCrafted = this.crafted;
				ExtraInfo = fId;
				StartProduct();
				UnixTime.OnServerTimeSync += RefreshTime;
				Timer.OnTick += Tick;

			}
			else
			{
				ExtraInfo = fId;
			}
	}	

	/// <summary>
	/// A capacity of 0 is first set to 1, so the first call gives 2. After that each call adds one,
	/// for example 2 to 3.
	/// </summary>
	public void OpenProductSlot()
	{
		if (capacity == 0)
			capacity = 1;
		capacity++;
	}

	/// <summary>
	/// Waits one frame, collects any finished work, then simulates a click. helpFromQuest is set
	/// only when the help data has an "event" of "reward". A level-0 building also opens the
	/// construction help window.
	/// </summary>
	private IEnumerator help_cor(object param)
	{
		yield return null;

		if (unitState == UnitState.NeedCollect)
		{
			Collect(false);
		}
		Clicked ();

		var hp = param as OnHelpParameter;
	    JsonData incomeData = hp.jsonData;
	    if (incomeData.Keys.Contains("event") && incomeData["event"].ToString() == "reward")
	    {
	        helpFromQuest = true;
	    }
	    else
	        helpFromQuest = false;

		if (unitLevel <= 0) {
			UnitWindowHelp.Instance.WindowHelpSub(null, UnitWindowHelp.WindowType.ConstructionWindow); 
		}
	}
	
	void StartProduct()
	{
		((IProduct)this).StartProduct();
		// A craft started on a building with uncollected output keeps the NeedCollect state.
		if(unitState != UnitState.NeedCollect)
			unitState = UnitState.Product;
		CraftingData crafting = GameData.GetModel<CraftingDataModels>().GetCrafting(int.Parse(ExtraInfo));
		int crafting_time = crafting.Time;

		// finishTime is counted from the craft start, not from now. With lastCrafted 1000,
		// crafting time 60 and now 1030, workTime is 30. If now were 1100, workTime would become 0
		// and Product runs at the end of this method.
		finishTime = lastCrafted + crafting_time;
		workTime = finishTime - UnixTime.instance.GetNowTime();
		if (workTime <= 0)
		{
			workTime = 0;
		}
        else
        {
            if (specialEffect != null)
            {
                var emittion = specialEffect.emission;
                emittion.enabled = true;
            }
        }
        TopPanelBridge.UIPanel.Refresh();
        // Производство
		startTime = finishTime - crafting_time;
		animator.ResetTrigger("Ready");
		animator.SetTrigger("Product");

		// The first craft creates the queue display and parents it to the building. Later crafts
		// are added to the existing queue.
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

		if (workTime <= 0)
			Product();
	}
	void StartUpgrade()
	{
		unitState = UnitState.Upgrade;
		// With upgrade 5000, now 4900 and Req[unitLevel].t of 300, workTime is 100 and startTime
		// is 4700.
		finishTime = upgrade;
		workTime = upgrade - UnixTime.instance.GetNowTime();
		if (workTime <= 0)
		{
			workTime = 0;
		}
		startTime = finishTime - _unitInfo.Devel.Req[unitLevel].t;
		// The construction confirm object is only made when a finish timestamp exists. Its sprites
		// are drawn 2 orders above the building, except cloud sprites.
		if (upgrade != 0)
		{
			// Постройка
			GameObject _constructConfirm = Instantiate(PrefabsManager.instance.constructConfirm);
			_constructConfirm.transform.parent = transform;
			float offset = _spriteHeight * 0.01f * 0.9f;
			_constructConfirm.transform.localPosition = new Vector3(0,offset,0);
			_constructConfirm.transform.localEulerAngles = Vector3.zero;
			SpriteRenderer[] temp = _constructConfirm.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprRenderer in temp)
			{
				if (Cloud.CheckCloud(sprRenderer))
				{
					continue;
				}
				sprRenderer.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + sprRenderer.sortingOrder + 2;
			}
			_constructConfirm.GetComponent<ConstructConfirm>().Initialization(workTime);
		}
		HideNotification();
		// Construction that is already due completes at once through FinishWork.
		if (workTime == 0)
			FinishWork();
	}
	/// <summary>
	/// Runs once per Timer tick. When workTime reaches 0 it completes the current job. A
	/// NeedCollect state chooses Upgrade or Product by whether upgrade is set. Both of these
	/// unsubscribe Tick, so completion happens once.
	/// </summary>
	private void Tick()
	{
		if (workTime > 0)
		{
			workTime--;
		}
		else
		{
			switch (unitState)
			{
				case UnitState.Upgrade:
					Upgrade();
				break;
				case UnitState.Product:
					Product();
				break;
				case UnitState.NeedCollect:
					if (upgrade != 0)
					{
						Upgrade();
					}
					else
					{
						Product();
					}
				break;
			}
		}
	}
	protected override void RefreshTime()
	{
		if (WorldManager.instance.IsFriendWorld) return;
		if (unitState == UnitState.None)
			return;
		// Recomputes workTime from the absolute finishTime after a server time sync, so that drift
		// in the tick count is corrected.
		workTime = finishTime - UnixTime.instance.GetNowTime();
		if (unitState == UnitState.Product && materialSampleQueue != null)
		{
			materialSampleQueue.RefreshTime(workTime);
		}
	}
	protected override void Upgrade()
	{
		base.Upgrade();
        TopPanelBridge.UIPanel.Refresh();
		unitState = UnitState.NeedCollect;
		UnixTime.OnServerTimeSync -= RefreshTime;
		Timer.OnTick -= Tick;
	}

	protected override void Product()
	{
		if (specialEffect != null)
		{
			var emittion = specialEffect.emission;
			emittion.enabled = false;
		}
        TopPanelBridge.UIPanel.Refresh();
		// Stores the finish time as the start of the next craft.
		lastCrafted = finishTime;
		unitState = UnitState.NeedCollect;
		((IProduct)this).FinishProduct ();
		replace.isStatic = false;
		UnixTime.OnServerTimeSync -= RefreshTime;
		Timer.OnTick -= Tick;
		animator.ResetTrigger("Product");
		animator.SetTrigger("Ready");
	}

	public override void Collect(bool isConstruct)
	{
		// Construction branch. The level rises by one, and the rewards for the level just reached
		// come from Rew[unitLevel - 1], so going from level 2 to 3 reads Rew[2]. The rewards are
		// copied into a new dictionary before ConstructConfirm.Take receives them.
		if (upgrade != 0)
		{
			ParticleManager.instance.GenerateConstructParticle(transform);
			unitLevel++;
			if (unitLevel < openProductLevel)
			{
				CreateNotification(string.Empty);
				UpdateSamplePosition();
			}
			upgrade = 0;
			animator.SetInteger("Level", unitLevel);
			var src = _unitInfo.Devel.Rew[unitLevel - 1];
			Dictionary<int, int> clonedDictionary = new Dictionary<int, int>(src.Count);
            foreach  (var key in src.Keys)
            {
                clonedDictionary.Add(key, src[key]);
            }
						
			ExtraInfo = "0";
			var confirmTemp = GetComponentInChildren<ConstructConfirm> ();
			if (confirmTemp != null)
				confirmTemp.Take (clonedDictionary);
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		unitState = UnitState.None;
		return;
	}
	else
	{
		// Crafted output is credited only when a MaterialSampleQueue child exists. A cloud child
		// receives the click instead, and a bonus item or no child returns without crediting.
		if (GetComponentInChildren<MaterialSampleQueue>())
		{
			GetComponentInChildren<MaterialSampleQueue>().Take();
		}
		else if (GetComponentInChildren<BonusItem>())
		{
			return;
		}
		else if (GetComponentInChildren<Cloud> ()) {
			GetComponentInChildren<Cloud> ().MouseUp ();
			return;
		}
		else
		{
			return;
		}
	}
	// The crafted amount is read from the crafting data for the sid in ExtraInfo. That amount is
	// added to Stock, and then the building returns to idle with ExtraInfo reset to "0".
	crafted = lastCrafted;
    CraftingData _worldData = GameData.GetModel<CraftingDataModels>().GetCrafting(int.Parse (ExtraInfo));

	int _count = _worldData.Count;
	int _out = _worldData.Out;
	// A quest lookup failure is only logged, so the stock is still credited.
	try
	{
		QuestManager.instance.CheckAction(type, "storage", _out, _count, 0);
	}
	catch
	{
		Debug.LogError("No pair TYPE-EVENT in quest.json");
	}

    MaterialsData mat = GameData.GetModel<MaterialsDataModel>().GetMaterial(_out);
	
	Stock.instance.Add(_out, _count);

	ExtraInfo = "0";

	animator.ResetTrigger("Ready");
	crafted = 0;
	unitState = UnitState.None;
	WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
}

	public override void FinishWork()
	{
		switch (unitState)
		{
			// Finishes construction early. upgrade becomes the current time, which is nonzero, so
			// a later Collect takes the construction branch.
			case UnitState.Upgrade:
			{
				SoundManager.Instance.PlaySingle("FinishBuilding");
				Upgrade();
				upgrade = UnixTime.instance.GetNowTime();
				var confirmTemp = GetComponentInChildren<ConstructConfirm> ();
				confirmTemp.CompleteProduct ();
			}
		break;
		case UnitState.NeedCollect:
		case UnitState.Product:
		{				
			// Pulls the timestamps back by the remaining time. With finishTime 2000 and workTime
			// 40, finishTime becomes 1960, and Product then sets lastCrafted to 1960.
			finishTime -= workTime;
			crafted -= workTime;
			workTime = 0;
            materialSampleQueue.Finish();
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
			Product ();

				if (OnProduct != null)
					OnProduct();
		}
            break;
        }

    }

	public void TakeAwayProductLeftTime(int boostTime)
	{
		// A boost moves every timestamp earlier by the same amount. A 30-second boost on workTime
		// 100 leaves 70. lastCrafted follows crafted.
		workTime -= boostTime;
		finishTime -= boostTime;
		crafted -= boostTime;
		lastCrafted = crafted;
		materialSampleQueue.TakeOffProductTime(boostTime);
		GenerateHudText(boostTime);
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}

	void GenerateHudText(int boostTime)
	{
		Color hudBoostTime = new Color(0f, 1f, 0f, 1f);
		// A pointer-relative offset is computed for creation. The text is then placed back at the
		// building's position.
		Vector3 mousePosScreen = InputController.InputPosition;
		mousePosScreen.z = 10f;
		Vector3 mousePosWorld = Camera.main.ScreenToWorldPoint(mousePosScreen);
		Vector3 local = mousePosWorld - transform.position;
		Vector3 vTemp = local;

		GameObject tefGameob = HUDText.CreateTextUnparent("- " + TimeConverter.timeToCuts(boostTime), GetComponent<SpriteRenderer>().sortingOrder, vTemp, transform, true);


		tefGameob.transform.position = transform.position;
		HUDText.SetTextParams(tefGameob, hudBoostTime, 0.04f);
	}

	void UpdateMaterialSample()
	{
		_material.transform.parent = transform;
		// With a sprite height of 200, the queue sits at 200 × 0.018 × 0.7 = 2.52 units up and
		// 0.25 units right. Its sprites are drawn on the building's original sorting layer.
		float offset = _spriteHeight * 0.018f * 0.7f;
		_material.transform.localPosition = new Vector3(0.25f,offset,0f);
		_material.transform.localEulerAngles = Vector3.zero;
		SpriteRenderer[] srArr = _material.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprr in srArr)
		{
			if (Cloud.CheckCloud(sprr))
			{
				continue;
			}
			sprr.sortingLayerName = GetComponent<Replace>().oldSortingLayerName;
			sprr.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + sprr.sortingOrder + 2;
		}
		UpdateSamplePosition();
	}

	private void UpdateSamplePosition()
	{
		// Restarts the coroutine by name, so only one position watch runs at a time.
		StopCoroutine("LazySampleUpdate");
		StartCoroutine("LazySampleUpdate");
	}

	/// <summary>
	/// Checks the building sprite height every 0.1 seconds for about 3 seconds. On the first change
	/// it repositions the notification and the material queue and stops.
	/// </summary>
	private IEnumerator LazySampleUpdate()
	{
		float secondsToWait = 3f;
		SpriteRenderer buildingSprite = GetComponent<SpriteRenderer>();
		float firstSpriteHeight = _spriteHeight;
		while (secondsToWait > 0) 
		{
			yield return new WaitForSeconds(0.1f);
			secondsToWait -= 0.1f;
			_spriteHeight = buildingSprite.sprite.rect.height;
			if (firstSpriteHeight != _spriteHeight) 
			{
				NotificationSample ns = GetComponentInChildren<NotificationSample>();
				if (ns)
				{
					ns.SetPos(gameObject);
				}
				if (_material)
				{
					UpdateMaterialSample();
				}
				break;
			}
		}
	}

	public override SearchUnit.SearchUnitModule.UnitSearchResult FindUnit(List<int> sids, bool needCollect, string targetSid = "")
	{
		// Six search criteria are passed in this order to ChooseUnitBySids. The first four carry
		// UNIT_LVL_NOT_ZERO, UNFINISHED carries UNIT_LVL_ZERO, and BLOCKED has no extra argument.
		SearchUnit.SearchUnitModule.findUnitArg[] findArgs = new SearchUnit.SearchUnitModule.findUnitArg[6];

		SearchUnit.SearchUnitModule.findUnitEnum[] firstInnerArg = new SearchUnit.SearchUnitModule.findUnitEnum[1]; 
		firstInnerArg[0] = SearchUnit.SearchUnitModule.findUnitEnum.UNIT_LVL_NOT_ZERO;
		findArgs[0] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = firstInnerArg, del = null};
		findArgs[1] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = firstInnerArg, del = null};


		SearchUnit.SearchUnitModule.findUnitEnum[] secondInnerArg = new SearchUnit.SearchUnitModule.findUnitEnum[1]; 
		secondInnerArg[0] = SearchUnit.SearchUnitModule.findUnitEnum.UNIT_LVL_ZERO;
		findArgs[2] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = firstInnerArg, del = null};

		findArgs[3] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = firstInnerArg, del = null};

		findArgs[4] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED, addArg = secondInnerArg, del = null};

		findArgs[5] = new SearchUnit.SearchUnitModule.findUnitArg() {argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null};

		SearchUnit.SearchUnitModule.UnitSearchResult result = SearchUnit.SearchUnitModule.Instance.ChooseUnitBySids(sids, findArgs, targetSid);
		return result;
	}

	/// <summary>
	/// Explicit interface members, reached through the casts in StartProduct and Product, that push
	/// the start and finish triggers.
	/// </summary>
	void IProduct.StartProduct()
	{
		Push(PushTriggers.StartProduct);
	}

	void IProduct.FinishProduct()
	{
		Push(PushTriggers.FinishProduct);
	}

	public override UnitCratedType GetCraftedType()
	{
		return UnitCratedType.Recipe;
	}
}
