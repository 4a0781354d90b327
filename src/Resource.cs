/*
 * Models a harvestable map unit whose capacity counts the collections left. Initialize copies the
 * required materials, and the outputs outside a friend world, from game data. Collect and
 * MakeDamage credit rewards to stock and use up capacity, and the final pass frees the grid cell
 * and deletes the unit. Clicked opens a one-second window, and a MouseDown inside it keeps sending
 * resource clicks every 0.1 seconds until the stop event, a queued window, dragging or replace
 * mode ends it. Highlight swaps between the base and outline materials captured in Start, and
 * UnderAll briefly moves the sprite to another sorting layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Personages;
using GameDataModel;

public class Resource : Unit{
	
	public enum CollectInstrument {
		Pick,
		Axe,
		Gather
	};
	
	public CollectInstrument collectInstrument;
	public ResourceHand _resourceHand;
	
	public string take;
	private ResourceData _unitInfo;
	/// <summary>
	/// Looked up by sid from the resource data model on first access and cached, so sid must be set
	/// before the first read.
	/// </summary>
	private ResourceData unitInfo {
		get {
			if (_unitInfo == null) {
				_unitInfo = GameData.GetModel< ResourceDataModels >().GetResource(sid);
			}
			return _unitInfo;
		}
	}
	
	public int damage;
	
	public SpriteRenderer spriteRenderer;
	
	/// <summary>
	/// Set by both Highlight overloads to the last requested state.
	/// </summary>
	public bool Highlighted;
	public bool IsHandling = false;
	
	[SerializeField]
	private bool _needShowHand = true;

	public bool IsBlocked { get; private set; }
	
	/// <summary>
	/// Output material sid mapped to amount. It is filled only outside a friend world, so in a
	/// friend world collections and the hand icon see it empty.
	/// </summary>
	private Dictionary <int, int> sidCountProductMaterial = new Dictionary<int, int> ();
	
	/// <summary>
	/// Material sid mapped to the amount spent per collection in the home world, copied from data
	/// in Initialize.
	/// </summary>
	public Dictionary <int, int> require = new Dictionary<int, int>();

	private Material base_mat;
	private Material outline_mat;

	/// <summary>
	/// firstClick stays true for one second after an accepted Clicked; clicked stays true while a
	/// press made in that window keeps addResource looping.
	/// </summary>
	private bool clicked = false;
	bool firstClick = false;
	/// <summary>
	/// Target order and layer for UnderAll; the prev fields hold what ResetSorting restores.
	/// </summary>
	int underlayerSortingOrder = 0;
	int prevSortingOrder = 0;
	string prevLayerName = string.Empty;
	private string UnderlayerLayerName = "OverUnits";

	public ResourceHand ResourceHand {
		get {
			// Resolved from the scene object named ResourceHand only when the field is still null,
			// then cached, so an inspector assignment takes precedence.
			return _resourceHand = _resourceHand ?? GameObject.Find ("ResourceHand").GetComponent<ResourceHand> ();
		}
	}

	string HudTextMessage;

	/// <summary>
	/// Seconds the sprite stays on the underlayer before ResetSorting runs.
	/// </summary>
	private float TIME_UNDERLAYER = 5.0f;

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	public override void Start() {
		base.Start();
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		// The original shared material, kept so that turning a highlight off can restore it.
		base_mat = spriteRenderer.sharedMaterial;
		outline_mat = MaterialManager.instance.outlineMaterial;
		// Tints the outline material opaque yellow (RGBA 1, 1, 0, 1).
		outline_mat.color = new Color(1f, 1f, 0f, 1f);
	}

	/// <summary>
	/// Linear search for the first index of value in arr, or -1 if it is absent; for example,
	/// {3,5,5} with 5 gives 1.
	/// </summary>
	private static int IndexOfInt(int[] arr, int value) {
		for (int i = 0; i < arr.Length; i++) {
			if (arr[i] == value) {
				return i;
			}
		}
		return -1;
	}
	
	public override void LoadDefaultValues() {
		// Resets capacity to the full capacity from game data.
		capacity = unitInfo.Capacity;
	}
	
	protected override void Initialize() {
		base.Initialize();
		
		// A unit placed from the shop or stock starts at full data capacity; otherwise the saved
		// capacity is kept, so a partly collected resource resumes where it stopped.
		capacity = (replace.fromShopOrStock) ? unitInfo.Capacity : (unitData.capacity);
		
		// Must run once per instance, because initDic uses Add, which throws on a key that is
		// already present.
		initDic(require, unitInfo.Require);
		// Runs after require is filled, because take depends on its count.
		initTake();
		unitLevel = unitInfo.Level;
	
		ICollection<int> itemKeys = unitInfo.Outs.Keys;
		if (!WorldManager.instance.IsFriendWorld) {
			foreach (int key in itemKeys) {
				sidCountProductMaterial.Add(key, unitInfo.Outs[key]);
			}
		}
		
	}

	private void HideResource () {
		SpriteRenderer sprite = spriteRenderer;
		if (sprite != null) {
			// Swaps in the highlight manager's transparency material; does nothing if there is no
			// renderer.
			sprite.material = ResourceHighlightManager.Instance.Transparancy;
		}
	}

	private void CheckPlace () {
		if (replace != null) {
			bool freePlaceForPlace = false;

			var k = (int)replace.positionInGrid.x;
			var j = (int)replace.positionInGrid.y;

			// Covers lengthXwidth cells from the grid position; for example, position (3,4) with
			// size (2,2) checks nodes (3,4), (3,5), (4,4) and (4,5).
			var valK = k + lengthXwidth.x;
			var valJ = j + lengthXwidth.y;
			
			for ( int i = k; i < valK; i++ ) {
				for ( int o = j; o < valJ; o++ ) {
					var curGridNode = replace.unitIsland.grid [ i, o ];
					bool isGrass = true;
					bool isNotFreeZone = curGridNode.zoneId == 0;
					// Any covered node with a non-zero zone id is enough to hide the resource.
					if ( isGrass && !(isNotFreeZone) ) {
						freePlaceForPlace = true;
						break;
					}
				}
			}
			
			if ( freePlaceForPlace ) {
				HideResource();
			}
		}
	}
	
	private IEnumerator LoadResources () {
		yield return new WaitForSeconds (1.2f);
		if (replace != null) {
			if (!replace.isBlocked) { }
		}
	}
	
	/// <summary>
	/// Подсвечивает данный ресурс
	/// </summary>
	public void Highlight (bool light) {
		// Start must have run first so that both materials are set.
		if (light) {
			spriteRenderer.material = outline_mat;
		} else {
			spriteRenderer.material = base_mat;
		}
		Highlighted = light;
	}
	/// <summary>
	/// Подсвечивает данный ресурс
	/// </summary>
	public void Highlight (bool light, Material material) {
		// Copies the base main texture into the given material so the highlight still shows this
		// sprite; this happens even when turning the highlight off.
		material.SetTexture ("_MainTex", base_mat.GetTexture ("_MainTex"));
		if (light) {
			spriteRenderer.material = material;
		} else {
			spriteRenderer.material = base_mat;
		}
		Highlighted = light;
	}

	/// <summary>
	///  Fired when the unit is purchased.
	/// </summary>
	public override void AfterPurchase ()
	{
	}
	
	/// <summary>
	/// Called when unit received Help from Friend.
	/// </summary>
	public override bool OnHelp (object param) {
		// Casts param to OnHelpParameter and acts on the unit it carries, which need not be this
		// instance.
		OnHelpParameter uni = (OnHelpParameter)param;
		if (uni.Unit != null) {
			Resource res1 = (Resource)uni.Unit;
			// Puts that resource on the underlayer for TIME_UNDERLAYER seconds and makes it the
			// picked unit before highlighting it.
			res1.UnderAll ();
			RaycastThrow.Instance.pickedUnit = res1.gameObject;
			HighlightUtil.HighlightObject (res1.gameObject, true, true, true, true, true);
		
			return base.OnHelp(param);
		}
		// Without a unit, returns false and skips the base call.
		return false;
	}
	
	public bool CanCollect () {
		// In a friend world, collecting needs stock of sid 180 or a free guest action, and failing
		// both opens the purchase window for 180. At home, the first required material that stock
		// lacks returns false, and only sids 4 and 5 also open a purchase window.
		if (WorldManager.instance.IsFriendWorld) {
			bool res = false;
			if (Stock.instance.GetMaterialCount(180) <= 0 && Stock.instance.freeGuestAction <= 0) {
				WindowManager.instance.helper.OpenPurchaseWindow(180, WindowPriority.Normal);
			} else {
				res = true;
			}
			if (!res) {
				return false;
			}
		}
		else{
			foreach (KeyValuePair<int, int> i in require) {
				if (!Stock.instance.CheckMaterial(i.Key, i.Value)) {
					if (i.Key == 4 || i.Key == 5) {
						WindowManager.instance.helper.OpenPurchaseWindow(i.Key, WindowPriority.Normal);
					}
					return false;
				}
			}
		}
		
		return true;
	}
	
	/**
	 * check if required for collect items are in the fund
	 */
	public bool RequiredForCollect(){
		return WorldManager.instance.IsFriendWorld ? RequiredForCollectFriendWorld() : RequiredForCollectHomeWorld();
	}

	bool RequiredForCollectHomeWorld()
	{
		// True when stock holds every required material.
		var requiredCannotbeCollected = Stock.instance.CheckMaterial(require);
		if (!requiredCannotbeCollected) {

			// The loop returns on its first pass, so only the first required entry is reported: a
			// HUD message (one text for sid 4, otherwise a text plus the storage title), then its
			// purchase window after 0.8 seconds.
			foreach (KeyValuePair<int, int> i in require) {
				if (i.Key == 4)
					HudTextMessage = Lang.localeDictionary [ "flash:1505298682696" ];
				else HudTextMessage = Lang.localeDictionary [ "flash:1505310617090" ] + " " +  Lang.localeDictionary[ GameData.GetModel< StorageDataModel >().GetTitle ( i.Key ) ];
				
				HudTextGenerator.GenerateHudText ( transform, HudTextMessage );
				StartCoroutine ( OpenPurchaseWindow ( i.Key ) );
				return false;
			}
			
		}
		return requiredCannotbeCollected;
	}
	
	IEnumerator OpenPurchaseWindow ( int key ) {
		yield return new WaitForSeconds ( 0.8f );
		WindowManager.instance.helper.OpenPurchaseWindow ( key, WindowPriority.Normal );
	}

	bool RequiredForCollectFriendWorld ()
	{
		// In a friend world only guest actions count, and require is ignored.
		var enoughtEnergy = Stock.instance.CheckGuestAction ();
		if (!enoughtEnergy) {
			WindowManager.instance.helper.OpenPurchaseWindow(180, WindowPriority.Normal);
		}
		return enoughtEnergy;
	}

	/// <summary>
	///  Добыть ресурс.
	/// </summary>
	public bool Collect () {
		// Returns true only when this collection removed the resource.
		bool collectionFinished = false;
		
		TreeCollectTween.AnimateResource (gameObject);
		
		var treasure = (unitInfo.Treasure);
		var bonusallMaterials = new Dictionary <int, int> ();
		// The treasure is rolled with the flag true in a friend world and false in the main world;
		// in any other world it is not rolled.
		if (WorldManager.instance.IsMainWorld) {
			TreasuresManager.instance.Generate (treasure, false, ref bonusallMaterials, TreasuresManager.TreasureType.SIMPLE);
		} else if (WorldManager.instance.IsFriendWorld) {
			TreasuresManager.instance.Generate (treasure, true, ref bonusallMaterials, TreasuresManager.TreasureType.SIMPLE);
		}

		if (WorldManager.instance.IsTreasureIslandWorld) {
			// Land treasure merges without overwriting, so a sid already rolled keeps its first
			// amount; for example, {7:2} plus land {7:5, 9:1} gives {7:2, 9:1}.
			var landTreasure = GameData.GetModel< LandsDataModel >().GetLand(int.Parse(WorldManager.instance.currentWorldName)).Treasure;
			var bonuses = new Dictionary<int, int>();
			TreasuresManager.instance.Generate(landTreasure, false, ref bonuses, TreasuresManager.TreasureType.SIMPLE);
			foreach (var value in bonuses) {
				if (!bonusallMaterials.ContainsKey(value.Key)) {
					bonusallMaterials.Add(value.Key, value.Value);
				}
			}
		}
		// Fixed outputs merge the same way, but the quest action is reported for every output
		// entry, including sids already present.
		foreach (KeyValuePair<int, int> bonus in sidCountProductMaterial) {
			if (!bonusallMaterials.ContainsKey(bonus.Key)) {
				bonusallMaterials.Add(bonus.Key, bonus.Value);
			}
			
			QuestManager.instance.CheckAction("resource", "kick", bonus.Key, bonus.Value, 0.5f);
		}
		// Rewards reach stock before any cost is taken.
		Stock.instance.AddAll(bonusallMaterials);
		GameServicesManager.instance.ReportAchievementProgress(AchievementType.Resource, 1);
		
		if (!WorldManager.instance.IsFriendWorld) {
			var decreaseMaterials = require;
			// Costs are taken only if stock still covers all of them; otherwise nothing is taken.
			if (Stock.instance.CheckMaterial(decreaseMaterials)) {
				StatData data = new StatData();
				data.StatType = StatisticType.actions;
				data.Controller = type;
				data.Action = "kick";
				Stock.instance.TakeAll(decreaseMaterials, data);
			}
		}else{
			Stock.instance.MakeGuestAction ();
		}
		
		// Bonus icons appear one unit above the resource; the coroutine runs on TreasuresManager,
		// so it does not depend on this component staying alive.
		TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(bonusallMaterials), transform.position + new Vector3(0, 1, 0), true, 2));
		// показать на сколько убыло стоимости ресурса
		var pos = new Vector3();
		SpriteRenderer sprite = spriteRenderer;
		if (sprite != null) {
			// Sprite pixel sizes are scaled by 0.01 to place the cost labels; for example, a
			// 200x150 sprite gives (-0.8, 1.3, 0).
			var offsetX = sprite.sprite.rect.width * 0.01f * 0.5f;
			var offsetY = sprite.sprite.rect.height * 0.01f;
			pos = new Vector3(-offsetX + 0.2f, offsetY - 0.2f, 0f);
		}
		if (!WorldManager.instance.IsFriendWorld) {
			var decreaseMaterials = require;
			foreach (KeyValuePair<int, int> decr in decreaseMaterials) {
				var label  = string.Empty;
				// An amount of 1 shows only the icon, while larger amounts show a label such as
				// -3.
				if (decr.Value > 1) {
					label = "-" + decr.Value;
				}
				var bonus = HUDText.CreateTextUnparent(label, 32000, pos, transform, false);
				HUDText.SetTextParams(bonus, Color.white, 0.03f);
				HUDText.AttachSprite(bonus, decr.Key, Vector2.one * 0.5f);
			}
		}
		
		// With capacity 3, the first two collections leave 1 and the third removes the unit.
		if (capacity != 1) {
			capacity--;
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
		} else {
			// Detaches the shared hand, which CreateHand parented to this resource's parent,
			// before the unit is deleted.
			ResourceHand.transform.parent = null;
			QuestManager.instance.CheckAction("resource", "remove", sid, 1, 0.5f);
			GameServicesManager.instance.ReportAchievementProgress(AchievementType.TakeFullOneResource, 1);
			replace.FreeAfterDelete();
			replace.DeleteUnit();

			if (WorldManager.instance.IsTreasureIslandWorld)
				replace.unitIsland.CheckTreasureResource(replace.id);

			GetFinalTreasure();
			collectionFinished = true;
		}
		return collectionFinished;
	}

	/// <summary>
	/// Rolls the data treasure as a removal reward, credits it, and shows its icons at the resource
	/// position.
	/// </summary>
	void GetFinalTreasure () {
		var treasure = (unitInfo.Treasure);
		var bonusallMaterials = new Dictionary <int, int> ();
		TreasuresManager.instance.Generate (treasure, false, ref bonusallMaterials, TreasuresManager.TreasureType.RESOURCE_REMOVE);
		Stock.instance.AddAll(bonusallMaterials);
		TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(bonusallMaterials), transform.position, true, 2));
	}

	/// <summary>
	/// уменьшает емкость ресурса, при передаче её поселенцу
	/// </summary>
	/// <param name="take_cap">количество материалов, которые отправились с поселенцами</param>
	public void CheckCapacity (int take_cap) {
		
		// If at least 1 would remain it is stored; otherwise the unit is removed and capacity is
		// not changed. For example, capacity 5 with take_cap 3 leaves 2, and take_cap 5 removes
		// it.
		var TempCap = capacity - take_cap;
		if(TempCap >= 1)
		{
			capacity = TempCap;
		}else{
			QuestManager.instance.CheckAction("resource", "remove", sid, 1, 0.5f);
			replace.FreeAfterDelete();
			replace.DeleteUnit();

			if (WorldManager.instance.IsTreasureIslandWorld)
				replace.unitIsland.CheckTreasureResource(replace.id);
		}
	}

	public override void Clicked() {
		// Clearing clicked on every call stops any running addResource loop at its next check.
		clicked = false;
		// A second Clicked within one second of an accepted one is ignored.
		if ( !firstClick ) {
			RaycastThrow raycastThrow = Camera.main.GetComponent<RaycastThrow> ();
			TutorialRaycastThrow raycastThrowT = Camera.main.GetComponent <TutorialRaycastThrow> ();
			if ( raycastThrow != null ) {
				bool canenter = raycastThrow.canEnter;
				if (canenter) {
					if (!replace.isDrag) {
						clicked = false;
						StartCoroutine ( checkSeconds () );
					}
					// The workers controller is notified even while dragging; dragging only skips
					// the one-second window.
					WorkersController.OnResourceClick (this);
				} else if ( raycastThrowT != null && raycastThrowT.canEnter ) {
					if (!replace.isDrag) {
						clicked = false;
						StartCoroutine ( checkSeconds () );
					}
					WorkersController.OnResourceClick (this);
				}
			}
		}
	}

	public void MouseDown () {
		// Works only inside the one-second window. Removing the handler before adding it keeps it
		// from being registered twice.
		if (firstClick) {
			WorkersController.OnStopCollecting -= resetClickedTrigger;
			WorkersController.OnStopCollecting += resetClickedTrigger;
			clicked = true;
			if ( addResourceCoroutine != null ) {
				StopCoroutine ( addResourceCoroutine );
			}
			addResourceCoroutine = StartCoroutine ( addResource () );
		}
	}

	/// <summary>
	/// One-shot handler that clears clicked and unsubscribes itself.
	/// </summary>
	private void resetClickedTrigger(){
		clicked = false;
		WorkersController.OnStopCollecting -= resetClickedTrigger;
	}

	void OnDisable () {
		// Drops the subscription so the event no longer calls into a disabled object.
		WorkersController.OnStopCollecting -= resetClickedTrigger;
	}

	IEnumerator checkSeconds () {
		firstClick = true;
		yield return new WaitForSeconds (1f);
		firstClick = false;
	}

	Coroutine addResourceCoroutine;
	IEnumerator addResource () {
		// Sends a resource click every 0.1 seconds while every condition holds; for example, a
		// one-second hold sends about ten clicks.
		while (clicked && WindowManager.instance.WindowsQueue.Count == 0 && replace.isDrag == false && !AppManager.instance.replaceMode) {
			yield return new WaitForSeconds (0.1f);
			WorkersController.OnResourceClick (this);
		}
		yield return null;
	}

	public void CreateHand (int capacity, int max_capacity) {
		// Does nothing when the hand is missing or _needShowHand is false.
		if ( ResourceHand == null || !_needShowHand ) {
			return;
		}

		ResourceHand.replaceID = replace.id;
		ResourceHand currentResHand = ResourceHand;
		currentResHand.calledUnit = this.gameObject;
		currentResHand.transform.parent = transform;
		currentResHand.transform.position += new Vector3(-0.75f, 0.5f);
		
		//весь кусок кода для отражения иконки
		float scale_x = (currentResHand.transform.parent.localScale.x < 0) ? -1.0f : 1.0f;
		// The x scale is negated when this resource's x scale is negative, so the icon mirrors
		// with it.
		currentResHand.transform.localScale = new Vector3(0.75f * scale_x, 0.75f, 1f);
		// обьект станет ребенком родителей ресурса
		currentResHand.transform.parent = transform.parent;

		// Offsets are the sprite size scaled by 0.01, with minimums of 1 up and 0.75 left; for
		// example, a 300x120 sprite gives (-2.25, 1, 0).
		float offsetY = spriteRenderer.sprite.rect.height * 0.01f * 0.5f;
		if (offsetY < 1) {
			offsetY = 1;
		}
		
		float offsetX = spriteRenderer.sprite.rect.width * 0.01f * 0.75f;
		
		if(offsetX < 0.75f) {
			offsetX = 0.75f;
		}
		currentResHand.transform.localPosition = new Vector3(-offsetX, offsetY, 0f);
		currentResHand.transform.localRotation = Quaternion.Euler(new Vector3(-20f, 0f, 0f));
		
		int curres_sid = 0;
		// Takes the first output in dictionary enumeration order, or 2 when there are no outputs.
		foreach(KeyValuePair<int, int> dic in sidCountProductMaterial)
		{
			curres_sid = dic.Key;
			break;
		}
		
		if (curres_sid == 0)
			curres_sid = 2;
		
		currentResHand.Initialization(curres_sid, capacity, max_capacity);
		//конец кода
	}

	/// <summary>
	/// Совершает урон в ресурсе этого поселенца. Если в ресурсе осталось мало хп, он его удаляет
	/// </summary>
	public IEnumerator MakeDamage () {
		// Runs one collection pass per point of damage, lowering capacity each time. The pass that
		// finds capacity at 1 or below shows the totals, waits 0.5 to 0.7 seconds and deletes the
		// unit; if the passes run out first, damage is reset and the drop icons appear after 0.2
		// to 0.6 seconds.
		spriteRenderer.color = Color.white;
		var materials = new Dictionary <int,int>();
		var dropBonusItems = new Dictionary <int, int>();
		float timeToWait;
		var creditedMaterials = new Dictionary <int, int>();
		// Each point of damage repeats one collection. The materials totals accumulate across
		// iterations, and each pass adds only its new amounts to stock.
		for (var i = 0; i < damage; i++) {
			var bonusallMaterials = new Dictionary <int, int>();
			TreasuresManager.instance.Generate(unitInfo.Treasure, false, ref bonusallMaterials, TreasuresManager.TreasureType.SIMPLE);
			foreach (var value in bonusallMaterials) {
				if (materials.ContainsKey(value.Key)) {
					materials[value.Key] += value.Value;
				}
				else{
					materials.Add(value.Key, value.Value);
				}
			}
			if(WorldManager.instance.IsTreasureIslandWorld){
				var landTreasure = GameData.GetModel< LandsDataModel >().GetLand(int.Parse(WorldManager.instance.currentWorldName)).Treasure;
				var bonuses = new Dictionary<int, int>();
				TreasuresManager.instance.Generate(landTreasure, false, ref bonuses, TreasuresManager.TreasureType.SIMPLE);
				foreach (var value in bonuses) {
					if (materials.ContainsKey(value.Key)) {
						materials[value.Key] += value.Value;
					}else{
						materials.Add(value.Key, value.Value);
					}
				}
			}
			foreach (KeyValuePair<int, int> bonus in sidCountProductMaterial) {
				if (materials.ContainsKey(bonus.Key)) {
					materials[bonus.Key] += bonus.Value;
				}else{
					materials.Add(bonus.Key, bonus.Value);
				}
			}
			foreach (var bonus in materials) {
				if (dropBonusItems.ContainsKey(bonus.Key)) {
					// Drop counts are rebuilt each pass from the running totals times three, so
					// only the last pass's values are used.
					dropBonusItems[bonus.Key] = TreasuresManager.instance.FindDropCount(bonus.Value*3, true);
				}else{
					dropBonusItems.Add(bonus.Key, TreasuresManager.instance.FindDropCount(bonus.Value*3, true));
				}
			}
			// For example, totals {7:2} and then {7:5} credit 2 and then 3.
			var stepMaterials = new Dictionary <int, int>();
			foreach (var total in materials) {
				int previous;
				creditedMaterials.TryGetValue(total.Key, out previous);
				if (total.Value != previous) {
					stepMaterials.Add(total.Key, total.Value - previous);
				}
				creditedMaterials[total.Key] = total.Value;
			}
			Stock.instance.AddAll(stepMaterials);
			if (capacity > 1) {
				capacity--;
				WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
			} else {
				timeToWait = UnityEngine.Random.Range(0.5f, 0.7f);
				TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(materials), transform.position, true, 2));
				
				yield return new WaitForSeconds(timeToWait);
				
				replace.FreeAfterDelete();
				replace.DeleteUnit();

				// Destroy takes effect at the end of the frame, so the lines below still run.
				Destroy(gameObject);

				if (WorldManager.instance.IsTreasureIslandWorld){
					replace.unitIsland.CheckTreasureResource(replace.id);
				}
				
				yield break;
			}

		}
		damage = 0;
		timeToWait = UnityEngine.Random.Range(0.2f, 0.6f);
		yield return new WaitForSeconds(timeToWait);
		TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(dropBonusItems), transform.position, true, 2));
		

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Skipped when the app is gone, there is no replace, or the replace is blocked.
		if (AppManager.instance != null && replace != null && !replace.isBlocked)
		{
			AppManager.instance.RemoveOpenResource(this);
		}
	}
	
	public void UnderAll () {
		prevLayerName = spriteRenderer.sortingLayerName;
		prevSortingOrder = spriteRenderer.sortingOrder;

		spriteRenderer.sortingLayerName = UnderlayerLayerName;
		spriteRenderer.sortingOrder = underlayerSortingOrder;

		// Invoke finds ResetSorting by name, so renaming that method silently stops the restore.
		Invoke ( "ResetSorting", TIME_UNDERLAYER );
	}

	void ResetSorting () {
		spriteRenderer.sortingLayerName = prevLayerName;
		spriteRenderer.sortingOrder = prevSortingOrder;
	}
	
	/// <summary>
	/// пикает и записывает в нужный словарик необходимые для данной даты значения 
	/// </summary>
	void initDic (Dictionary <int,int> curDic, DictInt_Int dicToCopy) {
		// Adds every data entry into curDic.
		foreach (var k in dicToCopy.Keys) {
			curDic.Add(k, dicToCopy[k]);
		}
	}
	
	/// <summary>
	/// проверяет, нужен ли ресурсу резурс для сбора
	/// </summary>
	void initTake () {
		
		// take is the string "1" when collecting needs materials and "0" when it does not.
		if (require.Count > 0) {
			take = "1";
		} else {
			take = "0";
		}
	}

	
	void SwitchZoneColor () {
		// Picks a hex string by zone id modulo the palette length (for example, zone 7 with 5
		// colors uses index 2), replaces its last two characters with FF, and tints the sprite
		// with it.
		Replace replace = GetComponent <Replace> ();
		GridNode curGridNode = replace.unitIsland.grid[(int)replace.positionInGrid.x, (int)replace.positionInGrid.y];
		int cur_zone = curGridNode.zoneId;
		string color = Colors.colors [ cur_zone % Colors.colors.Length ];
		color = color.Substring (0, color.Length - 2) + "FF";
		GetComponent <SpriteRenderer> ().color = Colors.HexToColor ( color );
	}
}
