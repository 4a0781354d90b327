/*
 * Moves a unit cell by cell across its island's grid, interpolating its parent transform between
 * the screen positions of consecutive path nodes and switching walk, run, sack or custom
 * animations by travel direction. Paths come from the island's A* search, from random targets
 * around walkCenter in an idle loop, from explicit targets, or from a path handed in directly.
 * Update owns progress: it pops the head of the path each time the interpolation factor reaches 1,
 * updates the Replace's grid position, the grid cell's object list and the sprite sorting order,
 * and raises FinishWalk when the path runs out. Long hero paths are cut short and the hero is
 * teleported to the start of the remaining part.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Walk : MonoBehaviour
{
    /// <summary>
    /// Raised by the WalkState setter and also directly with PathNotFound, in which case the stored
    /// state does not change.
    /// </summary>
    public event Action<WalkState> OnStateChange;
    public event Action FinishWalk;
    public event Action OnTeleportHero;

    [SerializeField] private bool AlwaysWalk;
    [SerializeField] [ConditionalInInspector("AlwaysWalk", true)] private bool RandomRestTime;

    [SerializeField] public Vector2 walkCenter;
    [SerializeField] private float WalkSpeed = 1f;
    [SerializeField] [ConditionalInInspector("AlwaysWalk", true)] private int WalkRadius = 5;
    [SerializeField] [ConditionalInInspector(-1, "AlwaysWalk", true, "RandomRestTime", false)] private float WalkRestTime = 1f;
    [SerializeField] [ConditionalInInspector("AlwaysWalk", true, "RandomRestTime", true)] private float MinWalkRestTime = 1f;
    [SerializeField] [ConditionalInInspector("AlwaysWalk", true, "RandomRestTime", true)] private float MaxWalkRestTime = 5f;
    [SerializeField] private bool needTeleportOnWalk = true;
    [SerializeField] private bool flipX = true;

    private Vector2 startPosition;
    private Vector2 finishPosition;
    
   

    /// <summary>
    /// ResetToDefaultState writes this field directly, so returning to Stay raises no
    /// OnStateChange.
    /// </summary>
    private WalkState _walkState;

    public WalkState WalkState
    {
        get { return _walkState; }
        private set
        {
            _walkState = value;
            if (OnStateChange != null)
                OnStateChange(_walkState);
        }
    }

    /// <summary>
    /// True for every moving state; Stay and PathNotFound count as not walking.
    /// </summary>
    public bool IsWalked
    {
        get { return _walkState != WalkState.Stay && _walkState != WalkState.PathNotFound; }
    }

    private Replace _replace;
    /// <summary>
    /// Looks up the Replace component on first use and caches it.
    /// </summary>
    private Replace ThisReplace
    {
        get
        {
            return _replace ?? (_replace = GetComponent<Replace>());
        }
    }
    
    private Island UnitIsland
    {
        get { return ThisReplace.unitIsland; }
    }

    private SettlersEngine.SpatialAStar<MyPathNode, object> AStar
    {
        get { return UnitIsland.aStar; }
    }

    public bool IsWalkStoped
    {
        get { return WalkState == WalkState.Stay || _walkState == WalkState.PathNotFound; }
    }

    public Transform parentTransform;
    private SpriteRenderer[] sprites;

    /// <summary>
    /// The head node is the cell being walked to; Update removes it when reached, and an empty or
    /// null path makes the walk finish.
    /// </summary>
    private LinkedList<MyPathNode> path;
    /// <summary>
    /// Interpolation factor between startPosition and finishPosition; starting a walk sets it to 1
    /// so the next Update immediately takes the first node.
    /// </summary>
    float t;
    /// <summary>
    /// Cleared while a delayed idle walk is pending, so Update does not start another coroutine
    /// each frame in Stay.
    /// </summary>
    bool _alwaysWalkRunTrigger = true;
    private bool facingLeft;
    private bool turnedBack;
    private Animator animator;

    private string _customFaceAnimTriggerName;
    private string _customBackAnimTriggerName;

    [Header("Test Walk")]
    public Vector2 TestWalkDistance;
    public Vector2 TestWalkGridPosition;
    
    /// <summary>
    /// Number of path nodes kept after CutThePath; HeroWalkTo resets it for each search.
    /// </summary>
    private int numberOfWalkedTilesByHero = 10;
    /// <summary>
    /// Paths longer than this make the hero use AwayRun instead of Run.
    /// </summary>
    private int maxRunPathLenght = 50;

    /// <summary>
    /// Triggers cleared by ResetAnimTrigger; names absent from the animator are skipped.
    /// </summary>
    private readonly List<string> parametersToReset = new List<string>() { "WalkBackSack", "WalkFaceSack", "RunBack", "RunFace", "HorseRide", "WalkBack", "WalkFace", "StopWalk", "StartWorkCycle", "StandUp", "Eat" };

    /// <summary>
    /// Requires a parent transform and a Replace component on this object; the test distance starts
    /// at the current grid cell.
    /// </summary>
    private void Awake()
    {
        WalkState = WalkState.Stay;
        animator = GetComponent<Animator>();
        facingLeft = true;
        turnedBack = true;
        path = new LinkedList<MyPathNode>();
        sprites = GetComponentsInChildren<SpriteRenderer>(true);
        parentTransform = transform.parent.transform;
        TestWalkDistance = ThisReplace.positionInGrid;
    }

    /// <summary>
    /// Done in Start, after Replace has had its Awake, so the grid position used as walkCenter is
    /// set.
    /// </summary>
    void Start()
    {
        walkCenter = ThisReplace.positionInGrid;
        startPosition = ConvertToUnityDimention(walkCenter);
        finishPosition = startPosition;
    }

    /// <summary>
    /// In Stay it only starts the idle loop; otherwise it advances along the path and moves the
    /// parent transform.
    /// </summary>
    void Update()
    {
        if (WalkState == WalkState.Stay)
        {
            // Resets animation state before the delayed start, and the trigger flag blocks
            // re-entry until StartWalk_Coro finishes.
            if (AlwaysWalk && _alwaysWalkRunTrigger)
            {
                _alwaysWalkRunTrigger = false;
                ResetAnimTrigger();
                ResetToDefaultState();
                StartWalkDelayed();
            }

            return;
        }

        // The current target cell has been reached; commit it to the grid before choosing the
        // next.
        if (t >= 1f)
        {
            t = 0;

            if (path != null)
            {
                if (path.Count > 0)
                {
                    MyPathNode old = path.First.Value;
                    // SetObjectToGrid must run before positionInGrid changes, because ClearNode
                    // removes the unit from the cell at the old position.
                    SetObjectToGrid(new Vector2(old.X, old.Y));
                    ThisReplace.positionInGrid = new Vector2(old.X, old.Y);
                    UpdateUnitDepth();
                    startPosition = ConvertToUnityDimention(new Vector2(old.X, old.Y));
                    path.RemoveFirst();
                    // Nodes remain after removing the reached one, so aim at the new head.
                    if (path.Last != null)
                    {
                        MyPathNode node = path.First.Value;

                        finishPosition = ConvertToUnityDimention(new Vector2(node.X, node.Y));

                        // Equal or lower target y on screen selects the front animation; higher y
                        // selects the back animation.
                        if (startPosition.y >= finishPosition.y)
                            FlipY(true);
                        else if (startPosition.y < finishPosition.y)
                            FlipY(true, true);

                        // Facing is set per step: rightward or straight movement faces right,
                        // leftward faces left.
                        if (finishPosition.x >= startPosition.x)
                            FlipX(true, false);
                        else if (finishPosition.x < startPosition.x)
                            FlipX(true, true);
                    }
                    else
                    {
                        // The last node was just reached, so the walk ends here.
                        if (path.Count <= 0)
                        {
                            if (FinishWalk != null)
                                FinishWalk();

                            ResetToDefaultState();
                            return;
                        }
                    }
                }
                else
                {
                    if (FinishWalk != null)
                        FinishWalk();

                    ResetToDefaultState();
                    return;
                }
            }
            else
            {
                if (FinishWalk != null)
                    FinishWalk();

                ResetToDefaultState();
                return;
            }
        }
        // With WalkSpeed 1 one cell takes about one second of deltaTime; WalkSpeed 2 halves it.
        t += Time.deltaTime * WalkSpeed;
        parentTransform.localPosition = new Vector3(Mathf.Lerp(startPosition.x, finishPosition.x, t),
                                                           Mathf.Lerp(startPosition.y, finishPosition.y, t),
                                                           parentTransform.localPosition.z);
    }

    /// <summary>
    /// The opposite direction's trigger and StopWalk are reset first so a pending one cannot
    /// override the new state, and Play switches immediately instead of waiting for a transition.
    /// </summary>
    private void SetAnimWalkedState(bool isBack)
    {
        if (isBack)
        {
            ResetAnimTriggerByName("WalkFace");
            ResetAnimTriggerByName("StopWalk");

            animator.Play("WalkBack");
            animator.SetTrigger("WalkBack");
        }
        else
        {
            ResetAnimTriggerByName("StopWalk");
            ResetAnimTriggerByName("WalkBack");

            animator.Play("WalkFace");
            animator.SetTrigger("WalkFace");
        }
    }

    /// <summary>
    /// Same pattern as the plain walk, using the sack states.
    /// </summary>
    private void SetAnimWalkedNCarryState(bool isBack)
    {
        if (isBack)
        {
            ResetAnimTriggerByName("WalkFaceSack");
            ResetAnimTriggerByName("StopWalk");

            animator.Play("WalkBackSack");
            animator.SetTrigger("WalkBackSack");
        }
        else
        {
            ResetAnimTriggerByName("StopWalk");
            ResetAnimTriggerByName("WalkBackSack");

            animator.Play("WalkFaceSack");
            animator.SetTrigger("WalkFaceSack");
        }
    }

    /// <summary>
    /// When the animator reports the run trigger unset right after setting it, the plain walk
    /// animation is used.
    /// </summary>
    private void SetAnimRunState(bool isBack)
    {
        if (isBack)
        {
            ResetAnimTriggerByName("RunFace");
            ResetAnimTriggerByName("StopWalk");
            
            animator.Play("RunBack");
            animator.SetTrigger("RunBack");

            if(!animator.GetBool("RunBack"))
                SetAnimWalkedState(isBack);

        }
        else
        {
            ResetAnimTriggerByName("StopWalk");
            ResetAnimTriggerByName("RunBack");
            
            animator.Play("RunFace");
            animator.SetTrigger("RunFace");

            if (!animator.GetBool("RunFace"))
                SetAnimWalkedState(isBack);
        }
    }

    private void SetAnimWalkWithSackState(bool isBack)
    {
        if (isBack)
        {
            ResetAnimTriggerByName("WalkFaceSack");
            ResetAnimTriggerByName("StopWalk");

            animator.Play("WalkBackSack");
            animator.SetTrigger("WalkBackSack");
        }
        else
        {
            ResetAnimTriggerByName("StopWalk");
            ResetAnimTriggerByName("WalkBackSack");

            animator.Play("WalkFaceSack");
            animator.SetTrigger("WalkFaceSack");
        }
    }
    
    /// <summary>
    /// Also clears the last custom triggers; null or unknown names match no parameter and are
    /// ignored.
    /// </summary>
    private void ResetAnims()
    {
        ResetAnimTriggerByName("StopWalk");
        ResetAnimTriggerByName("RunBack");
        ResetAnimTriggerByName("RunFace");
        ResetAnimTriggerByName("HorseRide");
        ResetAnimTriggerByName("WalkBack");
        ResetAnimTriggerByName("WalkFace");
        ResetAnimTriggerByName("WalkFaceSack");
        ResetAnimTriggerByName("WalkBackSack");
        ResetAnimTriggerByName(_customFaceAnimTriggerName);
        ResetAnimTriggerByName(_customBackAnimTriggerName);
    }

    /// <summary>
    /// StopWalk is reset after the custom trigger is set so a pending stop cannot end the walk.
    /// </summary>
    private void SetAnimCustomWalkState(bool isBack, string faceAnimTriggerName, string backAnimTriggerName)
    {
        if (isBack)
        {
            animator.Play(backAnimTriggerName);
            animator.SetTrigger(backAnimTriggerName);
        }
        else
        {
            animator.Play(faceAnimTriggerName);
            animator.SetTrigger(faceAnimTriggerName);
        }

        ResetAnimTriggerByName("StopWalk");
    }

    /// <summary>
    /// Snaps the interpolation ends to the current grid cell so the unit does not drift, clears
    /// movement triggers and fires StopWalk.
    /// </summary>
    private void ResetToDefaultState()
    {
        _walkState = WalkState.Stay;
        turnedBack = false;
        startPosition = ConvertToUnityDimention(ThisReplace.positionInGrid);
        finishPosition = startPosition;

        ResetAnims();

        animator.SetTrigger("StopWalk");
    }

    /// <summary>
    /// With needCustomState the direction is taken from back; without it the back/front flag
    /// toggles. The animation chosen depends on the current walk state, and unknown states only
    /// reset the movement triggers.
    /// </summary>
    private void FlipY(bool needCustomState = false, bool back = false)
    {
        if (needCustomState)
        {
            turnedBack = back;
        }
        else
        {
            turnedBack = !turnedBack;
        }

        switch (_walkState)
        {
            case WalkState.Walk:
                SetAnimWalkedState(turnedBack);
                break;
            case WalkState.Run:
                SetAnimRunState(turnedBack);
                break;
            case WalkState.AwayRun:
                SetAnimRunState(turnedBack);
                break;
            case WalkState.WalkNCarry:
                SetAnimWalkedNCarryState(turnedBack);
                break;
            case WalkState.WalkWithSack:
                SetAnimWalkWithSackState(turnedBack);
                break;
            case WalkState.WalkCustom:
                SetAnimCustomWalkState(turnedBack, _customFaceAnimTriggerName, _customBackAnimTriggerName);
                break;
            default:
                ResetAnims();
                break;
        }
    }
    
    /// <summary>
    /// Does nothing when flipX is off in the inspector; otherwise mirrors the transform through
    /// Replace.ScaleX.
    /// </summary>
    public void FlipX(bool needCustomRotate = false, bool left = true)
    {
        if (flipX)
        {
            if (needCustomRotate)
            {
                facingLeft = left;
            }
            else
            {
                facingLeft = !facingLeft;
            }

            Replace.ScaleX(transform, facingLeft);
        }
    }

    /// <summary>
    /// Keeps each sprite's order offset from the first sprite. Example: first sprite 10, child 12,
    /// new depth 40 gives the child 42 and the first sprite 40.
    /// </summary>
    private void UpdateUnitDepth()
    {
        int parentSortingOrder = sprites[0].sortingOrder;
        int depth = ThisReplace.CalculateUnitDepth();
        foreach (var t in sprites)
        {
            if (t == null)
                continue;
            
            int spriteSortOrder = t.sortingOrder - parentSortingOrder;
            t.sortingOrder = depth + spriteSortOrder;
        }
    }

    private void StartWalkDelayed()
    {
        StartCoroutine(StartWalk_Coro());
    }

    /// <summary>
    /// WalkState is set to Walk before the wait so Update leaves the Stay branch. The float Range
    /// is inclusive, so Min 1 and Max 5 give a rest between 1 and 6 seconds.
    /// </summary>
    IEnumerator StartWalk_Coro()
    {
        WalkState = WalkState.Walk;

        if (RandomRestTime)
        {
            WalkRestTime = UnityEngine.Random.Range(MinWalkRestTime, MaxWalkRestTime + 1);
        }
        
        yield return new WaitForSeconds(WalkRestTime);

        // Also waits out what remains of the current animation clip; a normalized time at or past
        // 1 gives no extra wait.
        var currentAnimInfo = animator.GetCurrentAnimatorStateInfo(0);
        var animTimeLeft = currentAnimInfo.length * (1f - currentAnimInfo.normalizedTime);
        if (animTimeLeft > 0)
            yield return new WaitForSeconds(animTimeLeft);

        StartWalk();
        _alwaysWalkRunTrigger = true;
    }

    /// <summary>
    /// Any exception from path creation, such as an empty candidate list, is logged and the unit is
    /// stopped.
    /// </summary>
    public void StartWalk()
    {
        try
        {
            CreatePath();
            Debug.Log("Walk started: " + gameObject.name);
        }
        catch (Exception exception)
        {
            Debug.LogError("(catch)Walk: " + exception);
            StopWalk();
        }
    }

    /// <summary>
    /// Builds a square of side 2·WalkRadius+1 around walkCenter clamped to the island. A start of 0
    /// or less becomes 2 while a start of 1 is kept. Example: center (3,4), radius 5 gives start
    /// (2,2) and finish (8,9), capped at cells-1 and rows-1.
    /// </summary>
    private void CreatePath()
    {
        var islandCells = UnitIsland.cells;
        var islandRows = UnitIsland.rows;

        var startX = (int)walkCenter.x - WalkRadius;
        var startY = (int)walkCenter.y - WalkRadius;

        if (startX <= 0) startX = 2;
        if (startY <= 0) startY = 2;

        var finishX = (int)walkCenter.x + WalkRadius;
        var finishY = (int)walkCenter.y + WalkRadius;

        if (finishX >= islandCells) finishX = islandCells - 1;
        if (finishY >= islandRows) finishY = islandRows - 1;

        Vector2 walkTo = SelectPointToGo(startX, finishX, startY, finishY);
        Vector2 thisPointPosition = new Vector2(ThisReplace.positionInGrid.x, ThisReplace.positionInGrid.y);
        Vector2 targetPointPosition = walkTo;

        path = AStar.Search(thisPointPosition, targetPointPosition, null);
        
        // On a null path the state is unchanged; in the idle loop the walk cycle resumes once
        // Update returns to Stay.
        if (path != null)
        {
            WalkState = WalkState.Walk;
            t = 1f;
        }
    }

    /// <summary>
    /// Collects cells that exist, are not the current cell, are not in the Empty zone and have
    /// isWalkable false, then picks one at random. With no candidates Range(0, 0) returns 0 and
    /// indexing the empty list throws.
    /// </summary>
    private Vector2 SelectPointToGo(int startX, int finishX, int startY, int finishY)
    {
         var points = new List<Vector2>();

        for (var i = startX; i <= finishX; i++)
            for (var j = startY; j <= finishY; j++)
            {
                var node = UnitIsland.grid[i, j];

                if (node == null)
                    continue;

                var currentPoint = new Vector2(i, j);
                var isCurrentPoint = ThisReplace.positionInGrid == currentPoint;
                var isEmptyPoint = node.zoneId == NonWalk.Empty;
                
				if (!node.isWalkable && !isCurrentPoint && !isEmptyPoint)
					points.Add(currentPoint);
            }
        
        var randomPoint = UnityEngine.Random.Range(0, points.Count);
        return points[randomPoint];
    }

    /// <summary>
    /// A failed search fires PathNotFound through the event without changing the stored state.
    /// </summary>
    public void WalkTo(Vector2 gridPosition)
    {
        Vector2 thisPointPosition = new Vector2(ThisReplace.positionInGrid.x, ThisReplace.positionInGrid.y);
        var targetPointPosition = new Vector2(gridPosition.x, gridPosition.y);

        path = AStar.Search(thisPointPosition, targetPointPosition, null);
        
        if (path != null)
        {
            WalkState = WalkState.Walk;
            t = 1f;
        }
        else
        {
            if (OnStateChange != null)
                OnStateChange(WalkState.PathNotFound);
        }
    }

    /// <summary>
    /// Custom animations are used only when both trigger names are non-empty; otherwise a plain
    /// walk. Returns whether a path was found.
    /// </summary>
    public bool WalkToCustom(Vector2 gridPosition, string faceAnimTriggerName, string backAnimTriggerName)
    {
        Vector2 thisPointPosition = new Vector2(ThisReplace.positionInGrid.x, ThisReplace.positionInGrid.y);
        var targetPointPosition = new Vector2(gridPosition.x, gridPosition.y);

        path = AStar.Search(thisPointPosition, targetPointPosition, null);

        if (path != null)
        {
            if (!String.IsNullOrEmpty(faceAnimTriggerName) && !String.IsNullOrEmpty(backAnimTriggerName))
            {
                _customFaceAnimTriggerName = faceAnimTriggerName;
                _customBackAnimTriggerName = backAnimTriggerName;
                WalkState = WalkState.WalkCustom;
            }
            else
            {
                WalkState = WalkState.Walk;
            }

            t = 1f;

            return true;
        }
        
        if (OnStateChange != null)
            OnStateChange(WalkState.PathNotFound);

        return false;
    }

    /// <summary>
    /// Last hero target; starts at the zero vector and is not cleared in this class.
    /// </summary>
    private Vector2 endSearch;

    public bool HeroWalkTo (Vector2 gridPosition)
    {
        //костыль против повторных поисков Гера
        if(gridPosition == endSearch)
        {
            // Any request for the same cell as the previous one returns true without a new search,
            // including (0,0) before the first search.
            return true;
        }


        Vector2 thisPointPosition = new Vector2(ThisReplace.positionInGrid.x, ThisReplace.positionInGrid.y);
        endSearch = new Vector2(gridPosition.x, gridPosition.y);

        path = AStar.Search(thisPointPosition, endSearch, null);
        if (path != null)
        {
            numberOfWalkedTilesByHero = 10;
            if(path.Count > numberOfWalkedTilesByHero)
            {
                if (path.Count > maxRunPathLenght)
                {
                    WalkState = WalkState.AwayRun;
                    if(SceneGameDataManager.instance.HeroView == HeroType.Male)
                    {
                        numberOfWalkedTilesByHero = 6;
                    }
                    if (SceneGameDataManager.instance.HeroView == HeroType.Female)
                    {
                        numberOfWalkedTilesByHero = 8;
                    }
                }
                else
                {
                    numberOfWalkedTilesByHero = 10;
                    WalkState = WalkState.Run;
                }

                // The hero jumps to the first kept node and t = 1 makes Update continue from
                // there.
                if (needTeleportOnWalk)
                {
                    CutThePath();
                    Vector2 teleportTarget = new Vector2(path.First.Value.X, path.First.Value.Y);
                    TeleportUnit(teleportTarget);
                    t = 1f;
                }
            }
            else
            {
                WalkState = WalkState.Walk;
                t = 1f;
            }

            return true;
        }

        // Without a path the hero is moved to the target directly before PathNotFound is reported.
        TeleportUnit(gridPosition);

        if (OnStateChange != null)
            OnStateChange(WalkState.PathNotFound);

        return false;
    }

    public void StopWalk()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        ResetToDefaultState();
        
        if (path != null)
            path.Clear();
    }

    /// <summary>
    /// Removes nodes from the front so only the last numberOfWalkedTilesByHero remain. Example: 30
    /// nodes with 10 kept removes 20; a shorter path is left as is.
    /// </summary>
    private void CutThePath()
    {
        var count = path.Count;
        for (var i = 0; i < count - numberOfWalkedTilesByHero; i++)
            path.RemoveFirst();
    }

    /// <summary>
    /// When the target cell's isWalkable is true the unit is not moved and the path is dropped, so
    /// the next Update finishes the walk. Otherwise OnTeleportHero fires and the Replace is placed
    /// on the cell.
    /// </summary>
    public void TeleportUnit(Vector2 posInGrid)
    {
        bool isWalkavle = ThisReplace.unitIsland.grid[(int)posInGrid.x, (int)posInGrid.y].isWalkable;
        
        if (isWalkavle)
        {
            path = null;
            return;
        }

        if (OnTeleportHero != null)
            OnTeleportHero();

        ThisReplace.SetToPosition(posInGrid, ThisReplace.unitIsland);
    }
    
    /// <summary>
    /// A null path leaves the state unchanged; otherwise walking starts from the path's first node.
    /// </summary>
    public void WalkWithPath(LinkedList<MyPathNode> newPath, bool withSack = false)
    {
        path = newPath;

        if (path == null)
            return;

        if (withSack)
        {
            WalkState = WalkState.WalkWithSack;
        }
        else
        {
            WalkState = WalkState.Walk;
        }

        t = 1f;
    }

    public void WalkToAndStay(Vector2 gridPosition)
    {
        WalkTo(gridPosition);
    }

    public void WalkToDistanceAndStay(Vector2 gridDistance)
    {
        WalkToAndStay(ThisReplace.positionInGrid + gridDistance);
    }

    /// <summary>
    /// Truncates absolute grid coordinates and maps them to an isometric local position. Example:
    /// (2,4) gives x = (2·0.44175)/2 = 0.44175 and y = (6·0.24225)/2 = 0.72675, returned as
    /// (-0.44175, -0.72675).
    /// </summary>
    private Vector2 ConvertToUnityDimention(Vector2 position)
    {
        float x = 0;
        float y = 0;
        x = (((int)Mathf.Abs(position.y) - (int)Mathf.Abs(position.x)) * 0.44175f) / 2;
        y = (((int)Mathf.Abs(position.y) + (int)Mathf.Abs(position.x)) * 0.24225f) / 2;
        return new Vector2(-x, -y);
    }

    /// <summary>
    /// Example: up with target (10,10) and radius 3 scans from (10,10) down to (7,7); not up, it
    /// scans from (10,10) up to (13,13), clamped to the grid.
    /// </summary>
    public Vector2 FindEmptySpace(bool up, Vector2 curTarget, int radius)
    {
        var step = 0;

        var multiply = up ? -1 : 1;
        var stepX = (int)curTarget.x + multiply * radius;
        var stepY = (int)curTarget.y + multiply * radius;
        if (stepX < 0) stepX = 0;
        if (stepY < 0) stepY = 0;
        // Both axes are clamped above to the last cell and row.
        if (stepX > UnitIsland.cells - 1) stepX = UnitIsland.cells - 1;
        if (stepY > UnitIsland.rows - 1) stepY = UnitIsland.rows - 1;

        var beginPos = new Vector2(stepX, stepY);

        if (!up)
        {
            var exchange = curTarget;
            curTarget = beginPos;
            beginPos = exchange;
        }

        curTarget = new Vector2(curTarget.x + multiply * step, curTarget.y + multiply * step);
        beginPos = new Vector2(beginPos.x + multiply * step, beginPos.y + multiply * step);

        Vector2 pos = GetVectorFromCycle(beginPos, curTarget, up);

        return pos;
    }

    /// <summary>
    /// Returns the first cell whose IsWall is false, or Vector2.zero when there is none, which
    /// cannot be told apart from a real hit at (0,0).
    /// </summary>
    public Vector2 GetVectorFromCycle(Vector2 beginPos, Vector2 endPos, bool up)
    {
        if (!up)
        {
            for (var i = (int)beginPos.x; i <= endPos.x; i++)
                for (var j = (int)beginPos.y; j <= endPos.y; j++)
                    if (UnitIsland != null && !UnitIsland.grid[i, j].IsWall)
                        return new Vector2(i, j);
        }
        else
        {
            for (var i = (int)endPos.x; i >= beginPos.x; i--)
                for (var j = (int)endPos.y; j >= beginPos.y; j--)
                    if (UnitIsland != null && !UnitIsland.grid[i, j].IsWall)
                        return new Vector2(i, j);
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Removes the unit from its old cell before adding it to the new one and skips adding it
    /// twice.
    /// </summary>
    public void SetObjectToGrid(Vector2 targetPosition)
    {
        ClearNode();

        var globalX = (int)targetPosition.x;
        var globalY = (int)targetPosition.y;

        Unit unitWalk = ThisReplace.unit;
        
        if (!UnitIsland.grid[globalX, globalY].obj.Contains(unitWalk))
        {
            UnitIsland.grid[globalX, globalY].obj.Add(unitWalk);
        }
    }

    /// <summary>
    /// Uses the Replace's current grid position, so it has to be called before that position is
    /// changed.
    /// </summary>
    public void ClearNode()
    {
        var currentPoint = ThisReplace.positionInGrid;

        int x = (int)currentPoint.x;
        int y = (int)currentPoint.y;
        var unitWalk = ThisReplace.unit;

        if (UnitIsland.grid[x, y].obj.Contains(unitWalk))
        {
            UnitIsland.grid[x, y].obj.Remove(unitWalk);
        }
    }
    //отвечает за N - номер модельки, которая отвечает за N - лвл.
    public void SetLevel(int level)
    {
        // Sets the level before firing Upgrade so the transition reads the new value.
        animator.SetInteger("Level", level);
        animator.SetTrigger("Upgrade");
    }

    /// <summary>
    /// Resets only when the animator has a parameter with this name.
    /// </summary>
    private void ResetAnimTriggerByName(string name)
    {
        foreach (var item in animator.parameters)
            if (item.name == name)
                animator.ResetTrigger(name);
    }

    private void ResetAnimTrigger()
    {
        foreach (var param in animator.parameters)
        {
            if (parametersToReset.Contains(param.name))
                animator.ResetTrigger(param.name);
        }
    }

    /// <summary>
    /// Clears the listed movement triggers first so only the requested trigger is pending.
    /// </summary>
    public void SwitchAnimatorTrigger(string triggerName)
    {
        ResetAnimTrigger();
        animator.SetTrigger(triggerName);
    }
}
