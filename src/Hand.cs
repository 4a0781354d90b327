using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hand class. Creates simple cursor (hand) with needed materials.
/// </summary>
public class Hand : Cloud
{
    /// <summary>
    /// Singleton of this instance.
    /// </summary>
    private static Hand _instance;

    /// <summary>
    /// trigger that follows the cursor while dragging
    /// </summary>
    [SerializeField]
    private HandTrigger _handTrigger;

    /// <summary>
    /// text game object
    /// </summary>
    [SerializeField]
    private GameObject _textObject;

    /// <summary>
    /// main visual object of the hand
    /// </summary>
    [SerializeField]
    private GameObject _mainObject;

    /// <summary>
    /// object the trigger is attached to when not dragging
    /// </summary>
    [SerializeField]
    private GameObject _anchorScaleObject;

    /// <summary>
    /// material picture
    /// </summary>
    [SerializeField]
    private SpriteRenderer _itemSprite;

    /// <summary>
    /// text mesh
    /// </summary>
    [SerializeField]
    private TextMesh _textMesh;

    /// <summary>
    /// icon shown for harvesting
    /// </summary>
    [SerializeField]
    private Sprite _gatherIcon;

    /// <summary>
    /// The item icon is fitted into a 74 by 74 box.
    /// </summary>
    private const int IconPerfectSize = 74;

    /// <summary>
    /// was hand triggered.
    /// </summary>
    public bool Switch;
    /// <summary>
    /// IsMouseClickOnHand is true if MouseDown was called on the hand instance.
    /// </summary>
    public bool IsMouseClickOnHand;

    /// <summary>
    /// materials need to interact with units
    /// </summary>
    private Dictionary<int, int> need;

    /// <summary>
    /// The in sid of material
    /// </summary>
    private int inSid;

    /// <summary>
    /// is unit for harvesting
    /// </summary>
    private bool needCollect;


    private Unit unit;

    /// <summary>
    /// raycast stuff
    /// </summary>
    private RaycastHit hit;
    private Vector3 point;
    private Ray ray;

    /// <summary>
    /// jawanna move?
    /// </summary>
    private bool isMoving;

    /// <summary>
    /// show text?
    /// </summary>
    private bool needShowText;

    /// <summary>
    /// allowed to interact?
    /// </summary>
    private bool canInteract;

    /// <summary>
    /// hide text
    /// </summary>
    private bool hideText;

    /// <summary>
    /// is planting new unit
    /// </summary>
    private bool isNextPlant;

    /// <summary>
    /// field for cached camera
    /// </summary>
    private Camera cachedCamera;

    /// <summary>
    /// Cached link on camera control script
    /// </summary>
    private CameraControl cameraControl;

    private float posX;
    private float posY;
    private float ofsX;
    private float ofsY;

    /// <summary>
    /// State of this hand
    /// </summary>
    private HandStates currentState;

    /// <summary>
    /// States of Hand
    /// </summary>
    public enum HandStates
    {
        /// <summary>
        /// none state
        /// </summary>
        None,
        /// <summary>
        /// harvest state - harvest tree for example
        /// </summary>
        Harvest,
        /// <summary>
        /// plant state - plant new plant
        /// </summary>
        Plant,
        /// <summary>
        /// feed state - feed animal
        /// </summary>
        Feed,
        /// <summary>
        /// feed state - feed invader
        /// </summary>
        InvaderFeed
    }

    public delegate void createHand();
    public delegate void disposeHand();

    public static event createHand OnCreateHand;
    public static event disposeHand OnDisposeHand;

    /// <summary>
    /// Gets or sets link on the unit that called this hand
    /// </summary>
    public GameObject CalledUnit { get; private set; }

