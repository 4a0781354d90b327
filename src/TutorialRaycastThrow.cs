/*
 * Turns screen presses into tutorial clicks on world sprites. Each frame, UpdateRaycastThrow
 * ignores input during multi-touch, when the camera's z is below -15, or while a window is open.
 * On a press, CastRay puts the topmost sprite on the "Unit" layer into clickObject, and when that
 * object belongs to a TutorialUnit its IClickable and unit get MouseDown. On release the same
 * object gets MouseUp and its UIButton's onClick. The open-window gate comes from WindowManager
 * events subscribed in Start and removed in OnDestroy, so those two must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialRaycastThrow : MonoBehaviour
{

    public delegate void raycastDelegate();
    public delegate void raycastDelegateEmpty();
    public delegate void raycastDelegateGameObject(GameObject go);
    public delegate void raycastLongDelegate(float time);

    private static TutorialRaycastThrow _instance = null;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and then cached. If no instance is in the
    /// scene it stays null, so the lookup repeats on each access.
    /// </summary>
    public static TutorialRaycastThrow Instance { get { if (_instance == null) _instance = FindObjectOfType<TutorialRaycastThrow>(); return _instance; } }
    public static event System.Action OnMouseUp;
    public static event raycastDelegate OnMouseDownUnit;
    public static event raycastDelegate OnMouseUpUnit;
    public static event raycastDelegate OnMouseDownEmpty;
    public static event raycastDelegate OnMouseUpEmpty;
    public static event raycastDelegate OnEnterBlock;
    public static event raycastDelegate OnMouseDownHand;
    public static event raycastDelegateGameObject UpGameObject;
    public static event raycastDelegateGameObject DownGameObject;
    public static event raycastDelegateEmpty UpEmpty;
    public static event raycastDelegateEmpty DownEmpty;

    public static event raycastDelegateEmpty StartDrag;

    public static event raycastDelegateGameObject SwitchUnit;
    public static event raycastDelegateEmpty Tap;
    public static event raycastLongDelegate LongPress;

    private bool mouseDown;

    private bool isDrag = false;

    private float totalTimePress = 0f;
    private float curSpamTime = 0f;
    private const float SpamTimeLongPress = 0.1f;

    private RaycastHit hit;
    private Vector3 point;
    private Ray ray;

    public bool canEnter = false;
    public GameObject clickObject;
    private Vector3 clickPosition;
    /// <summary>
    /// Screen.width / 20 by integer division, so a 1080 px wide screen gives 54.
    /// </summary>
    int coef;
    GameObject hand;
    public Transform cameraTransform;
    bool canClick;
    bool blockedByInterface;
    public static bool blocked = false;
    public int layerNumber;

    public int[] sortingLayersID;
    /// <summary>
    /// Maps a sorting layer ID to its 1-based rank in sortingLayersID. CastRay throws for a hit
    /// sprite whose layer is not listed here.
    /// </summary>
    Dictionary<int, int> layers;

    CameraControl cc;

    List<IClickable> ClicableObjects = new List<IClickable>();

    GameObject tempGO;

    void Start()
    {
        SubscribeOnEvents();
        UnblockRaycast();
        UnblockRaycastInterface();

        hand = Hand.instance.gameObject;
        cameraTransform = Camera.main.transform;

        coef = Screen.width / 20;

        // Replaces any inspector value. The order of these sorting layer IDs sets their click
        // priority, so GenerateLayers must run after this assignment.
        sortingLayersID = new int[] {560150147,
            0,
            -330418115,
            212136189,
            -1657872653,
            1791922107,
            -334470471

        };

        GenerateLayers();

        cc = Camera.main.GetComponent<CameraControl>();
    }

    void SubscribeOnEvents()
    {
        WindowManager.OnOpenFirstWindow += BlockRaycast;
        WindowManager.OnCloseLastWindow += UnblockRaycast;
        ClickBlock.OnPressDelegate += BlockRaycastInterface;
        ClickBlock.OnUnpressDelegate += UnblockRaycastInterface;
    }

    void UnsubscribeOnEvents()
    {
        WindowManager.OnOpenFirstWindow -= BlockRaycast;
        WindowManager.OnCloseLastWindow -= UnblockRaycast;
        ClickBlock.OnPressDelegate -= BlockRaycastInterface;
        ClickBlock.OnUnpressDelegate -= UnblockRaycastInterface;
    }

    void BlockRaycast(Window wnd)
    {
        canClick = false;
    }

    public void UnblockRaycast()
    {
        canClick = true;
    }

    void BlockRaycastInterface()
    {
        blockedByInterface = true;
    }

    void UnblockRaycastInterface()
    {
        blockedByInterface = false;
    }

    void GenerateLayers()
    {
        layers = new Dictionary<int, int>();
        for (int i = 0; i < sortingLayersID.Length; i++) {
            // Dictionary.Add throws if the same ID appears twice.
            layers.Add(sortingLayersID[i], i + 1);
        }
    }
    
    /// <summary>
    /// This still casts from the current pointer position. If that ray hits nothing, clickObject is
    /// null and both handlers return before targetUnit is used.
    /// </summary>
    public void InvokeClick(TutorialUnit targetUnit)
    {
        InputDownHandle(targetUnit);
        InputUpHandle(targetUnit);
    }

    void Update()
    {
        UpdateRaycastThrow();
    }

    public void UpdateRaycastThrow()
    {

        // Two-finger gestures or a zoomed-out camera never reach the click handlers. canEnter is
        // cleared only while clicks are otherwise allowed.
        if (Input.touchCount >= 2 || cameraTransform.position.z < -15f)
        {
            if (canClick)
            {
                canEnter = false;
            }
            return;
        }

        // canClick is false between WindowManager's OnOpenFirstWindow and OnCloseLastWindow.
        if (!canClick) return;

        if (InputController.GetDown)
        {
            InputDownHandle();
        }
        else if (InputController.GetUp)
        {
            InputUpHandle();
        }
    }

    private void InputDownHandle(TutorialUnit targetUnit = null)
    {
        CastRay();

        canEnter = true;

        if (clickObject == null) return;

        GameObject go = null;
        if (targetUnit == null)
            go = clickObject;
        else
            go = targetUnit.gameObject;

        ITutorialUnit itu = go.GetComponent<TutorialUnit>() ?? go.GetComponentInParent<TutorialUnit>();
        
        if (itu == null)
        {
            return;
        }
        
        // IClickable and ITutorialUnit may sit on go itself or on a parent.
        go.GetComponentInParent<IClickable>().MouseDown();
        itu.MouseDown();
    }

    private void InputUpHandle(TutorialUnit targetUnit = null)
    {
        // Raised on every release, even when nothing was hit.
        if(OnMouseUp != null)
        {
            OnMouseUp();
        }

        // Release does not recast. It acts on the object chosen at press time, even if the pointer
        // has moved off it since.
        if (clickObject == null) return;

        GameObject go = null;
        if (targetUnit == null)
            go = clickObject;
        else
            go = targetUnit.gameObject;

        ITutorialUnit itu = go.GetComponent<ITutorialUnit>() ?? go.GetComponentInParent<ITutorialUnit>();
        UIButton btn = go.GetComponent<UIButton>() ?? go.GetComponentInParent<UIButton>();

        if (itu == null)
        {
            return;
        }

        // A Replace component anywhere under go, active or not, suppresses only the unit's
        // MouseUp. The IClickable and the button still receive the release.
        if (go.GetComponentInChildren<Replace>(true) == null)
        {
            itu.MouseUp();
        }

        go.GetComponentInParent<IClickable>().MouseUp();
        go = null;
        if (btn != null)
        {
            EventDelegate.Execute(btn.onClick);
        }
    }

    private void CastRay()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        CastRay(ray);
    }

    private void CastRay(Ray ray)
    {
        clickObject = null;

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits = Physics.RaycastAll(ray, 100f, 1 << LayerMask.NameToLayer("Unit"));

        if (hits.Length == 0)
        {
            return;
        }

        // Any hit tagged MainCamera cancels the click entirely.
        foreach(RaycastHit hit in hits)
        {
            if (hit.collider.tag == "MainCamera")
            {
                return;
            }
        }

        int maxLayer = -99999;
        layerNumber = 0;

        foreach (RaycastHit hit in hits)
        {
            // A collider named "Break" stops the scan. clickObject keeps whatever was chosen from
            // the hits examined before it, or stays null.
            if (hit.collider.name == "Break" || hit.collider.tag == "MainCamera")
            {
                return;
            }

            SpriteRenderer sprite = hit.collider.GetComponent<SpriteRenderer>();

            // Rank outweighs order: rank 3 with sortingOrder 5 gives 196613, which beats rank 2
            // with order 100 at 131172. Every hit needs a SpriteRenderer.
            layerNumber = layers[sprite.sortingLayerID] * 65536 + sprite.sortingOrder;

            // The strict comparison keeps the earlier hit when two hits tie.
            if (layerNumber > maxLayer)
            {
                maxLayer = layerNumber;
                clickObject = hit.collider.gameObject;
            }
        }
    }

    private void OnDestroy()
    {
        UnsubscribeOnEvents();
    }
}
