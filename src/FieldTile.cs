/*
 * Plants a crop on a grid tile, counts down its growth, and moves its outputs into the stock when
 * harvested. Planting goes through Action, which checks and takes the plant's price and
 * requirements, sets crafted to now plus the plant's level time and calls StartWork. StartWork
 * copies the outputs, derives workTime and hands off to PrepareForStartTick, which hooks Tick to
 * the timer and RefreshTime to server time sync. Each tick lowers workTime, fires the grown
 * animation once two thirds of the time remain, and at zero FinishWork unhooks both events and
 * calls Product, which sets NeedCollect. Collect then pays out, resets ExtraInfo to "0" and the
 * state to None, while hand reactions (OnPlant, OnFeed, OnHarvest) route into Action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDataModel;
using SearchUnit;
using EventDrivenCore;

public class FieldTile : Unit, IHandCaller, IDuplicated, IProduct
{
	/// <summary>
	/// Raised at the end of PrepareForStartTick, so it fires both for a fresh planting and for a
	/// field resumed after the units load.
	/// </summary>
	public event EventHandler FieldProductionStartEvent;
	
	public SpeedWindowField speedWindowField;
    /// <summary>
    /// Time left until the crop is ready, in the units of UnixTime.GetNowTime; Tick lowers it by
    /// one per timer tick and RefreshTime recomputes it from crafted.
    /// </summary>
    public int workTime;
	/// <summary>
	/// First non-currency key of the plant's outputs, in enumeration order; 0 when there is none
	/// and after Collect.
	/// </summary>
	public int outSid;
    public Material outlineMaterial;
    private FieldTileSample activePlantSample;
    /// <summary>
    /// Filled from the plant's Outs in StartWork and paid out item by item in Collect.
    /// </summary>
    private Dictionary<int, int> outSidAndCount;
	/// <summary>
	/// The plant's full LevelTime; the grown animation threshold is taken from it.
	/// </summary>
	private int grownTime;
    /// <summary>
    /// Set once the "Grown" trigger has fired so Tick does not fire it again each tick; cleared in
    /// Product.
    /// </summary>
    private bool grownAnimation;
	/// <summary>
	/// startTime and finishTime bracket the growth period and are handed to the speed window;
	/// FinishWork pulls finishTime back by the unused time.
	/// </summary>
	private int startTime;
	private int finishTime;

    private Animator animator;
    /// <summary>
    /// Shared material captured in Start; HighlightFieldOff puts it back on every child renderer.
    /// </summary>
    private Material ownMat;
    /// <summary>
    /// All child sprite renderers, refilled in Start; the highlight swaps their material.
    /// </summary>
    public SpriteRenderer[] unitRenders;
    Dictionary<string, List<string>> actions;
    public GameObject rotateElement;
    public GameObject markerElement;
    public SpriteRenderer spriteRenderer;

    public int takeSid
    {
        get { return 0; }
    }

    private static bool isHudTextGenerated = false;

    private string HudTextMessage;

    /// <summary>
    /// False during the tutorial: workTime then starts at the full LevelTime, Tick does not lower
    /// it and RefreshTime does not resync it, so within this class only FinishWork, reached through
    /// the 109 branch of Action, ends growth.
    /// </summary>
    private bool _needToGrow
    {
        get { return !WorldManager.instance.IsTutorial; }
    }


    /// <summary>
    /// Caches components and starts with the harvest marker hidden. A field not placed from shop or
    /// stock resumes its crop: in the own world only after every unit has loaded, in a friend world
    /// by just showing the grown look.
    /// </summary>
    public override void Start()
    {
        base.Start();
        this.animator = GetComponent<Animator>();

        grownAnimation = false;

        this.ownMat = GetComponent<SpriteRenderer>().sharedMaterial;
        unitRenders = GetComponentsInChildren<SpriteRenderer>();

		if(spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		
        SetGrownState(false);

		if(!replace.fromShopOrStock)
		{
	        if(WorldManager.instance.IsFriendWorld == false)
	        {
	            UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
	        }
	        else
	        {
				// An empty ExtraInfo counts as 0, meaning an empty field; any other text must
				// parse as an int or Parse throws.
				var temp = string.IsNullOrEmpty(this.ExtraInfo) ? 0 : int.Parse(this.ExtraInfo);
	            FriendWorldAnimation(temp);
	        } 
		}   
		
        if(replace != null && replace.fromShopOrStock == false)
        {
            // Marks a field placed this way as already duplicated, so CheckForDuplicate skips it.
            replace.duplicatedDecor = true;            
        }
    }
	
    /// <summary>
    /// Runs once after all units load, then unsubscribes itself. ExtraInfo holds the planted sid,
    /// with "0" or empty meaning nothing planted, and crafted holds the saved finish time that
    /// StartWork resumes from.
    /// </summary>
    private void StartWorkOnAllUnitsLoad()
    {
        this.unitState = UnitState.None;

        var fId = this.ExtraInfo;
        if (fId != "0" && fId != string.Empty)
        {
            this.StartWork(0, this.crafted, this.ExtraInfo);
        }

        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }
	
    #region State Actions
    /// <summary>
    /// crafted is the absolute finish time. Example: now 1000, crafted 1300, LevelTime 600 gives
    /// workTime 300, startTime 700 and finishTime 1300; in the tutorial workTime is 600 regardless.
    /// </summary>
    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);
        // fId must parse as an int, both here and for the plant lookup below.
        this.animator.SetInteger("SID", int.Parse(fId));
		
		var plData = GameData.GetModel<PlantDataModel>().GetPlant(int.Parse(fId));

		outSid = 0;
		outSidAndCount = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> kvpOut in plData.Outs)
        {
            outSidAndCount.Add(kvpOut.Key, kvpOut.Value);
		    if(outSid == 0 && !Stock.IsCurrency(kvpOut.Key))
				outSid = kvpOut.Key;
        }
            
        int culturaLevelTime = plData.LevelTime;
        // If crafted is already in the past, workTime is zero or negative and the first Tick
        // finishes the crop.
        if (_needToGrow)
            this.workTime = crafted - UnixTime.instance.GetNowTime();
        else
            this.workTime = culturaLevelTime;
        
        grownTime = culturaLevelTime;

        this.startTime = crafted - culturaLevelTime;
        this.finishTime = crafted;

        PrepareForStartTick(fId);
    }

    /// <summary>
    /// Pans the camera to the field, then clicks it; a Collect parameter clicks even when cantClick
    /// is set.
    /// </summary>
    public void SetState(object param)
    {
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", transform.position.x, "y", transform.parent.position.y - 1f, "time", 1f));

        var parameterObj = param as OnHelpParameter;
        if (parameterObj == null)
        {
            Debug.LogError("Field Help: help parameter is null");
            return;
        }

        if (parameterObj.Collect)
        {
            Clicked();
            return;
        }

        if (!this.cantClick) Clicked(); 
    }

    /// <summary>
    /// With no parameter the field is picked and clicked unconditionally. Otherwise it clicks on
    /// collect or when clickable, then opens the production help window only if nothing waits to be
    /// collected and the field is clickable.
    /// </summary>
    public override bool OnHelp(object param = null)
    {
        var parameterObj = param as OnHelpParameter;

        if (parameterObj == null)
        {
            RaycastThrow.Instance.pickedUnit = gameObject;
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", transform.position.x, "y", transform.parent.position.y - 1f, "time", 1f));

            this.Clicked();
            return true;
        }

        if (parameterObj.Collect)
        {
            RaycastThrow.Instance.pickedUnit = gameObject;
            this.Clicked();
        }
        else if (!this.cantClick)
        {
            RaycastThrow.Instance.pickedUnit = gameObject;
            this.Clicked();
        }
        
        if (!this.needCollect && !this.cantClick)
            UnitWindowHelp.Instance.WindowHelpSub(parameterObj.jsonData, UnitWindowHelp.WindowType.ProductionFieldWindow);
        return true;
    }

    /// <summary>
    /// Ignored in friend worlds. A growing field opens the speed window after the camera move, a
    /// ripe one creates a harvest hand with material 0, and any other state falls back to the base
    /// behaviour.
    /// </summary>
    public override void Clicked()
    {
		if(WorldManager.instance.IsFriendWorld)
			return;
			
        if (this.unitState == UnitState.Product)
        {
            MoveCameraToUnit(OpenSpeedAndManureWindow);
            return;
        }
        
        if (this.unitState == UnitState.NeedCollect)
        {
            this.CreateHand(this, 0, Hand.HandStates.Harvest);
            return;
        }
        
        base.Clicked();
    }

    private void OpenSpeedAndManureWindow()
    {
        Hashtable arg = new Hashtable();
        arg.Add("startTime", startTime);
        arg.Add("finishTime", finishTime);

        WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindowField, WindowPriority.Normal, arg);
    }
	
    /// <summary>
    /// Highlights first; HighlightFieldOn subscribes HighlightFieldOff to Hand.OnDisposeHand, so
    /// the outline clears when the hand goes away.
    /// </summary>
    public void CreateHand(Unit unit, int materialSid, Hand.HandStates state)
    {
        HighlightFieldOn();
        Hand.instance.CreateHand(this, state, materialSid);
    }

    /// <summary>
    /// A growing field opens the speed window with its start and finish times, and every other
    /// state opens the production field window.
    /// </summary>
    public override void OpenWindow()
    {
        if (this.unitState == UnitState.Product)
        {
            Hashtable arg = new Hashtable();
            arg.Add("startTime", startTime);
            arg.Add("finishTime", finishTime);

            WindowManager.instance.AddWindowToQueue(WindowUtility.speedWindowField, WindowPriority.Normal, arg);
        }
        else if (this.unitState != UnitState.Product)
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.productFieldWindow, WindowPriority.Normal, null);
        }
    }
	
	 
	
    /// <summary>
    /// Branch order matters. An idle field with none of material 4 only prompts a purchase,
    /// whatever paramsString is. "109" while growing boosts, "Gather" while ripe collects, and any
    /// other string while not growing is taken as a plant sid.
    /// </summary>
    public override void Action(string paramsString)
    {
        if (this.unitState == UnitState.None && Stock.instance.GetMaterialCount(4) <= 0)
        {
            HudTextMessage = Lang.localeDictionary["flash:1505298682696"];
            HudTextGenerator.GenerateHudText(transform, HudTextMessage, true, 1);
            // The purchase window opens after a half-second delay, so the HUD text shows first.
            StartCoroutine(OpenPurchaseWindow(4));
        }
        else if (paramsString == 109.ToString() && this.unitState == UnitState.Product)
        {
            int sId = int.Parse(paramsString);
            int count = 1;
			// If one 109 cannot be taken, the speed window opens instead; otherwise growth ends at
			// once through FinishWork.
			if (!Stock.instance.Take(sId, count))
            {
                RaycastThrow.Instance.pickedUnit = gameObject;
                this.OpenSpeedAndManureWindow();
            }
            else
            {
                ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, Vector3.zero, 5, Vector3.zero);
                QuestManager.instance.CheckAction(type, "boost", int.Parse(this.ExtraInfo), 1, 0.5f);
                this.FinishWork();
            }
        }
		else if (this.unitState == UnitState.NeedCollect)
		{
			// While ripe, only "Gather" does anything, so nothing can be planted until the field
			// is collected.
			if (paramsString != "Gather")
				return;
			Collect(false);
        }
        else if (this.unitState != UnitState.Product && paramsString != "Gather")
	    {
			var plDataModel = GameData.GetModel<PlantDataModel>().GetPlant(int.Parse(paramsString));
            var priceDict = plDataModel.Price;
            var dict = new Dictionary<int, int>();

            foreach (var kvp in priceDict)
            {
                dict.Add(kvp.Key, kvp.Value);
            }

            var reqCheckDict = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> kvpReq in plDataModel.Require)
            {
                reqCheckDict.Add(kvpReq.Key, kvpReq.Value);
            }

			// Price is always checked, but Require only outside friend worlds.
			if (!Stock.instance.CheckMaterial(dict) || (!WorldManager.instance.IsFriendWorld && !Stock.instance.CheckMaterial(reqCheckDict)))
			{
			    // Missing currency 2 takes precedence: HUD text and a delayed purchase window.
			    // Otherwise the first other missing price item gets a purchase window. If only
			    // Require items are short, neither loop finds a shortfall and the hand is just
			    // released.
			    bool needStarsMessage = false;
                foreach(var kvp in dict)
                {
                    if (kvp.Key == 2 && !Stock.instance.CheckMaterial(kvp.Key, kvp.Value))
			        {
                        HudTextMessage = Lang.localeDictionary["flash:1505298729918"];
                        HudTextGenerator.GenerateHudText(transform, HudTextMessage, true, 1);
                        StartCoroutine(OpenPurchaseWindow(2));
                        needStarsMessage = true;
                        break;
			        }  
				}

                if (!needStarsMessage)
                {
                    foreach(var kvp in dict)
                    {
                        if (kvp.Key != 2 && !Stock.instance.CheckMaterial(kvp.Key, kvp.Value))
                        {
                            WindowManager.instance.helper.OpenPurchaseWindow(kvp.Key, WindowPriority.Normal);
                            break;
                        }  
				    }
                }

                // Releases the hand in every failure case.
                Hand.instance.MouseUp();
			}
			else 
            {
                SoundManager.Instance.PlaySingle("Plant");

                var stat = new StatData()
                {
                    StatType = StatisticType.objects,
                    Controller = this.type,
                    Action = "crafting",
                    Sid = this.sid.ToString()
                };

		        // The price is taken before growth starts. Example: now 1000 and LevelTime 600
		        // give crafted 1600, and StartWork then sets workTime to 600.
		        Stock.instance.TakeAll(dict, stat);		

		        var now = UnixTime.instance.GetNowTime();

		        var plData = GameData.GetModel<PlantDataModel>().GetPlant(int.Parse(paramsString));

		        int plTime = plData.LevelTime;
		        this.crafted = now + plTime;
		        ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform, Vector3.zero, 5, Vector3.zero);
                QuestManager.instance.CheckAction(type, "plant", int.Parse(paramsString), 1, 0.5f);
		        StartWork(0, this.crafted, paramsString);

		        // Spawn point above the sprite, with pixel sizes scaled by 0.01: half the width to
		        // the left and the full height up. A 200 by 150 pixel sprite gives (-1, 1.5, 0).
		        var spawnPosition = new Vector3();
		
		        var sr = spriteRenderer;
		        if (sr != null)
		        {
			        var midScale = sr.sprite.rect.width * 0.01f * 0.5f;
			        var baseScale = sr.sprite.rect.height * 0.01f;
			        spawnPosition = new Vector3(-midScale, baseScale, 0);
		        }
		
		
		        // Requirements are taken only in the own world, after the price and after growth
		        // has started. Each one gets floating text with its sprite, showing "-count" only
		        // when the count is above 1.
		        if(!WorldManager.instance.IsFriendWorld)
		        {
			        var dictReq = GameData.GetModel<PlantDataModel>().GetPlant(int.Parse(paramsString)).Require;
			        var MaterialDictAndCount = new Dictionary<int,int>();
		            foreach (KeyValuePair<int, int> kvpReq in dictReq)
		            {
				        string needCount = string.Empty;
				        if(kvpReq.Value > 1)
					        needCount = "-"+kvpReq.Value;
				
				        var txt = HUDText.CreateTextUnparent(needCount, 32000, spawnPosition, transform);
				        HUDText.SetTextParams(txt, Color.white, 0.03f);
				        HUDText.AttachSprite(txt, kvpReq.Key, Vector2.one * 0.5f);
						
			            MaterialDictAndCount.Add(kvpReq.Key, kvpReq.Value);
		            }
			        Stock.instance.TakeAll(MaterialDictAndCount, stat);
		        }
            }
		}
    }
	
    /// <summary>
    /// isHudTextGenerated is static, so it is shared by all fields and stays true for the
    /// half-second wait.
    /// </summary>
    private IEnumerator OpenPurchaseWindow(int sid)
    {
        isHudTextGenerated = true;
        yield return new WaitForSeconds(.5f);
        WindowManager.instance.helper.OpenPurchaseWindow(sid, WindowPriority.Normal);
        isHudTextGenerated = false;
    }

    public override void AfterPurchase()
    {
        this.unitState = UnitState.None;
        
    }

    /// <summary>
    /// ExtraInfo keeps the planted sid so a reload can resume it. The Tick and RefreshTime
    /// subscriptions made here are removed only in FinishWork.
    /// </summary>
    private void PrepareForStartTick(string fId)
    {
        animator.SetTrigger("Product");
        Timer.OnTick += Tick;
        UnixTime.OnServerTimeSync += RefreshTime;

        this.ExtraInfo = fId;
        this.unitState = UnitState.Product;

        ((IProduct)this).StartProduct();

        var handler = FieldProductionStartEvent;
        if (handler != null) 
            handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Finishes once the remaining time is zero or negative.
    /// </summary>
    private void CheckForFinish()
    {
        if (this.workTime > 0)
            return;
        
        FinishWork();
    }
	
	/// <summary>
	/// Only checks while the crop is still growing and before the grown animation has fired.
	/// </summary>
	private void CheckForAnimationAfterTick()
    {
        if (this.workTime <= 0)
            return;
            
        if (grownAnimation)
            return;
            
        CheckForAnimation();
    }

    /// <summary>
    /// Order matters: the decrement comes first, the animation check skips the finishing tick
    /// because workTime is then no longer positive, and Product handles the animation on finish.
    /// </summary>
    private void Tick()
    {
        if (_needToGrow)
            workTime--;
        CheckForAnimationAfterTick();
        CheckForFinish();
    }
	
	/// <summary>
	/// If the grown animation never fired, for example after an early boost, it fires it first so
	/// the animator can reach Grown_finish. It then shows the marker, starts the sway, saves the
	/// unit and sets NeedCollect.
	/// </summary>
	protected override void Product()
    {
		if (grownAnimation == false)
            CheckForAnimation();
	    
		animator.SetTrigger("Grown_finish");
	    grownAnimation = false;
	
	    PunchAnim();
		
		SetGrownState(true);
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        this.unitState = UnitState.NeedCollect;

        ((IProduct)this).FinishProduct();
	}

    /// <summary>
    /// The threshold is two thirds of grownTime, in float. With grownTime 100 that is 66.67, so
    /// "Grown" fires once workTime drops to 66, after about a third of the growth.
    /// </summary>
    private void CheckForAnimation()
    {
        if (grownTime * 2 / 3f > workTime) 
        {
            // The animator is fetched here if it has not been cached yet.
            if(animator == null)
                animator = GetComponent<Animator>();
            animator.SetTrigger("Grown");
            grownAnimation = true;
        }
    }

    /// <summary>
    /// The coroutine is started and stopped by name, which lets StopCoroutine with the same string
    /// find it.
    /// </summary>
    private void SetGrownState(bool enabled)
    {
        MarkToHarvest(enabled);

        if(enabled) StartCoroutine("RotateResource");
        else StopCoroutine("RotateResource");
    }

    /// <summary>
    /// Loops forever. While this component is enabled it punches rotateElement by a random angle
    /// between -9 and 9 over 1 to 2 seconds, then waits 3 to 6 seconds; while disabled it just
    /// yields every frame.
    /// </summary>
    IEnumerator RotateResource()
    {
        while(true)
        {
            while(enabled)
            {
                Hashtable rotateHash = new Hashtable();
                float rotate = UnityEngine.Random.Range(-9.0f, 9.0f);
                float rotateTime = UnityEngine.Random.Range(1.0f, 2.0f);
                rotateHash.Add("z", rotate);
                rotateHash.Add("islocal", false);
                rotateHash.Add("time", rotateTime);
                rotateHash.Add("easetype", iTween.EaseType.easeInOutElastic);
                iTween.PunchRotation(rotateElement, rotateHash);
                yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 6.0f));
            }
            yield return null;
        }
    }

    private void MarkToHarvest(bool needMark)
    {
        markerElement.SetActive(needMark);
    }

    /// <summary>
    /// With isConstruct false it pays out every output, reports non-currency items to quests, stops
    /// the child particle emission and spawns bonus treasures. The reset below runs in both cases.
    /// </summary>
    public override void Collect(bool isConstruct)
    {
		if (!isConstruct)
        {
			//CollectFromField
            foreach(KeyValuePair<int, int> kvpOut in outSidAndCount)
            {
				var sid = kvpOut.Key;
				var count = kvpOut.Value;
				Stock.instance.Add(sid, count);
				try{
					if(!Stock.IsCurrency(sid))
					{
						// The quest type comes from the first Unit under the parent, which may be
						// this tile itself; any exception here is only logged, and the items are
						// already in the stock.
						string typeOfOwnerUnit = transform.parent.GetComponentInChildren<Unit>().type;
	            		QuestManager.instance.CheckAction(typeOfOwnerUnit, "harvest", sid, count, 0);
					}
                }
				catch {Debug.LogError("No pair TYPE-EVENT in quest.json");}
            }
			
			//HarvestEffectAndTreasures
			var particleSys = GetComponentInChildren<ParticleSystem>();
			if (particleSys != null)
			{
				var particleEmissionModule = particleSys.emission;
				particleEmissionModule.enabled = false;
			}
			TreasuresManager.instance.StartCoroutine(
				TreasuresManager.instance.InstantiateBonus(
					TreasuresManager.instance.ConvertToTreasureFormat(outSidAndCount), transform.position, true, 2));
        }

        animator.SetInteger("SID", 0);
        animator.SetTrigger("Collect");

        // Clearing ExtraInfo to "0" and crafted to 0 makes a later StartWorkOnAllUnitsLoad treat
        // the field as empty.
        this.outSid = 0;
        this.ExtraInfo = "0";
        this.crafted = 0;
		
		this.unitState = UnitState.None;
		
	    //OnCollect
		{
	        var gatherParticle = ParticleManager.instance.GetParticle(ParticleType.Gather);
			var gatherParticlePos = gatherParticle.transform.localPosition;
			var gatherParticleAngles = gatherParticle.transform.localEulerAngles;
			// The pooled gather particle's own local position and angles are reused as the spawn
			// offset.
			ParticleManager.instance.GenerateParticle(ParticleType.Gather, transform, gatherParticlePos, 5, gatherParticleAngles);
		}

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		SetGrownState(false);
    }
	
    //from tick
    public override void FinishWork()
    {
		Timer.OnTick -= Tick;
		
        UnixTime.OnServerTimeSync -= RefreshTime;
        this.finishTime -= workTime;
        this.crafted -= workTime;
        this.workTime = 0;
		
		Product();
		
		this.crafted = UnixTime.instance.GetNowTime();
	}
	
    /// <summary>
    /// Resyncs the remaining time after a server time sync; skipped in friend worlds and in the
    /// tutorial.
    /// </summary>
    protected override void RefreshTime()
    {
		if(WorldManager.instance.IsFriendWorld)
			return;

        if (_needToGrow)
            this.workTime = this.crafted - UnixTime.instance.GetNowTime();
    }
    
    /// <summary>
    /// 0 means an empty field, so nothing plays; otherwise the animator jumps to the grown look of
    /// that sid.
    /// </summary>
    private void FriendWorldAnimation(int extraInfo)
    {
        if(extraInfo != 0)
        {
            animator.SetTrigger("Product");
            animator.SetInteger("SID", extraInfo);
            animator.SetTrigger("Grown");
        }
    }

    #endregion

    /// <summary>
    /// Runs only once per field because duplicatedDecor is set afterwards. The copy's grid position
    /// is shifted by the footprint: rotation 1 adds the x length, rotation -1 subtracts the y
    /// length, and any other rotation adds nothing.
    /// </summary>
    public override void CheckForDuplicate()
    {
        var confirmReplacePanel = ConfirmReplacePanel.Instance;
        if (confirmReplacePanel != null)
        {
            if(replace.duplicatedDecor == false)
            {
                var pos = replace.positionInGrid;
                float addX = rotation == 1 ? lengthXwidth.x : 0;
                float addY = rotation == -1 ? -lengthXwidth.y : 0;
                // Example: position (10, 4), lengthXwidth (2, 3) and rotation 1 give (12, 4);
                // rotation -1 gives (10, 1).
                pos = new Vector2(pos.x + addX, pos.y + addY);
                Vector2Int temp = new Vector2Int((int)pos.x,(int)pos.y);
                DuplicateManager.instance.DuplicateUnit(temp, true, this.sid, 2, replace.priceCount, rotation);
                replace.isStart = true;
                replace.duplicatedDecor = true;
				GameServicesManager.instance.ReportAchievementProgress(AchievementType.Field, 1);
            }     
        }
        else
        {
            Debug.LogError("error_missing_replacePanel");
        }
    }
	
	/// <summary>
	/// The three builders list the search states in different orders, and ChooseUnitBySids receives
	/// each array as built. Only the craft set attaches a delegate, OpenShopWindow on its BUSY
	/// entry.
	/// </summary>
	SearchUnit.SearchUnitModule.findUnitArg[] CreateCollectArgs ()
	{
		SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[4];
		
		args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
		args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = null };
		args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
		args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
		return args;
	}
	
	SearchUnit.SearchUnitModule.findUnitArg[] CreateCraftArgs ()
	{
		SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[5];
		
		args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
		args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
		args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = new SearchUnitModule.argDelegate(SearchUnitModule.Instance.OpenShopWindow) };
		args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED, addArg = null, del = null };
		args[4] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
		return args;
	}
	
	SearchUnit.SearchUnitModule.findUnitArg[] CreateBoostArgs ()
	{
		SearchUnit.SearchUnitModule.findUnitArg[] args = new SearchUnit.SearchUnitModule.findUnitArg[5];
		
		args[0] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BUSY, addArg = null, del = null };
		args[1] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.FREE, addArg = null, del = null };
		args[2] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.COLLECTED, addArg = null, del = null };
		args[3] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.UNFINISHED, addArg = null, del = null };
		args[4] = new SearchUnit.SearchUnitModule.findUnitArg { argEnum = SearchUnit.SearchUnitModule.findUnitEnum.BLOCKED, addArg = null, del = null };
		return args;
	}
	
	/// <summary>
	/// Chooses the argument set by helpParam.ActionType; a null helpParam or any other action uses
	/// the craft set.
	/// </summary>
	public override SearchUnitModule.UnitSearchResult NewFindUnit (List<int> sids, bool needCollect, string targetSid = "", OnHelpParameterNew helpParam = null)
	{
		SearchUnit.SearchUnitModule.findUnitArg[] args = null;
		if(helpParam != null)
		{
			switch(helpParam.ActionType)
			{
				case SearchUnit.ActionEnum.Collect:
					args = CreateCollectArgs();
					break;
					
				case SearchUnit.ActionEnum.Craft:
					args = CreateCraftArgs();
					break;
					
				case SearchUnit.ActionEnum.Boost:
					args = CreateBoostArgs();
					break;
					
				default:
					args = CreateCraftArgs();
					break;
			}
		}
		else
			args = CreateCraftArgs();

        var tmp = SearchUnitModule.Instance.ChooseUnitBySids(sids, args);

        return tmp;
	}

    #region HighlightUnits
    /// <summary>
    /// Takes the main texture from this renderer's material and copies it onto the outline material
    /// of each child renderer, so the sprite still shows under the outline.
    /// </summary>
    public void HighlightFieldOn()
    {
        var oldTexture = GetComponent<Renderer>().material.GetTexture("_MainTex");
        foreach(SpriteRenderer unitRender in this.unitRenders)
        {
            unitRender.material = outlineMaterial;
            unitRender.material.SetTexture("_MainTex", oldTexture);
        }
        Hand.OnDisposeHand += HighlightFieldOff;
    }

    /// <summary>
    /// Puts the cached shared material back and unsubscribes, so the handler runs only once per
    /// highlight.
    /// </summary>
    public void HighlightFieldOff()
    {
        foreach(SpriteRenderer unitRender in this.unitRenders)
        {
            unitRender.material = this.ownMat;
        }
        Hand.OnDisposeHand -= HighlightFieldOff;
    }
    #endregion

    #region Events
    void IProduct.StartProduct()
    {
        Push(PushTriggers.StartProduct);
    }

    void IProduct.FinishProduct()
    {
        Push(PushTriggers.FinishProduct);
    }
    #endregion

    #region Reactions
    /// <summary>
    /// Ignored when the grid is closed; removes the highlight only if the hand belongs to this
    /// field.
    /// </summary>
    public void TakeHand(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;

        if (Hand.instance.CalledUnit == gameObject)
        {
            HighlightFieldOff();
        }
    }

    public void OnHarvest(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;

        // Gathers only when the field is ripe, the hand was clicked and inSid is 0, which matches
        // the material 0 that Clicked passes to the harvest hand.
        if (this.unitState == UnitState.NeedCollect && Hand.instance.IsMouseClickOnHand && inSid != 109 && !ProductFieldWindow.plantsData.Contains(inSid) && inSid == 0)
            Action("Gather");
    }

    public void OnFeed(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;

        // Only sid 109 on a growing field counts, and it reaches the boost branch of Action.
        if (inSid == 109 && this.unitState == UnitState.Product)
            Action(inSid.ToString());
    }

    public void OnPlant(int inSid)
    {
        if (!IsThisGridIsOpen())
            return;

        // Only sids in plantsData are passed on; Action then decides by state whether planting
        // happens.
        if (ProductFieldWindow.plantsData.Contains(inSid))
            Action(inSid.ToString());
    }
    #endregion
}