    /// <summary>
    /// Gets or sets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static Hand instance
    {
        get
        {
            // Filled lazily by searching the scene, so it stays null if no Hand exists.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<Hand>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        cachedCamera = Camera.main;
        cameraControl = cachedCamera.GetComponent<CameraControl>();
    }

    /// <summary>
    /// Method of hand that creates or set a new hand
    /// </summary>
    /// <param name="unit">unit that calls hand</param>
    /// <param name="state">state int(from Hand class)</param>
    /// <param name="materialSid">sid that thus hand interact with</param>
    public void CreateHand(Unit unit, HandStates state, int materialSid = 0)
    {
        this.unit = unit;
        CalledUnit = unit.gameObject;
        currentState = state;
        inSid = materialSid;

        if (materialSid == 0)
            materialSid = unit.sid;

        // These subscriptions are removed in MouseUp, OnDisable and OnDestroy. Each call here adds
        // another subscription.
        RaycastThrow.OnMouseDownEmpty += MouseUp;
        WindowManager.OnOpenFirstWindow += ExecuteOnFirstWindowMouseUp;

        // A unit waiting to be harvested shows no material counts, so stock changes are not
        // tracked for it.
        if (unit.unitState != Unit.UnitState.NeedCollect)
        {
            Stock.OnStockUpdate += UpdateHand;
        }

        Initialization(materialSid, unit.unitLevel, unit.unitState);

        if (OnCreateHand != null)
            OnCreateHand();

    }

    /// <summary>
    /// Initialization of hand sprites and arrays
    /// </summary>
    /// <param name="sid">The identifier.</param>
    private void Initialization(int sid, int unitLevel, Unit.UnitState unitState = Unit.UnitState.None)
    {
        canInteract = false;

        // Text shows only when the unit is not waiting to be harvested and its state is not None.
        needCollect = unitState == Unit.UnitState.NeedCollect;
        needShowText = !needCollect && unitState != Unit.UnitState.None;
        Switch = false;

        /// refreshing need materials
        need = new Dictionary<int, int>();
        // The main object starts at zero scale, and Resize grows it on MouseDown.
        _mainObject.transform.localScale = new Vector3(0, 0, 0);

        /// set hand visible
        SetVisible(true);

        SelfScale(UnityEngine.Camera.main.transform.localPosition.z);

        SetHandPosition();


        // Sid 109 needs exactly one of itself, whatever the unit is.
        if (sid == 109)
        {
            need.Add(109, 1);
        }
        else
            if (!needCollect)
        {
            DictInt_Int needDict;
            // The need list is looked up by the unit's sid, in this order: food plant, animal by
            // level, field tile, invader at level 0. A unit not in any of these gets an empty
            // list.
            if (GameData.GetModel<GameDataModel.FoodPlantDataModel>().Contains(unit.sid))
            {
                var data = GameData.GetModel<GameDataModel.FoodPlantDataModel>().GetFoodPlant(unit.sid);
                needDict = data.In;
            }
            else if (GameData.GetModel<GameDataModel.AnimalDataModel>().Contains(unit.sid))
            {
                var data = GameData.GetModel<GameDataModel.AnimalDataModel>().GetAnimal(unit.sid);
                needDict = data.Devel.Obj[unitLevel];
            }
            else if (GameData.GetModel<GameDataModel.FieldTileModel>().Contains(unit.sid))
            {
                var data = GameData.GetModel<GameDataModel.FieldTileModel>().GetFieldTileData(unit.sid);
                needDict = data.Price;
            }
            else if (GameData.GetModel<GameDataModel.InvaderDataModel>().Contains(unit.sid))
            {
                var data = GameData.GetModel<GameDataModel.InvaderDataModel>().GetInvader(unit.sid);
                needDict = data.Devel.Obj[0];
            }
            else
            {
                needDict = needDict = new DictInt_Int();
            }

            foreach (var need in needDict)
            {
                this.need.Add(need.Key, need.Value);
            }
        }
        /// check if is spite of gather
        if (needCollect)
        {
            _itemSprite.sprite = _gatherIcon;
        }
        else
        {
            _itemSprite.sprite = SpriteManager.instance.GetSprite(sid);
        }
        // The icon starts transparent and fades in over 0.3 seconds after a 0.1 second delay.
        SpriteManager.MakeSpritePerfect(_itemSprite, IconPerfectSize, IconPerfectSize);

        _itemSprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        TweenAlpha tween = _itemSprite.GetComponent<TweenAlpha>();
        tween.delay = 0.1f;
        tween.duration = 0.3f;
        tween.ResetToBeginning();
        tween.PlayForward();
        _textObject.SetActive(needShowText);

        // While the hand is shown, the unit's own material cloud is hidden. MouseUp and HideHand
        // show it again.
        if (!needCollect)
        {
            if (CalledUnit.GetComponentInChildren<Cloud>())
                CalledUnit.GetComponentInChildren<Cloud>().ShowHideMaterial(false);
            _textMesh.GetComponent<Renderer>().sortingLayerName = _itemSprite.sortingLayerName;
            // The text is drawn 3 orders above the icon on the same sorting layer, so it stays on
            // top.
            _textMesh.GetComponent<Renderer>().sortingOrder = _itemSprite.sortingOrder + 3;
            hideText = false;
        }
        UpdateHand();
    }

    
    /// <summary>
    /// The position is worked out while the hand is a child of the unit. The hand is then moved
    /// under the unit's parent, so it follows the unit's siblings and not the unit.
    /// </summary>
    private void SetHandPosition()
    {
        transform.parent = CalledUnit.transform;
        Vector3 pos = Cloud.getTopOfSprite(CalledUnit, gameObject, CloudPos.BOTTOMRIGHT);
        pos.z = CalledUnit.transform.position.z;
        transform.position = pos;
        transform.localPosition = pos;
        transform.parent = CalledUnit.transform.parent;
        transform.rotation = Quaternion.Euler(new Vector3(-20, 0, 0));
    }

    /// <summary>
    /// Hides the hand.
    /// </summary>
    public void HideHand()
    {
        canInteract = false;
        transform.parent = null;
        // The hand is parked far off screen instead of being deactivated, so its subscriptions and
        // components stay alive.
        transform.position = Vector3.one * 999;
        if (CalledUnit != null && CalledUnit.GetComponentInChildren<Cloud>())
            CalledUnit.GetComponentInChildren<Cloud>().ShowHideMaterial(true);
    }

    /// <summary>
    /// Updates the hand text.
    /// </summary>
    private void UpdateHand()
    {
        // The text object is only ever switched on here. It is switched off in MouseUp.
        if (!_textObject.activeInHierarchy)
        {
            _textObject.SetActive(needShowText);
        }

        if (needShowText)
        {
            UpdateText();
        }
    }

    /// <summary>
    /// Updates the hand value.
    /// </summary>
    private void UpdateText()
    {
        _textMesh.text = string.Empty;
        // Only the first need that is not sid 2 is shown, as current/needed. For example, 3 in
        // stock against a need of 5 shows "3/5 ".
        foreach (var item in need)
        {
            if (item.Key == 2)
                continue;
            string curMat = Stock.instance.GetMaterialCount(item.Key).ToString();
            _textMesh.text += curMat + "/" + item.Value.ToString() + " ";
            if (Switch)
            {
                _textMesh.text = string.Empty;
            }
            break;
        }

        // Green when the stock covers every need, including sid 2. Red otherwise.
        if (Stock.instance.CheckMaterial(need))
        {
            _textMesh.color = new Color32(178, 223, 98, 255);
        }
        else
        {
            _textMesh.color = new Color32(238, 116, 98, 255);
        }
        _textMesh.GetComponentInChildren<FontOutline>().UpdateFont();
    }

    /// <summary>
    /// Initializes the switch.
    /// </summary>
    /// <param name="sid">The identifier.</param>
    public void InitializeSwitch(int sid)
    {
        Switch = true;
        needCollect = false;
        _textObject.SetActive(true);
        _itemSprite.sprite = SpriteManager.instance.GetSprite(sid);

        TextMesh textText = GetComponentInChildren<TextMesh>();
        textText.text = string.Empty;

        GetComponentInChildren<FontOutline>().UpdateFont();
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        if (!isMoving)
        {
            return;
        }
        ray = cachedCamera.ScreenPointToRay(Input.mousePosition);
        // Only the "World" layer is hit. If nothing is hit, the last point is kept.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("World")))
        {
            point = hit.point;
        }

        // The trigger sits 0.2 units in front of the hit surface, so it overlaps the units it
        // passes over.
        _handTrigger.transform.position = new Vector3(point.x, point.y, hit.point.z - 0.2f);

        if (Input.GetMouseButtonUp(0))
            MouseUp();
    }

    public void ExecuteOnFirstWindowMouseUp(Window wnd)
    {
        MouseUp();
    }

    /// <summary>
    /// Detaches the trigger so it follows the pointer on its own, and hooks up its trigger events.
    /// Update runs at once, so the trigger jumps to the pointer before the first frame.
    /// </summary>
    public override void MouseDown()
    {
        isMoving = true;
        IsMouseClickOnHand = true;
        canInteract = false;
        _handTrigger.transform.parent = null;
        _handTrigger.transform.localScale = Vector3.one;
        // This is added on every press and removed once per MouseUp, so presses must pair with
        // releases.
        _handTrigger.OnEventTriggerEnter += OnTriggerEnter;
        Update();
        Resize(0f);

        AppManager.instance.EnableDisableCamera(true, false, false);
        transform.parent = null;

        cameraControl.needEdgeMove = true;

        UpdateHand();
    }

    /// <summary>
    /// Mouse the up.
    /// </summary>
    public override void MouseUp()
    {
        isMoving = false;
        IsMouseClickOnHand = false;
        isNextPlant = false;
        cameraControl.needEdgeMove = false;

        RaycastThrow.OnMouseDownEmpty -= MouseUp;
        WindowManager.OnOpenFirstWindow -= ExecuteOnFirstWindowMouseUp;
        Stock.OnStockUpdate -= UpdateHand;
        if (CalledUnit != null && CalledUnit.GetComponentInChildren<Cloud>())
            CalledUnit.GetComponentInChildren<Cloud>().ShowHideMaterial(true);
        // Camera input is given back only if no window is queued.
        if (WindowManager.instance.WindowsQueue.Count == 0)
        {
            AppManager.instance.EnableDisableCamera(false, false, false);
        }
        // The trigger goes back onto the anchor and is unhooked, so touches made while idle do
        // nothing.
        _handTrigger.transform.parent = _anchorScaleObject.transform;
        _handTrigger.transform.localPosition = Vector3.zero;
        _handTrigger.transform.localScale = Vector3.one;
        _handTrigger.OnEventTriggerEnter -= OnTriggerEnter;
        _textObject.SetActive(false);
        transform.position = Vector3.one * 999;
        if (OnDisposeHand != null)
        {
            OnDisposeHand();
        }
    }

    /// <summary>
    /// Ons the trigger enter.
    /// </summary>
    /// <param name="other">collider.</param>
    private void OnTriggerEnter(Collider other)
    {
        // Before the called unit is touched, entering another object is ignored only for sid 109.
        // Touching the called unit enables interaction.
        if (!canInteract)
        {
            if (other.gameObject != CalledUnit)
            {
                if (inSid == 109)
                {
                    return;
                }
            }
            else
            {
                if (inSid == 0)
                {
                    canInteract = true;
                }
                else
                {
                    canInteract = true;
                }
            }
        }

        if (other.GetComponent<IHandCaller>() != null)
        {
            // After the first plant on the called unit, or in harvest mode, every IHandCaller
            // touched during the drag is handled. Otherwise only the called unit is.
            if (isNextPlant || currentState == HandStates.Harvest)
            {
                CallHandler(other.GetComponent<IHandCaller>());
                hideText = true;

                if (!needCollect)
                    UpdateHand();
            }
            else if (other.gameObject == CalledUnit)
            {
                CallHandler(other.GetComponent<IHandCaller>());
                isNextPlant = true;
            }
        }
    }

    /// <summary>
    /// Calls the handler.
    /// </summary>
    /// <param name="handHandler">hand handler.</param>
    private void CallHandler(IHandCaller handHandler)
    {
        switch (currentState)
        {
            case HandStates.Harvest:
                {
                    handHandler.OnHarvest(inSid);

                    break;
                }

            case HandStates.Feed:
                {
                    handHandler.OnFeed(inSid);

                    break;
                }

            case HandStates.Plant:
                {
                    handHandler.OnPlant(inSid);

                    break;
                }
            case HandStates.InvaderFeed:
                {
                    handHandler.OnFeed(inSid);
                    break;
                }

            case HandStates.None:
                break;
            default:
                break;
        }
    }

    protected override void Resize(float scale)
    {
        // Keeps the sign of the x scale, so a mirrored hand stays mirrored, and scales to 80% of
        // the target over 0.3 seconds.
        Vector3 localScale = new Vector3(1f * Mathf.Sign(transform.localScale.x), 1f, 1f);
        iTween.ScaleTo(_mainObject, iTween.Hash("scale", (localScale * scale * 0.8f), "time", 0.3f));
    }

    #region "Overrides"

    /// <summary>
    /// Ons the disable.
    /// </summary>
    protected override void OnDisable()
    {
        // Subscriptions are removed here too, so a disabled hand keeps no static handlers.
        base.OnDisable();
        RaycastThrow.OnMouseDownEmpty -= MouseUp;
        WindowManager.OnOpenFirstWindow -= ExecuteOnFirstWindowMouseUp;
        Stock.OnStockUpdate -= UpdateHand;
    }

    /// <summary>
    /// Ons the destroy.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Stock.OnStockUpdate -= UpdateHand;
        RaycastThrow.OnMouseDownEmpty -= MouseUp;
    }

    #endregion
}
