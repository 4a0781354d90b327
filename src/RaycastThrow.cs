/*
 * Turns pointer input from InputController into static events every frame. A press raycasts onto
 * the Unit layer and picks, as clickObject, the hit sprite with the highest sorting layer rank and
 * order. The release then reports that same object, or empty space, and forwards both press and
 * release to the object's IClickable. Moving past a screen-width threshold marks a drag, and
 * holding still raises LongPress. Clicks stop while a window is open or ClickBlock holds a press,
 * and a release on empty space or an opening window can end a pending replace of
 * activeUnitForReplace.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaycastThrow : MonoBehaviour
{
    private static RaycastThrow _instance = null;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; while no RaycastThrow exists, each
    /// access searches again and returns null.
    /// </summary>
    public static RaycastThrow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RaycastThrow>();
            }
            return _instance;
        }
    }


    private const float deltaMoveInterrupt = 10f;

    public delegate void raycastDelegate();
    public delegate void raycastDelegateEmpty();

    public static event raycastDelegate OnMouseDownUnit;
    public static event raycastDelegate OnMouseUpUnit;

    public static event raycastDelegate OnMouseDownEmpty;
    public static event raycastDelegate OnMouseUpEmpty;

    public static event raycastDelegate OnEnterBlock;

    public static event raycastDelegate OnMouseDownHand;

    public delegate void raycastDelegateForWalk(Vector3 v1,Vector3 v2);

    /// <summary>
    /// Receives the World hit point under the mouse and the position of the Ground collider there;
    /// each is zero when nothing is hit.
    /// </summary>
    public static event raycastDelegateForWalk OnEmptyMouseUpNotDrag;
    public delegate void raycastDelegateGameObject(GameObject go);
    public static event raycastDelegateGameObject UpGameObject;
    public static event raycastDelegateGameObject DownGameObject;
    public static event raycastDelegateEmpty UpEmpty;
    public static event raycastDelegateEmpty DownEmpty;
    public static event raycastDelegateEmpty StartDrag;
    public static event raycastDelegateGameObject SwitchUnit;
    public static event raycastDelegateEmpty Tap;
    public delegate void raycastLongDelegate(float time);
    public static event raycastLongDelegate LongPress;

    private bool mouseDown;
    private bool isDrag;

    /// <summary>
    /// totalTimePress is the time held so far, and curSpamTime counts toward the next LongPress,
    /// which is raised every SpamTimeLongPress seconds.
    /// </summary>
    private float totalTimePress;
    private float curSpamTime;
    private const float SpamTimeLongPress = 0.1f;

    RaycastHit hit;  

    public GameObject pickedUnit;
    public GameObject activeUnitForReplace;

    Vector3 point;

    Ray ray;
    public bool canEnter;

    public GameObject clickObject;
    Vector3 clickPosition;
    /// <summary>
    /// Drag threshold in pixels, from integer division: a 1080-pixel-wide screen gives 10, so a
    /// move of 11 pixels on either axis starts a drag.
    /// </summary>
    int coef;
    GameObject hand;
    public Transform cameraTransform;

    /// <summary>
    /// Starts false and is set true by Start through UnblockRaycast; the first window opening sets
    /// it false again until the last window closes.
    /// </summary>
    private bool canClick = false;
    private bool blockedByInterface = false;
    public static bool blocked = false;

    private GameObject tempGO;

    void Start()
    {
        SubscribeOnEvents();
        UnblockRaycast();
        UnblockRaycastInterface();

        hand = Hand.instance.gameObject;
        cameraTransform = Camera.main.transform;
        coef = Screen.width / 100;
        // This overrides any Inspector value. GenerateLayers must run after it, because it ranks
        // these IDs 1 to 8 in array order.
        sortingLayersID = new int[] { 560150147, 0, 2059183469, -330418115, 212136189, -1657872653, 1791922107, -334470471 };
        GenerateLayers();
        cc = Camera.main.GetComponent<CameraControl>();
    }

    private void SubscribeOnEvents()
    {
        WindowManager.OnOpenFirstWindow += ReplaceActionOnWiodowOpen;
        WindowManager.OnOpenFirstWindow += BlockRaycast;
        WindowManager.OnCloseLastWindow += UnblockRaycast;
        ClickBlock.OnPressDelegate += BlockRaycastInterface;
        ClickBlock.OnUnpressDelegate += UnblockRaycastInterface;
    }
    private void UnsubscribeOnEvents()
    {
        WindowManager.OnOpenFirstWindow -= ReplaceActionOnWiodowOpen;
        WindowManager.OnOpenFirstWindow -= BlockRaycast;
        WindowManager.OnCloseLastWindow -= UnblockRaycast;
        ClickBlock.OnPressDelegate -= BlockRaycastInterface;
        ClickBlock.OnUnpressDelegate -= UnblockRaycastInterface;
    }

    public void BlockRaycast(Window wnd)
    {
        canClick = false;
    }
    public void UnblockRaycast()
    {
        canClick = true;
    }

    private void BlockRaycastInterface()
    {
        blockedByInterface = true;
    }

    private void UnblockRaycastInterface()
    {
        blockedByInterface = false;
    }

    public int layerNumber;
    public int[] sortingLayersID;
    /// <summary>
    /// Maps a sorting layer ID to its rank. Dictionary.Add throws on a repeated ID. CastRay throws
    /// for a Unit collider with no SpriteRenderer, or for a sprite on a sorting layer not in this
    /// map.
    /// </summary>
    Dictionary<int, int> layers;

    void GenerateLayers()
    {
        layers = new Dictionary<int, int>();
        for (int i = 0; i < sortingLayersID.Length; i++)
        {
            layers.Add(sortingLayersID[i], i + 1);
        }
    }

    CameraControl cc;


     void Update () 
    {
        UpdateRaycastThrow();
	}
    public void UpdateRaycastThrow() 
    {
        

        // Two or more touches, or a camera z below -15, skips all other handling for the frame,
        // including releases. canEnter is cleared and OnEnterBlock raised only while clicks are
        // allowed.
        if (Input.touchCount >= 2 || cameraTransform.position.z < -15f)
        {
            if (canClick)
            {
            canEnter = false;
            if (OnEnterBlock != null)
            {
                OnEnterBlock();
            }
            }
            return;
        }

        if (!canClick)
        {
            return;
        }

        // A press while ClickBlock holds the interface is ignored entirely; mouseDown is not set,
        // so the matching release is skipped too.
        if (InputController.GetDown)
        {
            if (blockedByInterface)
            {
                return;
            }
            mouseDown = true;
            isDrag = false;

            totalTimePress = 0;
            curSpamTime = 0;

            #region NewEvents
            // These events fire after CastRay, so they see the object under the pointer now.
            CastRay();
            if (clickObject != null)
            {
                if (DownGameObject != null)
                {
                    DownGameObject(clickObject);
                }
            }
            else
            {
                if (DownEmpty != null)
                {
                    DownEmpty();
                }
            }
            #endregion

            // clickPosition becomes the origin for the drag test below. The second CastRay gives
            // the same clickObject unless a handler above changed the scene.
            canEnter = true;
            clickPosition = InputController.InputPosition;
            CastRay();
            if (clickObject != null)
            {
                if (hand != null)
                {
                    // Click(true) below raises OnMouseDownUnit again for a non-Hand IClickable, so
                    // listeners may receive it twice for one press.
                    if (OnMouseDownUnit != null && (clickObject!=hand.gameObject))
                    {
                        OnMouseDownUnit();
                    }
                    if (OnMouseDownHand != null && (clickObject == hand.gameObject))
                    {
                        OnMouseDownHand();
                    }
                }
                Click(true);
            }
            else
            {
                if (OnMouseDownEmpty != null)
                {
                    OnMouseDownEmpty.Invoke();
                }
            }
        }
        else if ( InputController.GetUp && mouseDown)
        {
            if (!isDrag)
            {
                if (clickObject != null)
                {
                    if (SwitchUnit != null)
                    {
                        SwitchUnit(clickObject);
                    }
                }
                else
                {
                    if (Tap != null)
                    {
                        Tap();
                    }
                }
            }

            mouseDown = false;
            
            // A Unit that is a Decor counts as empty space; an object with no Unit component goes
            // to UpGameObject.
            if (clickObject == null || clickObject.GetComponent<Unit>() is Decor)
            {
                if (UpEmpty != null)
                {
                    UpEmpty();
                }
                if (!isDrag && OnEmptyMouseUpNotDrag != null)
                {
                    OnEmptyMouseUpNotDrag(CastEmptyRay(),CastRayToGround());
                }
            }
            else
            {
                if (UpGameObject != null)
                {
                    UpGameObject(clickObject);
                }
            }

            // Runs before Click(false) and reads the canEnter value left by the drag test of
            // earlier frames.
            ReplaceMauseUpClick();
            Click(false);
        }
        // Runs every frame, pressed or not, against the last press position. canEnter is cleared
        // and OnEnterBlock raised on each frame the pointer is away from that position, while
        // StartDrag fires only once per press.
        Vector2 d2 = clickPosition - InputController.InputPosition;
        if ((Mathf.Abs(d2.x) > coef || Mathf.Abs(d2.y) > coef || Input.touchCount == 2))
        {
            if (mouseDown && !isDrag)
            {
                isDrag = true;
                if (StartDrag != null)
                {
                    StartDrag();
                }
            }
            canEnter = false;
            if (OnEnterBlock != null)
            {
                OnEnterBlock();
            }



        }

        else  if (mouseDown && !isDrag)
        {
            totalTimePress += Time.deltaTime;
            curSpamTime +=  Time.deltaTime;
            if (curSpamTime >= SpamTimeLongPress)
            {
                curSpamTime -= SpamTimeLongPress;
                if (LongPress!=null)
                {
                    LongPress(totalTimePress);
                }
            }
        }
    }

    void ReplaceMauseUpClick()
    {
        // Needs replace mode on, a unit awaiting placement, a release on empty space, and no drag
        // since the press.
        if (AppManager.instance.replaceMode && activeUnitForReplace != null && clickObject==null && canEnter)
        {
            ReplaceAction();
        }
    }

    void ReplaceAction()
    {
        // Returns without change while a duplication runs or an object is being moved from the
        // shop; otherwise activeUnitForReplace must have a Replace in its children.
        if (DuplicateManager.instance.DuplicateStarted || StateMachine.TranslateObjectMachine.Instance.CurState == StateMachine.TranslateState.FromShop)
        {
            return;
        }

        Replace replace = activeUnitForReplace.GetComponentInChildren<Replace>();
        bool fromShop = replace.fromShopOrStock;
        replace.DeniedConfirmReplace(fromShop);
        if(replace.tiles)
        {
            replace.duplicatedDecor = true;
        }

        InterfaceManager.instance.SwitchInterface(InterfaceState.Full,true);

        ConfirmReplacePanel.Instance.MakeUnActive();
    }

    /// <summary>
    /// Subscribed before BlockRaycast, so it runs first when a window opens; a WarningDeleteWindow
    /// leaves the pending replace in place.
    /// </summary>
    private void ReplaceActionOnWiodowOpen(Window wnd)
    {
        if (wnd is WarningDeleteWindow)
        {
            return;
        }

        if (activeUnitForReplace != null)
        {
            ReplaceAction();
        }
    }

    void CastRay()
    {
        // Cleared first, so every early return leaves nothing picked, except the Break case below.
        clickObject = null;
        ray = Camera.main.ScreenPointToRay(InputController.InputPosition);
        RaycastHit[] hits;
        hits = Physics.RaycastAll(ray,100f, 1 << LayerMask.NameToLayer("Unit"));
        if (hits.Length == 0)
        {
            return;
        }
        foreach (var nameOfHit in hits)
        {
            if (nameOfHit.collider.tag == "MainCamera")
            {
                return;
            }
        }
        int maxLayer = -99999;
        layerNumber = 0;
        foreach (RaycastHit RH in hits)
        {
            // A collider named Break stops the scan and keeps whichever object won among the hits
            // already checked.
            if (RH.collider.name == "Break" || RH.collider.tag == "MainCamera")
            {
                return ;
            }
            SpriteRenderer spr = RH.collider.GetComponent<SpriteRenderer>();
            // Rank outweighs order. For example, rank 2 with order 5 scores 131077 and beats rank
            // 1 with order 30000, which scores 95536. Ties keep the earlier hit, and RaycastAll
            // returns hits in no set order.
            layerNumber = layers[spr.sortingLayerID] * 65536 + spr.sortingOrder;
            if (layerNumber > maxLayer)
            {
                maxLayer = layerNumber;
                clickObject = RH.collider.gameObject;
            }
        }

		return;
    }


    private void Click(bool isDown)
    {
        // With nothing picked, only the empty events fire; an object without an IClickable gets no
        // events at all.
        if (clickObject == null)
        {
            if (isDown)
            {
                if (OnMouseDownEmpty != null)
                {
                    OnMouseDownEmpty();
                }
            }
            else
            {
                if (OnMouseUpEmpty != null)
                {
                    OnMouseUpEmpty();
                }
            }
            return;
        }
        IClickable target = clickObject.GetComponent<IClickable>();

        if (target == null)
        {
            return;
        }
        if (isDown)
        {
            if (!(target is Hand))
            {
                if (OnMouseDownUnit != null)
                {
                    OnMouseDownUnit();
                }
            }
            target.MouseDown();
        }
        else
        {
            // While the camera moves fast, a release on a Replace that is not up is dropped,
            // including OnMouseUpUnit.
            if (cc.deltaMove.magnitude>deltaMoveInterrupt && (target is Replace) && (target as Replace).IsUp == false)
            {
                return;
            }
            if (OnMouseUpUnit != null)
            {
                OnMouseUpUnit();
            }
            target.MouseUp();
        }
    }

	private void OnDestroy()
	{
        // The WindowManager and ClickBlock events are static, so without this they would keep
        // calling into the destroyed component.
        UnsubscribeOnEvents();
    }

    /// <summary>
    /// Returns the position of the Ground collider at the World hit point under the mouse, or zero
    /// when there is none; the hit point is also stored in point.
    /// </summary>
    private Vector2 CastRayToGround()
    {
        point = CastEmptyRay();
        Collider2D col = Physics2D.OverlapPoint(point,1<<LayerMask.NameToLayer("Ground"));
        if(col != null)
        {
           return col.transform.position;
        }

        return Vector3.zero;
    }
    private Vector2 CastEmptyRay()
    {
        Vector3 result = Vector3.zero;
        // Uses Input.mousePosition rather than InputController.InputPosition, and returns zero
        // when the World layer is not hit.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        bool isHit = Physics.Raycast(ray, out hit,Mathf.Infinity,1<<LayerMask.NameToLayer("World"));
        if (isHit)
        {
            result = hit.point;
        }
        return result;
    }
}
