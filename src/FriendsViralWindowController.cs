/*
 * Two-tab window for a friend-help action: one tab lists in-game friends the player can ask for
 * help, and the other lists friends whose invites the player can answer. OpenWindow subscribes to
 * the manager's invite-refresh event and runs Initialization, which chooses the tab's data source,
 * updates the busy/max counter and either builds or refills the scroll pool. Each tab's rows live
 * in friendsData. A fixed set of pooled containers shows that data, and as the player pages,
 * UpdatePool(direction) moves the container at one end to the other end and refills it. Pressing a
 * friend button sends the request through the manager, greys that friend out, and greys every
 * friend once the busy count reaches the maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsViralWindowController : Window
{
    /// <summary>
    /// Action whose friends are shown; a different action id arriving in Initialization triggers
    /// Reset.
    /// </summary>
    private int currentActionID;

    public enum FriendsViralTabType
    {
        askForHelp,
        helpToFriend
    }

    private FriendsViralTabType currentTabType = FriendsViralTabType.askForHelp;

    [SerializeField]
    private UIButton[] tabs;

    [SerializeField]
    private GameObject tabBlocker;

    [SerializeField]
    private UILabel friendsCountLabel;

    /// <summary>
    /// Rows for each tab, kept across refreshes so that only canUse changes for friends already
    /// listed; Reset replaces both lists.
    /// </summary>
    private Dictionary<FriendsViralTabType, List<FriendsViralFriendData>> friendsData = new Dictionary<FriendsViralTabType, List<FriendsViralFriendData>>()
    {
        { FriendsViralTabType.helpToFriend, new List<FriendsViralFriendData>()},
        { FriendsViralTabType.askForHelp, new List<FriendsViralFriendData>()}
    };

    [SerializeField]
    private UIScrollView _gridScrollView;
    private SharpScroll _sharpScroll;
    public UINewPool _uiObjectsPool;

    [SerializeField]
    private UICenterOnChild _centerOnChild;
    /// <summary>
    /// Index in the current tab's list of the first friend on the active page; paging moves it in
    /// steps of 4 and a full pool rebuild sets it back to 0.
    /// </summary>
    private int _indexFirstFriendItem = 0;

    [SerializeField]
    private UIScrollArrows _uiScrollArrows;

    void Awake()
    {
        for (var i = 0; i < tabs.Length; i++)
        {
            // A C# for loop shares one variable across iterations, so without this copy every tab
            // delegate would call SwitchTab(tabs.Length).
            var buffer = i;
            tabs[i].onClick.Add(new EventDelegate(delegate () { SwitchTab(buffer); }));
        }
        SetLocales();
    }

    private void SetLocales()
    {
        // Each tab's label is its child named "Text", filled with localized strings looked up by
        // key.
        tabs[0].transform.Find("Text").GetComponent<UILabel>().text = Lang.localeDictionary["flash:1479833898741"];
        tabs[1].transform.Find("Text").GetComponent<UILabel>().text = Lang.localeDictionary["flash:1530608254125"];
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // Paired with the removal in CloseWindow and OnDestroy so that handlers don't pile up
        // across open/close cycles.
        FriendsViralManager.OnInvatesRefresh += UpdateHelpFriendData;
        Initialization(contentParams);
    }

    private bool isAlreadyInit = false;

    /// <summary>
    /// contentParams must hold an int under "actID". An action the manager doesn't know closes the
    /// window at once.
    /// </summary>
    private void Initialization(Hashtable contentParams)
    {
        int actID = (int)contentParams["actID"];

        if (!FriendsViralManager.ContainsAction(actID))
        {
            CloseWindow();
            return;
        }
        if(currentActionID != actID)
        {
            Reset();
            currentActionID = actID;
        }

        SetFriendsCount();      

        // The help tab may need fresh invite data first: the blocker covers the tabs while Refresh
        // runs, and UpdateHelpFriendData, invoked through OnInvatesRefresh or directly, redraws
        // the pool and removes the blocker.
        switch (currentTabType)
        {
            case FriendsViralTabType.askForHelp:
                NGUITools.SetActive(tabBlocker, false);
                UpdateAskFriendData();
                break;
            case FriendsViralTabType.helpToFriend:
                if (FriendsViralManager.CanRefresh())
                {
                    NGUITools.SetActive(tabBlocker, true);
                    FriendsViralManager.Refresh();
                }
                else
                {
                    UpdateHelpFriendData();
                    NGUITools.SetActive(tabBlocker, false);
                }
                // The help branch returns here because UpdateHelpFriendData already calls
                // UpdatePool, which relies on a pool built by an earlier ask-tab pass.
                return;
        }

        if (!isAlreadyInit)
        {
            FirstInit();
        }
        else
        {
            UpdatePool();
        }
    }

    private void SetFriendsCount()
    {
        // Shown as "busy/max", for example 2 of 5 friends used gives "2/5".
        var maxFriendsCount = (currentTabType == FriendsViralTabType.askForHelp) ? FriendsViralManager.GetMaxFriendsAskCount(currentActionID) : FriendsViralManager.GetMaxFriendsHelpCount(currentActionID);
        var bisyFreindsCount = (currentTabType == FriendsViralTabType.askForHelp) ? FriendsViralManager.GetBisyFriendsAskCount(currentActionID) : FriendsViralManager.GetBisyFriendsHelpCount(currentActionID);

        friendsCountLabel.text = bisyFreindsCount.ToString() + "/" + maxFriendsCount.ToString();
    }

    private void UpdatePool()
    {
        // Used after data changes: re-lays out the grid, refills every container from the start,
        // and then lifts the tab blocker.
        grid.GetComponent<UIGrid>().Reposition();
        InitializePool();
        NGUITools.SetActive(tabBlocker, false);
    }

    private void FirstInit()
    {
        InitScroll();
        isAlreadyInit = true;
    }

    void Update()
    {
        // Pressing W logs every stored friend and refills the pool.
        if (Input.GetKeyDown(KeyCode.W))
        {
            LogFriends();
            InitializePool();
        }
    }

    private void SwitchTab(int tabIndex)
    {
        if(tabIndex == (int)currentTabType)
        {
            return;
        }

        // UpdateTabs runs before currentTabType changes, so it can still dim the old tab.
        UpdateTabs(tabIndex);
        currentTabType = (FriendsViralTabType)tabIndex;
        Hashtable hashtable = new Hashtable();
        // Uses the current action id, so Initialization skips Reset and keeps both lists.
        hashtable.Add("actID", currentActionID);
        Initialization(hashtable);
    }

    private void UpdateTabs(int tabIndex)
    {
        // Unselected tab goes to depth 18 with a grey tint, and the selected one goes to depth 20
        // in white so it draws on top.
        tabs[(int)currentTabType].gameObject.GetComponent<UIWidget>().depth = 18;
        tabs[(int)currentTabType].gameObject.GetComponent<UISprite>().color = new Color(0.89f, 0.89f, 0.89f);
        tabs[tabIndex].GetComponent<UIWidget>().depth = 20;
        tabs[tabIndex].GetComponent<UISprite>().color = Color.white;
    }

    private void LogFriends()
    {
        foreach (KeyValuePair<FriendsViralTabType, List<FriendsViralFriendData>> pair in friendsData)
        {
            foreach (var item in pair.Value)
            {
                Debug.Log(pair.Key + "___" + item.friendData.aka + "____" + item.friendData.uid);
            }
        }
    }

    private void InitScroll()
    {
        // Builds the container pool under grid, which FirstInit does once before InitializePool
        // can refill it.
        _uiObjectsPool.CreatePool<FriendsViralScrollContainer>(grid);
        _uiObjectsPool.SetExtremeObjects();
        _centerOnChild.Recenter();

        _sharpScroll = _gridScrollView.GetComponent<SharpScroll>();

        if (_sharpScroll != null)
        {
            _sharpScroll.InitializeScroll();
            // Each page change from the scroll calls UpdatePool, which recycles containers.
            _sharpScroll.OnScrollAction += UpdatePool;
        }
        // Any drag hides the open tooltip.
        _gridScrollView.onDragStarted += ToolTipManager.instance.HideToolTip;

        DrawFriendItemsGrid();

        var tempCont = _uiObjectsPool.GetLast<FriendsViralScrollContainer>();
    }

    private void DrawFriendItemsGrid()
    {
        var gridComponent = grid.GetComponent<UIGrid>();
        
        InitializePool();

        gridComponent.Reposition();
        _gridScrollView.ResetPosition();
    }

    /// <summary>
    /// Fills the containers in order, one friend per item slot, with a running index. If containers
    /// hold 4 items and the tab has 6 friends, container 0 gets friends 0–3, container 1 gets 4 and
    /// 5 plus two blank slots, and later containers are hidden. Blank slots get CallFacebookFriend
    /// as their action.
    /// </summary>
    private void InitializePool()
    {
        var gridComponent = grid.GetComponent<UIGrid>();
        // A full refill always starts over from the first page, matching SetToDefault below.
        _indexFirstFriendItem = 0;

        var index = 0;

        _uiObjectsPool.ResetElementsOrder();

        for (int i = 0; i < _uiObjectsPool.Count; i++)
        {
            var tempContainer = _uiObjectsPool[i] as FriendsViralScrollContainer;

            // A container is hidden only when its first slot would already be past the end of the
            // data.
            if (index >= this.friendsData[currentTabType].Count)
            {
                NGUITools.SetActive(tempContainer.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(tempContainer.gameObject, true);

                for (int j = 0; j < tempContainer.FriendsItems.Length; j++)
                {
                    if (index < this.friendsData[currentTabType].Count)
                    {
                        tempContainer.FriendsItems[j].gameObject.SetActive(true);
                        tempContainer.FriendsItems[j].Initialization(this.friendsData[currentTabType][index], FriendItemActionButtonPress, (int)currentTabType);
                    }
                    else
                    {
                        tempContainer.FriendsItems[j].ResetToBlank(CallFacebookFriend);
                    }

                    index++;
                }
            }
        }
        _sharpScroll.UpdatePages();
        _sharpScroll.SetToDefault();
        gridComponent.Reposition();

        UpdateUIArrows();
    }

    /// <summary>
    /// Recycles containers while paging. On Next the first index moves forward by 4. If the scroll
    /// has no page after the active one and friends remain beyond the next page, the first
    /// container moves one cell width past the last and shows friends from index+4. With 10 friends
    /// and index 0 going to 4, it shows friends 8 and 9 plus two blanks. Previous mirrors this with
    /// the last container and index-4.
    /// </summary>
    public void UpdatePool(SharpScroll.ScrollDirection direction) 
    {
        var tempContainerFirst = _uiObjectsPool.GetFirst<FriendsViralScrollContainer>();
        var tempContainerLast = _uiObjectsPool.GetLast<FriendsViralScrollContainer>();

        if (direction.Equals(SharpScroll.ScrollDirection.Previous))
        {
            _indexFirstFriendItem-=4;
      
            // Checks against the lowered index, so a container is moved only when a page exists
            // before the new active one.
            var isAvailableForPreviousMove = (_indexFirstFriendItem - 4 >= 0);

            if (_sharpScroll.ActiveNode.Previous == null && isAvailableForPreviousMove)
            {
                var tempPosition = tempContainerLast.transform.localPosition;
                tempPosition.x = tempContainerFirst.transform.localPosition.x - grid.GetComponent<UIGrid>().cellWidth;
                tempContainerLast.transform.localPosition = tempPosition;

                for (int i = 0; i < tempContainerLast.FriendsItems.Length; i++)
                {
                    var index = _indexFirstFriendItem - 4 + i;

                    if (index < this.friendsData[currentTabType].Count)
                    {
                        tempContainerLast.FriendsItems[i].gameObject.SetActive(true);
                        tempContainerLast.FriendsItems[i].Initialization(this.friendsData[currentTabType][index], FriendItemActionButtonPress, (int)currentTabType);
                    }
                    else
                    {
                        tempContainerLast.FriendsItems[i].ResetToBlank(CallFacebookFriend);
                    }
                }
                // Tells the pool and the scroll that the end containers have changed so later
                // GetFirst/GetLast calls and paging follow the new layout.
                _uiObjectsPool.UpdateLastElement();
                _sharpScroll.UpdatePages();
            }
        }

        if (direction.Equals(SharpScroll.ScrollDirection.Next))
        {
            _indexFirstFriendItem += 4;

            var isAvailableForNextMove = (_indexFirstFriendItem + 4 < this.friendsData[currentTabType].Count);

            if (_sharpScroll.ActiveNode.Next == null && isAvailableForNextMove)
            {
                var tempPosition = tempContainerFirst.transform.localPosition;
                tempPosition.x = tempContainerLast.transform.localPosition.x + grid.GetComponent<UIGrid>().cellWidth;
                tempContainerFirst.transform.localPosition = tempPosition;

                for (int i = 0; i < tempContainerFirst.FriendsItems.Length; i++)
                {
                    var index = _indexFirstFriendItem + 4 + i;

                    if (index < this.friendsData[currentTabType].Count)
                    {
                        tempContainerFirst.FriendsItems[i].gameObject.SetActive(true);
                        tempContainerFirst.FriendsItems[i].Initialization(this.friendsData[currentTabType][index], FriendItemActionButtonPress, (int)currentTabType);
                    }
                    else
                    {
                        tempContainerFirst.FriendsItems[i].ResetToBlank(CallFacebookFriend);
                    }
                }
                _uiObjectsPool.UpdateFirstElement();
                _sharpScroll.UpdatePages();
            }
        }
        UpdateUIArrows();
    }

    public void OnScrollNext()
    {
        SoundManager.Instance.PlaySingle("ArrowClick");
        _sharpScroll.ScrollManual(SharpScroll.ScrollDirection.Next);
        // After the manual step the grid is centred on the new active node.
        _centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);

    }

    public void OnScrollPrevious()
    {
        SoundManager.Instance.PlaySingle("ArrowClick");
        _sharpScroll.ScrollManual(SharpScroll.ScrollDirection.Previous);
        _centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);
    }

    private void UpdateUIArrows()
    {
        // Previous shows when the first index is past 0; Next shows while friends remain beyond
        // the current 4, so with 10 friends it hides at index 8.
        _uiScrollArrows.PreviousButton.gameObject.SetActive(_indexFirstFriendItem>0);
        _uiScrollArrows.NextButton.gameObject.SetActive(_indexFirstFriendItem + 4 < this.friendsData[currentTabType].Count);
    }

    /// <summary>
    /// Returns to the ask tab with empty lists when the window is opened for a different action.
    /// </summary>
    private void Reset()
    {
        UpdateTabs((int)FriendsViralTabType.askForHelp);
        currentTabType = FriendsViralTabType.askForHelp;
        friendsData[FriendsViralTabType.helpToFriend] = new List<FriendsViralFriendData>();
        friendsData[FriendsViralTabType.askForHelp] = new List<FriendsViralFriendData>();
    }

    /// <summary>
    /// Merges in every in-game friend. A friend is added once and only its canUse is refreshed
    /// afterwards. Entries are never removed here.
    /// </summary>
    private void UpdateAskFriendData()
    {
        foreach(KeyValuePair<string, InGameFriendData> friendPair in FriendsManager.instance.inGameFacebookFriends)
        {
            var canUse = FriendsViralManager.IsFreeFriendForAsk(currentActionID, friendPair.Value.uid);

            var existingFriend = this.friendsData[FriendsViralTabType.askForHelp].Find(x => x.friendData.uid == friendPair.Key);
            if (existingFriend == null)
            {
                existingFriend = GetFriendData(currentActionID, friendPair.Key);
                this.friendsData[FriendsViralTabType.askForHelp].Add(existingFriend);
            }
            existingFriend.canUse = canUse;
        }
    }

    /// <summary>
    /// Rebuilds the help tab from the invites the manager has for this action. A null result
    /// empties the list.
    /// </summary>
    private void UpdateHelpFriendData()
    {
        var invates = FriendsViralManager.GetInvates(currentActionID);

        if (invates == null)
        {
            this.friendsData[FriendsViralTabType.helpToFriend] = new List<FriendsViralFriendData>();
            UpdatePool();
            return;
        }

        foreach (var friendID in invates)
        {
            var existingFriend = this.friendsData[FriendsViralTabType.helpToFriend].Find(x => x.friendData.uid == friendID);

            // A friend who is no longer in the game list is removed from the tab.
            if (!FriendsManager.instance.inGameFacebookFriends.ContainsKey(friendID))
            {
                if (existingFriend != null)
                {
                    this.friendsData[FriendsViralTabType.helpToFriend].Remove(existingFriend);
                }

                continue;
            }

            var canUse = FriendsViralManager.IsFreeFriendForHelp(currentActionID, friendID);

            // A friend who can't be helped is greyed out if already listed but never added.
            if (!canUse) 
            {
                if (existingFriend != null)
                    existingFriend.canUse = false;
                continue;
            }

            if (existingFriend == null)
            {
                existingFriend = GetFriendData(currentActionID, friendID);
                this.friendsData[FriendsViralTabType.helpToFriend].Add(existingFriend);
            }
            existingFriend.canUse = canUse;
        }

        UpdatePool();
    }

    /// <summary>
    /// Handles a friend button. On success the friend is marked used and its item is redrawn. No
    /// change is made when the manager call fails or the UID isn't in the current tab.
    /// </summary>
    private void FriendItemActionButtonPress(FriendsViralScrollFriendItem friendItem)
    {
        if (friendItem == null) return;

        var friend = this.friendsData[currentTabType].Find(x => x.friendData.uid == friendItem.UID);

        if (friend == null)
        {
            return;
        }

        switch (currentTabType)
        {
            case FriendsViralTabType.askForHelp:

                if (FriendsViralManager.AskFriendForHelp(currentActionID, friendItem.UID))
                {
                    friend.canUse = false;
                    friendItem.Initialization(friend, FriendItemActionButtonPress, (int)currentTabType);
                    CheckFriendsAvalible();
                }
                break;

            case FriendsViralTabType.helpToFriend:
                if (FriendsViralManager.SendHelpToFriend(currentActionID, friendItem.UID))
                {
                    friend.canUse = false;
                    friendItem.Initialization(friend, FriendItemActionButtonPress, (int)currentTabType);
                    CheckFriendsAvalible();
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes the counter. Once busy reaches max, for example 3 of 3, every friend in the tab is
    /// greyed and the pool is redrawn.
    /// </summary>
    private void CheckFriendsAvalible()
    {
        var maxFriendsCount = (currentTabType == FriendsViralTabType.askForHelp) ? FriendsViralManager.GetMaxFriendsAskCount(currentActionID) : FriendsViralManager.GetMaxFriendsHelpCount(currentActionID);
        var bisyFreindsCount = (currentTabType == FriendsViralTabType.askForHelp) ? FriendsViralManager.GetBisyFriendsAskCount(currentActionID) : FriendsViralManager.GetBisyFriendsHelpCount(currentActionID);

        SetFriendsCount();

        if (bisyFreindsCount < maxFriendsCount)
        {
            return;
        }

        foreach(var friend in this.friendsData[currentTabType])
        {
            friend.canUse = false;
        }

        UpdatePool();
    }

    /// <summary>
    /// Returns null for a friend missing from the game list. Otherwise the row carries the action's
    /// object sid and count.
    /// </summary>
    private FriendsViralFriendData GetFriendData(int actID, string friendID)
    {
        if (!FriendsManager.instance.inGameFacebookFriends.ContainsKey(friendID))
        {
            return null;
        }
        var friendData = new FriendsViralFriendData()
        {
            actID = actID,
            sid = FriendsViralManager.GetObjectSid(actID),
            count = FriendsViralManager.GetObjectCount(actID),
            friendData = FriendsManager.instance.inGameFacebookFriends[friendID]
        };
        return friendData;
    }

    /// <summary>
    /// Action for blank slots. Online and logged in, it sends an app request aimed at non-users.
    /// Online without a login, it clears the window queue and shows the login notice. Offline, it
    /// shows the no-internet window.
    /// </summary>
    public void CallFacebookFriend()
    {
        if (NetworkManager.checkInternetQuick())
        {
			Debug.Log (FacebookManager.IsLoggedToFB);
            if (FacebookManager.IsLoggedToFB)
            {
                var to = new List<object>() { "app_non_users" };
                FacebookManager.instance.FacebookAppRequest("Invited to play game", null, to, null, 10, string.Empty, Lang.localeDictionary["flash:1382952379781"]);
            }
            else
            {
                WindowManager.instance.ClearQueue();
                WindowManager.instance.AddWindowToQueue(WindowUtility.loginNoticeWindow, WindowPriority.OverOtherWindows);
            }
        }
        else
        {
            WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.OverOtherWindows);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        FriendsViralManager.OnInvatesRefresh -= UpdateHelpFriendData;
    }

    void OnDestroy()
    {
        FriendsViralManager.OnInvatesRefresh -= UpdateHelpFriendData;
    }
}

/// <summary>
/// Row for one friend under one action; the controller sets canUse to false after a successful
/// request or once the limit is reached.
/// </summary>
public class FriendsViralFriendData
{
    public int actID;
    public int sid;
    public int count;
    public bool canUse;
    public InGameFriendData friendData;
}
