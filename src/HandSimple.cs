using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The hand class. Creates simple cursor (hand) with needed materials.
/// </summary>
public class HandSimple : Cloud
{
    /// <summary>
    /// Singleton of this instance.
    /// </summary>
    private static HandSimple _instance;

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
    /// materials need to interact with units
    /// </summary>
    private Dictionary<int, int> need;

    /// <summary>
    /// The in sid of material
    /// </summary>
    private int inSid;

    /// <summary>
    /// allowed to interact?
    /// </summary>
    private bool canInteract;
    /// <summary>
    /// was hand triggered.
    /// </summary>
    public bool _switch;

    /// <summary>
    /// text game object.
    /// </summary>
    public GameObject text;

    /// <summary>
    /// picture.
    /// </summary>
    public SpriteRenderer itemSprite;

    /// <summary>
    /// text mesh.
    /// </summary>
    private TextMesh textMesh;

    /// <summary>
    /// hide text
    /// </summary>
    private bool hideText;

    /// <summary>
    /// The is mouse click on hand.
    /// </summary>
    public bool isMouseClickOnHand;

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
        Feed
    }

    public delegate void createHand();
    public delegate void disposeHand();

    public static event createHand OnCreateHand;
    public static event disposeHand OnDisposeHand;

    /// <summary>
    /// Gets or sets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static HandSimple instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<HandSimple>();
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
    /// <param name="state">state int(from Hand class)</param>
    /// <param name="materialSid">sid that thus hand interact with</param>
    public void CreateHand(HandStates state, int materialSid = 0)
    {
        currentState = state;
        inSid = materialSid;


        RaycastThrow.OnMouseDownEmpty += MouseUp;
        RaycastThrow.OnMouseDownUnit += MouseUp;
        WindowManager.OnOpenFirstWindow += ExecuteOnFirstWindowMouseUp;
        // Unlike Hand, a press on any unit also ends the drag, and stock changes are always
        // tracked.
        Stock.OnStockUpdate += UpdateHand;

        Initialization(materialSid);

        if (OnCreateHand != null)
            OnCreateHand();
    }

    /// <summary>
    /// Initialization of hand sprites and arrays
    /// </summary>
    /// <param name="sid">The identifier.</param>
    private void Initialization(int sid)
    {
        canInteract = false;
        _switch = false;
        // Starts moving right away, with no press on the hand needed.
        isMoving = true;

        /// reset hand scale
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

        /// set hand visible
        SetVisible(true);

        CameraResize(MonoSingleton<CameraScale>.Instance.FixedScale);

        SetHandPosition();

        // The need is always one of the given sid.
        need = new Dictionary<int, int>();
        need.Add(sid, 1);

        /// get text mesh
        itemSprite.sprite = SpriteManager.instance.GetSprite(sid);
        textMesh = GetComponentInChildren<TextMesh>();
        textMesh.GetComponent<Renderer>().sortingLayerName = itemSprite.sortingLayerName;
        textMesh.GetComponent<Renderer>().sortingOrder = itemSprite.sortingOrder + 3;
        // The icon is fitted into a 100 by 100 box.
        itemSprite.transform.localScale = SpriteManager.GetScaleSpriteObjectPerfect(itemSprite, 100, 100);
        itemSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
        UpdateHand();
    }

    private void SetHandPosition()
    {
        Vector3 pos = GetMouseRaycastWorldPoint();
        // The hand is placed at a fixed depth of -0.04.
        pos.z = -0.04f;
        transform.position = pos;
        
        transform.localRotation = Quaternion.Euler(new Vector3(-20, 0, 0));
    }

    /// <summary>
    /// Hides the hand.
    /// </summary>
    public void HideHand()
    {
        canInteract = false;
        transform.parent = null;
        transform.position = Vector3.one * 999;
    }

    /// <summary>
    /// updates the hand text.
    /// </summary>
    private void UpdateText()
    {
        if (!text.activeInHierarchy)
        {
            text.SetActive(true);
        }
        StringBuilder sb = new StringBuilder();

        // Only the first need that is not sid 2 is listed, as current/needed plus a trailing
        // space.
        foreach (var item in need)
        {
            if (item.Key == 2)
                continue;
            string curMat = Stock.instance.GetMaterialCount(item.Key).ToString();
            sb.Append(curMat).Append("/").Append(item.Value).Append(" ");
            break;
        }
        textMesh.text = sb.ToString();
        GetComponentInChildren<FontOutline>().UpdateFont();
    }

    void UpdateHand()
    {
        UpdateText();

        if (Stock.instance.CheckMaterial(need))
        {
            textMesh.color = new Color32(178, 223, 98, 255);
        }
        else
        {
            textMesh.color = new Color32(238, 116, 98, 255);
        }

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
        transform.position = GetMouseRaycastWorldPoint();

        if (Input.GetMouseButtonUp(0))
            MouseUp();
    }

    /// <summary>
    /// Gets the mouse position in world.
    /// </summary>
    /// <returns>position.</returns>
    private Vector3 GetMouseRaycastWorldPoint()
    {
        ray = cachedCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("World")))
        {
            point = hit.point;
        }
        
        // Besides returning the point, this moves the hand to it and keeps its current depth.
        transform.position = new Vector3(point.x, point.y, transform.position.z);

        return new Vector3(point.x, point.y, transform.position.z);
    }

    public void ExecuteOnFirstWindowMouseUp(Window wnd)
    {
        MouseUp();
    }

    /// <summary>
    /// Mouse the up.
    /// </summary>
    public override void MouseUp()
    {
        isMouseClickOnHand = false;
        isNextPlant = false;

        RaycastThrow.OnMouseDownEmpty -= MouseUp;
        RaycastThrow.OnMouseDownUnit -= MouseUp;
        WindowManager.OnOpenFirstWindow -= ExecuteOnFirstWindowMouseUp;
        Stock.OnStockUpdate -= UpdateHand;

        cameraControl.needEdgeMove = false;

        if (WindowManager.instance.WindowsQueue.Count == 0)
        {
            AppManager.instance.EnableDisableCamera(false, false, false);
        }


        isMoving = false;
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
        // Any trigger entry enables interaction. Handlers are called only in Feed mode or after a
        // plant.
        canInteract = true;

        if (other.GetComponent<IHandCaller>() != null)
        {
            if (isNextPlant || currentState == HandStates.Feed)
            {
                CallHandler(other.GetComponent<IHandCaller>());
                hideText = true;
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

            case HandStates.None:
                break;
            default:
                break;
        }
    }

    #region "Overrides"

    /// <summary>
    /// Ons the disable.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        RaycastThrow.OnMouseDownEmpty -= MouseUp;
        RaycastThrow.OnMouseDownUnit -= MouseUp;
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
