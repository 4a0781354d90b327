/*
 * Drives a horizontal friend strip that reuses a fixed set of tiles instead of one tile per
 * friend. InitFriendsPanel runs once, either on the unit-load event or from UpdateFriendPanel. It
 * creates enough tiles to cover the panel plus spares and computes the X limits past which a tile
 * counts as off-screen. UpdateFriendPanel copies and sorts the friend dictionary into _neighbors
 * and fills the tiles from index 0. Update then follows the scroll direction; when an end tile
 * passes a limit, it moves that tile to the other end and refills it, with pickedSid tracking the
 * friend index of the leading tile. OnHelp and HighlighKeeper place temporary pointer arrows over
 * a tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsPresenter : MonoBehaviour
{
    public UIGrid friendGrid;
    public UIScrollView scroll;
    public Collider panelCollider;
    public GameObject HelpArrow;
    public GameObject ArrowLeft;
    /// <summary>
    /// Tip created by HighlighKeeper; offLight destroys it two seconds later.
    /// </summary>
    private Tip arrw_tip;
    private const int cellWidth = 120;
    /// <summary>
    /// World-space X bounds computed in InitFriendsPanel: Update recycles the last tile when it
    /// falls below minLimitX, or the first tile when it rises above maxLimitX.
    /// </summary>
    private float minLimitX;
    private float maxLimitX;
    public UIObjectsPool pool;
    /// <summary>
    /// Scroll view local X from the previous processed frame; comparing it with the current X gives
    /// the direction, and an unchanged X keeps the previous moveLeft.
    /// </summary>
    private float prevPosX;
    private readonly List<NeighborData> _neighbors = new List<NeighborData>();
    /// <summary>
    /// Index into _neighbors that moves by one per recycled tile; InitFriendsPanel and InitScroll
    /// reset it to 0.
    /// </summary>
    public int pickedSid;
    /// <summary>
    /// While this tween is enabled (the panel is sliding), Update does nothing.
    /// </summary>
    private TweenPosition myTween;
    private bool moveLeft = true;
    private GameObject instantiateArrow;
    /// <summary>
    /// Makes the tile setup run only once, whether the event or UpdateFriendPanel triggers it
    /// first.
    /// </summary>
    private bool alreadyInit;

    void Awake()
    {
        // InitFriendsPanel removes this subscription on its first run.
        UnitPool.OnAllUnitsLoad += InitFriendsPanel;
        myTween = GetComponent<TweenPosition>();
    }

    void InitFriendsPanel()
    {
        if(alreadyInit)
        {
            return;
        }
        UnitPool.OnAllUnitsLoad -= InitFriendsPanel;
        alreadyInit = true;
        var scrollPanel = scroll.GetComponentInParent<UISprite>();
        // Integer division, e.g. a width of 830 gives (830 - 230) / 120 = 5, plus 3 spares, so 8
        // tiles.
        pool.pooledAmount = (scrollPanel.width - 130 - 100) / cellWidth + 3;
        float positionX = 0f;
        for (int index = 0; index < pool.pooledAmount; index++)
        {
            // Tiles start at local X 0, 120, 240 and so on, one cellWidth apart.
            var item = NGUITools.AddChild(friendGrid.gameObject, pool.pooledObject);
            item.transform.localPosition = new Vector3(positionX, 0, 0);
            positionX += cellWidth;
            pool.pooledObjects.Add(item); 
        }

        // Reverses the pool's order once. Tiles are then filled from the reversed list.
        pool.pooledObjects.Reverse();
        pool.SetExtremeObjects();
     
        pickedSid = 0;
        var minX = panelCollider.bounds.min.x;
        var maxX = panelCollider.bounds.max.x;
        // The margin is the collider width divided by (tiles + 240), e.g. width 10 with 8 tiles
        // gives 10 / 248 ≈ 0.04, so the limits sit just outside the collider edges.
        minLimitX = minX - (maxX - minX) / (pool.pooledAmount + 2 * cellWidth);
        maxLimitX = maxX + (maxX - minX) / (pool.pooledAmount + 2 * cellWidth);
        friendGrid.Reposition();
        scroll.ResetPosition();
        // Scrolling stays off until UpdateFriendPanel finds more friends than fit on the panel.
        scroll.enabled = false;
    }

    void Update()
    {
        // prevPosX is not updated in skipped frames, so the direction is judged against the last
        // processed frame.
        if (InterfaceManager.instance.isHide || !InterfaceManager.instance.friendPanelOn || myTween.enabled) return;
        if (pool.First == null)
        {
            return;
        }
        if (scroll.gameObject.transform.localPosition.x > prevPosX)
        {
            moveLeft = false;
        }
        else if (scroll.gameObject.transform.localPosition.x < prevPosX)
        {
            moveLeft = true;
        }
        if (moveLeft)
        {
            var last = pool.Last;
            // Moving left: the tile reported as Last is recycled once it passes the left limit.
            if (last.transform.position.x < minLimitX)
            {
                // Needs earlier friends (pickedSid > 0) and an upper bound, e.g. with 8 tiles and
                // 10 friends only pickedSid 1 to 3 qualifies.
                if (pickedSid > 0 && pickedSid + pool.pooledAmount <= _neighbors.Count + 1)
                {
                    var first = pool.First;
                    last = pool.GetPooledObjects(false);
                    pickedSid--;
                    // The recycled tile goes one cell past First's X and, after the decrement,
                    // shows friend pickedSid, e.g. 3 becomes 2.
                    var positionX = first.transform.localPosition.x + cellWidth;
                    last.transform.localPosition = new Vector3(positionX, 0, 0);
                    last.GetComponent<FriendScrollItem>().Initialization(_neighbors[pickedSid].Id,_neighbors[pickedSid].Data);
                }
            }
        }
        else
        {
            var first = pool.First;
            if (first.transform.position.x > maxLimitX)
            {
                // Recycles only while friends remain beyond the window, e.g. 10 friends and 8
                // tiles allow pickedSid 0, 1 and 2.
                if (_neighbors.Count + 1 > pickedSid + pool.pooledAmount)
                {
                    var last = pool.Last;
                    first = pool.GetPooledObjects(true);
                    var positionX = last.transform.localPosition.x - cellWidth;
                    first.transform.localPosition = new Vector3(positionX, 0, 0);
                    pickedSid++;
                    // The refilled tile shows friend pickedSid + pooledAmount - 1 when it exists.
                    // With 10 friends and 8 tiles, pickedSid 2 shows friend 9; pickedSid 3 would
                    // need friend 10, so the tile is blanked.
                    if(_neighbors.Count >= pickedSid + pool.pooledAmount) {
                        first.GetComponent<FriendScrollItem>().Initialization(_neighbors[pickedSid + pool.pooledAmount - 1].Id,_neighbors[pickedSid + pool.pooledAmount - 1].Data);
                    }
                    else {
                        first.GetComponent<FriendScrollItem>().ResetToBlank();
                    }
                }
            }
        }
        prevPosX = scroll.gameObject.transform.localPosition.x;
        // The arrow shows only while the friend count still allows the pickedSid-incrementing
        // recycle and scrolling is on.
        ArrowLeft.SetActive(_neighbors.Count+1 > pickedSid + pool.pooledAmount && scroll.enabled);
    }

    public void ArrowClick()
    {
        // Each click feeds the scroll view a pan of -3 along X.
        scroll.OnPan(new Vector2(-3, 0));
    }

    public void UpdateFriendPanel(Dictionary<string, InGameFriendData> comeNeighbors)
    {
        if (WorldManager.instance.IsTreasureIslandWorld) return;
        // Builds the tiles here if the unit-load event has not fired yet; alreadyInit stops a
        // second build.
        InitFriendsPanel();
        // InitScroll removes itself after the next read completion, resetting pickedSid then.
        FriendsManager.instance.ReadFriendsFromServerFinished += InitScroll;
        _neighbors.Clear();
        foreach (var neighbor in comeNeighbors)
        {
            var newNeighbor = new NeighborData(neighbor.Key, neighbor.Value);
            _neighbors.Add(newNeighbor);
        }

        if (_neighbors.Count > 1)
        {
            // NeighborSort puts Id "1" first, then higher levels first.
            _neighbors.Sort(new NeighborSort());
        }

        // With width 830, (830 - 130) / 120 = 5 tiles fit, so six or more friends enable
        // scrolling.
        scroll.enabled = _neighbors.Count > (scroll.gameObject.GetComponentInParent<UISprite>().width - 130)/cellWidth ;
        int index = 0;
        // Tiles are filled from the list reversed once in InitFriendsPanel.
        foreach (var friend in pool.pooledObjects)
        {
            // Tiles beyond the friend count are blanked.
            if (_neighbors.Count >= index + 1)
            {
                friend.GetComponent<FriendScrollItem>().Initialization(_neighbors[index].Id,_neighbors[index].Data);
                index++;
            }
            else
            {
                friend.GetComponent<FriendScrollItem>().ResetToBlank();
            }
        }
        // In a friend world the flag is cleared before SwitchFriendPanel is called.
        if (WorldManager.instance.IsFriendWorld)
        {
            InterfaceManager.instance.friendPanelOn = false;
            InterfaceManager.instance.SwitchFriendPanel();
        }
    }

    private void AddFakeFriendToScroll(Dictionary<string, InGameFriendData> toAddFake)
    {
        // Dictionary.Add throws if any of these keys is already present; FriendsManager also
        // receives the first entry.
        toAddFake.Add("4dce121e814afb33d5660f38814e2a80", new InGameFriendData("TESTER","4dce121e814afb33d5660f38814e2a80",3,string.Empty));
        toAddFake.Add("b6ecddd1617f32ba85f83fcb03f0e82e", new InGameFriendData("Sam River","b6ecddd1617f32ba85f83fcb03f0e82e",3,string.Empty));
        toAddFake.Add("4766130e4d839ab7941f5c0d23d0e65a", new InGameFriendData("Tom Field","4766130e4d839ab7941f5c0d23d0e65a",5,string.Empty));
        toAddFake.Add("0721b58a7c7c0a60c57d39709c762bd0", new InGameFriendData("Max Stone","0721b58a7c7c0a60c57d39709c762bd0",7,string.Empty));
        FriendsManager.instance.AddFriend("4dce121e814afb33d5660f38814e2a80","TESTER");
    }

    private void InitScroll()
    {
        // Resets the leading friend index after a server read, then unsubscribes so this runs once
        // per subscription.
        pool.SetExtremeObjects();
        pickedSid = 0;
        FriendsManager.instance.ReadFriendsFromServerFinished -= InitScroll;
    }

    void OnDestroy()
    {
        if (_neighbors.Count != 0)
        {
            _neighbors.Clear();
        }
    }

    public void OnHelp(OnHelpParameter param)
    {
        if (!InterfaceManager.instance.friendPanelOn) InterfaceManager.instance.SwitchFriendPanel();
        // Tiles are refilled first so the Id search below sees current data.
        UpdateFriendPanel(FriendsManager.instance.inGameFacebookFriends);
        Transform target = friendGrid.transform.GetChild(0);
        var friend = target.GetComponent<FriendScrollItem>();

        int index = 0;
        // target ends as the last pooled tile whose Id is "1", or the grid's first child if none
        // matches.
        foreach (var fr in pool.pooledObjects)
        {
            if (fr.GetComponent<FriendScrollItem>().Id == "1"){
                target = fr.transform;
            }
            index++;
        }

        // The check uses the grid's first child, but the arrow is attached to target.
        if (friend != null)
        {   
            instantiateArrow = NGUITools.AddChild(target.gameObject, TutorialResourcesManager.instance.uiArrow);
            // The arrow sits 45 units above the tile.
            instantiateArrow.transform.localPosition = new Vector3(0,45 , 0);
            PunchPosition();    
        }
    }

    void PunchPosition() {
        var args = new Hashtable();
        // The punch amplitude is 0.3 on Y, repeating every 1.7 seconds.
        args.Add("y", 0.3);
        args.Add("looptype", iTween.LoopType.loop);
        args.Add("time", 1.7f);
        args.Add("oncomplete", "onPunchComplete");
        args.Add("oncompletetarget", gameObject);
        iTween.PunchPosition(instantiateArrow, args);

        // The coroutine removes the arrow after 3.5 seconds, whatever the tween's loop state.
        StartCoroutine(onPunchComplete());
    }

    IEnumerator onPunchComplete(){
        yield return new WaitForSeconds(3.5f);
        Destroy(instantiateArrow);
    }

    public void HighlighKeeper()
    {
        if (!InterfaceManager.instance.friendPanelOn) InterfaceManager.instance.SwitchFriendPanel();
        Transform target = friendGrid.transform.GetChild(0);
        var friend = target.GetComponent<FriendScrollItem>();
        if (friend != null)
        {
            // The tip is sized to the friend photo and points from the top.
            arrw_tip = Tip.PutTipUI(
                friend.gameObject, HelpArrow,
                "parSize", new Vector2(friend.photo.width, friend.photo.height),
                "dir", ArrowUITip.Direction.Top
                );
            // Invoke finds offLight by name and calls it after two seconds.
            Invoke("offLight", 2f);
        }
    }

    void offLight()
    {
        Destroy(arrw_tip.gameObject);
    }
}
