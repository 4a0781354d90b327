/*
 * A draggable list entry for one plantable product. Initialization looks up the plant by its id to
 * fill the title, price, output sprite, production time and sort order, and locks the entry when
 * the user's level is below the unlock level. Pressing lifts and enlarges the sprite and asks the
 * parent ProductFieldWindow for a tip, and releasing tweens it back. A drop on a "DropArea"
 * surface either opens a level window for a locked entry or pays the output material's price from
 * Stock and starts timed work on the picked unit. Every return tween aims at the sprite position
 * recorded in Start.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlantItem : UIDragDropItem, ISortable, IPressableItem {
	[SerializeField] private GameObject _shineObject;
	[SerializeField] private GameObject _arrowObject;
	[SerializeField] private GameObject _lockObject;
	[SerializeField] private GameObject _priceBlockObject;
	[SerializeField] private UILabel _lockLevelLabel;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UILabel _priceLabel;
	[SerializeField] private UI2DSprite _itemSprite;
	[SerializeField] private UIDragScrollView _dragScrollView;

	public int SortOrder { get; set; }
	

	public event EventHandler OnPressEvent;
	
	protected bool is_active = true;

	/// <summary>
	/// Setting false dims the widget to half alpha. Either value also sets the collider to match,
	/// so an inactive entry gets no touches.
	/// </summary>
	public bool IsActive {
		get { return is_active; }
		set {
			is_active = value;
			if (!is_active) {
				var _widget = GetComponent<UIWidget>();
				_widget.alpha = 0.5f;
			}

			var collider = GetComponent<Collider>();
			collider.enabled = value;
		}
	}
	
	/// <summary>
	/// Invokes the on press event.
	/// </summary>
	public void InvokeOnPressEvent()
	{
	    EventHandler handler = OnPressEvent;
	    if (handler != null) handler(this, EventArgs.Empty);
	}

	private TweenAlpha shineAlfa;
	private TweenAlpha arrowAlfa;

	public int unlockLevel;
	public int price;
	public int sidOut;
	public int productTime;
	
	protected string fId;
	protected int outData;
	
	/// <summary>
	/// Translucent white given to the sprite of a locked entry.
	/// </summary>
	private readonly Color LockColor = new Color(1f, 1f, 1f, 0.43f);
	protected Vector3 spriteInitialPosition;
	protected bool tweened;
	
	/// <summary>
	/// When set, this entry's Appear animation is replayed on every drop release.
	/// </summary>
	protected PlantItem objectCopy;
	
	protected ProductFieldWindow parentWindow;
	
	protected bool foiled;
	protected float offsetX;
	protected bool needOffset;

	protected bool isLock;
	protected bool isPressed;

	protected float pressTime;
	
	protected bool tipShow;

	protected bool haveClone;
	public int sid;

	protected float curPosX;

	protected override void Start() {
		base.Start();

		spriteInitialPosition = _itemSprite.transform.localPosition;
		
		tweened = false;
	}

	/// <summary>
	/// Exposes the BoxCollider state as 1 or 0; any value other than 1 disables it.
	/// </summary>
	public int ColliderEnabled
	{
		get
		{
		    var colliders = gameObject.GetComponent<BoxCollider>();
		    return colliders.enabled ? 1 : 0;
		}
		set
		{
		    var colliders = gameObject.GetComponent<BoxCollider>();
		    colliders.enabled = value == 1;
		}
	}

	/// <summary>
	/// Looks up the TweenAlpha once and reuses it on later calls.
	/// </summary>
	private void GetTweenAlfaShine()
	{
		if(shineAlfa != null) return;
	    shineAlfa = _shineObject.GetComponent<TweenAlpha>();
	}

	private void GetTweenArrowShine()
	{
		if(arrowAlfa != null) return;
	    arrowAlfa = _arrowObject.GetComponent<TweenAlpha>();
	}

	/// <summary>
	/// A value of -999 keeps the current one. With no sid, the fId from an earlier call is reused
	/// and must hold a number, or int.Parse throws. With no level, the serialized unlockLevel
	/// stays.
	/// </summary>
	public void Initialization(int sid = -999, int level = -999)
	{
		if (sid != -999)
		{
			fId = sid.ToString();
			this.sid = sid;
		}
	
	    parentWindow = GetComponentInParent<ProductFieldWindow>();
	    haveClone = false;
	    
	    GameDataModel.PlantData data = GameData.GetModel<GameDataModel.PlantDataModel>().GetPlant(int.Parse(fId));
	    
	    _titleLabel.text = Lang.GetTitle(this.sid);
	    
	    // Only the first key the enumerator yields is used. It is stored in price, and its amount
	    // is what the label shows.
	    var enumarator = data.Price.Keys.GetEnumerator();
	    enumarator.MoveNext();
	    price = enumarator.Current;
	    _priceLabel.text = data.Price[price].ToString();

	    productTime = data.LevelTime;

	    // The first Outs key is the output id. It is copied to sidOut only when it is not a
	    // currency, and sidOut then picks the sprite and, in ProductItem, the material whose price
	    // is charged.
	    enumarator = data.Outs.Keys.GetEnumerator();
	    enumarator.MoveNext();
	    outData = enumarator.Current;
	    SortOrder = data.Order;
	    if (!Stock.IsCurrency(outData)) sidOut = outData;
	    
	    if (level != -999) unlockLevel = level;
	  
	    _itemSprite.sprite2D = SpriteManager.instance.GetSprite(sidOut);

	    SpriteManager.MakeSpritePerfect(_itemSprite, 90, 90);
	    
	    NGUITools.CalculateNextDepth(gameObject);
	    
	    // Locks only when the unlock level is strictly above the user's: unlockLevel 5 with
	    // userLevel 4 shows the lock with "5" and hides the price block, while equal levels
	    // unlock.
	    if (unlockLevel > UserManager.instance.userLevel)
	    {
		    isLock = true;
		    _itemSprite.color = LockColor;
		    NGUITools.SetActive(_lockObject, true);
		    NGUITools.SetActive(_priceBlockObject, false);
		    _lockLevelLabel.text = unlockLevel.ToString();
	    }
	    else
	    {
		    isLock = false;
		    _itemSprite.color = Color.white;
		    NGUITools.SetActive(_lockObject, false);
	    }
	    
	    curPosX = transform.position.x - 0.2f;

	    // Puts the sprite back at rest in case an earlier press or drag left it moved.
	    _itemSprite.transform.localPosition = spriteInitialPosition;
	}

	private void ResetAlfas()
	{
		GetTweenAlfaShine();
		shineAlfa.ResetToBeginning();
		shineAlfa.PlayForward();
	    
		GetTweenArrowShine();
		arrowAlfa.ResetToBeginning();
		arrowAlfa.PlayForward();
	}
	
	
	/// <summary>
	/// True shows shine and arrow. False only restores the sprite to opaque white; OffShine is what
	/// hides the shine and arrow.
	/// </summary>
	public void Highlight(bool flag)
	{
	    if(flag)
	    {
		    NGUITools.SetActive(_shineObject, true);
		    NGUITools.SetActive(_arrowObject, true);
	    }
	    else
	    {
		    _itemSprite.color = new Color(1f, 1f, 1f);
	    }
	    IsHighlight = flag;
	}

	public bool IsHighlight { get; protected set; }

	public void OffShine()
	{
		NGUITools.SetActive(_shineObject, false);
		NGUITools.SetActive(_arrowObject, false);
	}

	/// <summary>
	/// Hides shine and arrow whenever the entry is disabled.
	/// </summary>
	protected override void OnDisable()
	{
	    OffShine();
	}

	/// <summary>
	/// Records the scroll view's x before the base class begins the drag.
	/// </summary>
	public override void OnDragStart() {
	    offsetX = mDragScrollView.scrollView.transform.localPosition.x;
	    
	    tipShow = false;

	    base.OnDragStart();
	}

	protected override void OnDrag(Vector2 delta)
	{
		base.OnDrag(delta);
		// Unless foiled, vertical drag moves the sprite by two thirds of the delta: a delta.y of
		// 30 raises it 20 units.
		if(!foiled) _itemSprite.transform.localPosition += new Vector3(0f, delta.y, 0f) / 1.5f;
	}

	/// <summary>
	/// Simulates a release to end the press state and tip, then tweens the sprite home. A locked
	/// entry stops there. Otherwise the product window closes and a plant Hand for fId is created
	/// on the picked unit's FieldTile and pressed, so the Hand takes over the drag.
	/// </summary>
	public override void StartDragging() {
	    OnPress(false);
	    
	    FieldTile unit = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<FieldTile>();
	    
	    iTween.MoveTo(_itemSprite.gameObject, iTween.Hash("y", spriteInitialPosition.y, "x", spriteInitialPosition.x, 
	    	"islocal", true, "time", 0.3f));
	    iTween.ScaleTo(_itemSprite.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f));
	    
	    if (isLock)
	    	return;

	    ProductFieldWindow win = WindowManager.instance.GetWindow<ProductFieldWindow>(WindowUtility.productFieldWindow);
	    win.CloseWindow(false);

	    unit.CreateHand(unit, int.Parse(fId), Hand.HandStates.Plant);
	    Hand.instance.MouseDown();
	}

	/// <summary>
	/// Raises OnPressEvent before anything else, on both press and release.
	/// </summary>
	protected override void OnPress(bool isPressed)
	{
		InvokeOnPressEvent();
		
	    interactable = true;

	    if (!interactable)
		    return;
		
		this.isPressed = isPressed;

		ProductFieldWindow win = WindowManager.instance.GetWindow(WindowUtility.productFieldWindow) as ProductFieldWindow;

		// On press, restarts the press timer and records the touch. It sets the drag start to now
		// plus pressAndHoldDelay and shows the tip, passing the unlock level only when locked. The
		// sprite rises 27 units and scales to 1.2.
		if (isPressed)
		{
		    haveClone = false;

		    StartCoroutine("WaitPress");
		    
		    mTouch = UICamera.currentTouch;
		    mDragStartTime = RealTime.time + pressAndHoldDelay;
		    mPressed = true;

		    parentWindow.ShowTip(fId, this.transform, isLock ? unlockLevel : 0);
		    tipShow = true;

		    iTween.MoveTo(_itemSprite.gameObject, iTween.Hash("y", spriteInitialPosition.y + 27f, 
		    	"islocal", true, "time", 0.3f));
		    iTween.ScaleTo(_itemSprite.gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.5f));
		}
		else
		{
		    mPressed = false;
		    mTouch = null;
		    
		    // The tip is hidden only while no clone exists; haveClone is cleared on each press and
		    // drop.
		    if (parentWindow != null)
		    {
		        if (!haveClone)
		            parentWindow.HideTip();
		        tipShow = false;
		    }

		    if (!tweened)
		    {
		        iTween.MoveTo(_itemSprite.gameObject, iTween.Hash("y", spriteInitialPosition.y, "x", spriteInitialPosition.x, "islocal", true, "time", 0.3f));
		        iTween.ScaleTo(_itemSprite.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f));
		    }
		}
	}

	/// <summary>
	/// Adds each frame's time to pressTime until a release clears isPressed, which ends the loop.
	/// </summary>
	private IEnumerator WaitPress()
	{
		pressTime = 0.0f;
		while (isPressed)
		{
			pressTime += Time.deltaTime;
			yield return null;
	    }
	}

	/// <summary>
	/// Plays a one-second vertical punch, restarts the entry's own alpha fade, and shows the lock
	/// icon only when locked.
	/// </summary>
	public void Appear()
	{
	    iTween.PunchPosition(gameObject, iTween.Hash("y", 0.1f, "time", 1f, "easetype", iTween.EaseType.linear));
	    GetComponent<TweenAlpha>().ResetToBeginning();
	    GetComponent<TweenAlpha>().PlayForward();
	    
	    if (isLock)
	    	NGUITools.SetActive(_lockObject, true);
	    else NGUITools.SetActive(_lockObject, false);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
	    ProductFieldWindow win = WindowManager.instance.GetWindow(WindowUtility.productFieldWindow) as ProductFieldWindow;
	    win.HideTip();
	    win.StopJumpAndShine();
	    
	    
	    haveClone = false;
	    if (objectCopy != null) objectCopy.Appear();

	    // A locked entry dropped on a DropArea opens a level window for the picked unit and
	    // destroys itself, without base handling.
	    if (isLock && surface != null && surface.tag == "DropArea")
	    {
	        int unitSid = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Unit>().sid;
	        WindowManager.instance.helper.OpenSimpleWindow(unitSid, WindowPriority.OverOtherWindows, null, SimpleWindowType.LevelPlant);
	        Destroy(gameObject);
		    return;
	    }
	    
	    tweened = false;
	    
	    if (surface != null)
	    {
	        // A surface with this entry's own tag goes straight to base handling, without
	        // production.
	        if (surface.tag == tag)
	        {
	            base.OnDragDropRelease(surface);
	            return;
	        }
	        if (surface.tag == "DropArea")
	        {
	            ProductItem();
	        }
	    }
	    base.OnDragDropRelease(surface);
	}

	private void NeedLvlUpNotification(bool destroy = true)
	{
	    if (destroy)
	    {
	        Destroy(gameObject);
	    }
	}

	/// <summary>
	/// Copies the output material's price into a new dictionary. If Stock holds it all, it takes
	/// the amounts with a "crafting" stat and starts work ending productTime seconds from now, so
	/// now 1000 plus 60 gives 1060. It then spawns falling objects for the spent amounts, disables
	/// the camera, reports the quest action and closes the window. Otherwise a confirm window
	/// opens.
	/// </summary>
	private void ProductItem()
	{
	    GameDataModel.MaterialsData material = GameData.GetModel<GameDataModel.MaterialsDataModel>().GetMaterial(sidOut);
	    
	    System.Collections.Generic.Dictionary<int, int> currentPrice = new System.Collections.Generic.Dictionary<int,int>();
	    foreach (var sp in material.Price)
	    {
	        currentPrice.Add(sp.Key, sp.Value);
	    }
	    if (Stock.instance.CheckMaterial(currentPrice))
	    {
	        StatData stat = new StatData();
	        stat.StatType = StatisticType.actions;
	        stat.Controller = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().type;
	        stat.Action = "crafting";
	        Stock.instance.TakeAll(currentPrice, stat);

	        int startTime = UnixTime.instance.GetNowTime();
	        int finishTime = startTime + productTime;
	        
	        
	        RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Unit>().StartWork(0, finishTime, fId);
	        TreasuresManager.instance.GenerateFallingObjects(currentPrice, RaycastThrow.Instance.pickedUnit.gameObject);
	        
	        AppManager.instance.EnableDisableCamera(false);
	        
	        QuestManager.instance.CheckAction(RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().type, "crafting", int.Parse(fId), 1, 0.5f);

	        WindowManager.instance.GetWindow(WindowUtility.productFieldWindow).CloseWindow(false);

	    }
	    else
	    {
	        WindowManager.instance.helper.OpenConfirmWindow(2, 1);
	    }
	}

	private void PurWin_CloseWindowEvent(object sender, EventArgs e)
	{
	    AppManager.instance.EnableDisableFade(false);
	}

}
