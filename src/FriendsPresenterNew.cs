/*
 * Pages friends in rows of four, using a pool of row containers and a SharpScroll. After units
 * load, it subscribes to friend-read completion and immediately runs onFbFriendsReadComplete. That
 * rebuilds and sorts _neighbors, builds the pool, fills rows from the first friend and resets the
 * scroll. The arrow buttons scroll one page and centre on the active node. Each scroll calls
 * UpdatePool, which shifts _indexFirstFriendItem by four and, at the end of the page chain, moves
 * the opposite end row over and refills it. Arrow visibility follows _indexFirstFriendItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FriendsPresenterNew : MonoBehaviour {
    [SerializeField] private UIScrollView _gridScrollView;
    private SharpScroll _sharpScroll;
    public UINewPool _uiObjectsPool;
    [SerializeField] private UICenterOnChild _centerOnChild;
    /// <summary>
    /// Index in _neighbors of the first friend on the current page; it moves in steps of four.
    /// </summary>
    private int _indexFirstFriendItem;
    [SerializeField] private UIScrollArrows _uiScrollArrows;
    public GameObject grid;
    private readonly List<NeighborData> _neighbors = new List<NeighborData>();
    private bool alreadyInit;

    void Awake() {
        UnitPool.OnAllUnitsLoad += InitFriendsPanel;
    }

    void InitFriendsPanel() {
        if (alreadyInit) {
            return;
        }
        UnitPool.OnAllUnitsLoad -= InitFriendsPanel;
        // Every later server read reruns the whole rebuild.
        FriendsManager.instance.ReadFriendsFromServerFinished += onFbFriendsReadComplete;
        alreadyInit = true;
        onFbFriendsReadComplete();
    }

    public void OnHelp(OnHelpParameter param) {
        if (!InterfaceManager.instance.friendPanelOn) InterfaceManager.instance.SwitchFriendPanel();
    }

    private void onFbFriendsReadComplete() {
        initFriendsData(FriendsManager.instance.inGameFacebookFriends);
        initScroll();
    }

    private void initFriendsData(Dictionary<string, InGameFriendData> comeNeighbors) {
        _neighbors.Clear();
        foreach (var neighbor in comeNeighbors) {
            var newNeighbor = new NeighborData(neighbor.Key, neighbor.Value);
            _neighbors.Add(newNeighbor);
        }
        if (_neighbors.Count > 1) {
            _neighbors.Sort(new NeighborSort());
        }
    }
    
    public void OnScrollNext() {
        SoundManager.Instance.PlaySingle("ArrowClick");
        _sharpScroll.ScrollManual( SharpScroll.ScrollDirection.Next );
        // Centres the grid on the node SharpScroll made active.
        _centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);
    }

    private void UpdateUIArrows() {
        _uiScrollArrows.PreviousButton.gameObject.SetActive(_indexFirstFriendItem > 0);
        // Next shows while more than four friends lie from the page start onward, e.g. 9 friends
        // with index 4 gives 8 < 9 (shown), and index 8 gives 12 < 9 (hidden).
        _uiScrollArrows.NextButton.gameObject.SetActive(_indexFirstFriendItem + 4 < _neighbors.Count);
    }
    
    public void OnScrollPrevious() {
        SoundManager.Instance.PlaySingle( "ArrowClick" );
        _sharpScroll.ScrollManual( SharpScroll.ScrollDirection.Previous );
        _centerOnChild.CenterOn(_sharpScroll.ActiveNode.Value);
    }

    private void AddFakeFriendToScroll(Dictionary<string, InGameFriendData> toAddFake) {
    }

    private void initScroll()
    {
        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        _uiObjectsPool.CreatePool<FriendsScrollContainer>(uiGrid.gameObject);
        _uiObjectsPool.SetExtremeObjects();
        _centerOnChild.Recenter();
        _sharpScroll = _gridScrollView.GetComponent<SharpScroll>();
        if ( _sharpScroll != null ) {
            _sharpScroll.InitializeScroll();
            // Removing before adding keeps a single UpdatePool subscription across repeated
            // initScroll calls.
            _sharpScroll.OnScrollAction -= UpdatePool;
            _sharpScroll.OnScrollAction += UpdatePool;
        }

        _gridScrollView.onDragStarted += ToolTipManager.instance.HideToolTip;
        DrawFriendItemsGrid();
        var row = _uiObjectsPool.GetLast<FriendsScrollContainer>();
    }

    private void DrawFriendItemsGrid() {
        ShowFriendItemsGrid();
        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        InitializePool();
        uiGrid.Reposition();
        _gridScrollView.ResetPosition();
    }

    private void InitializePool() {
        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        _indexFirstFriendItem = 0;
        var index = 0;
        // The element order is reset so rows fill from the pool's start.
        _uiObjectsPool.ResetElementsOrder();
        for (int i = 0; i < _uiObjectsPool.Count; i++) {
            var row = _uiObjectsPool[i] as FriendsScrollContainer;
            // With 6 friends and four slots a row: row 0 gets friends 0-3, row 1 gets 4-5 plus two
            // blanks, and later rows are hidden; index also advances on blank slots.
            if (index >= _neighbors.Count) {
                NGUITools.SetActive(row.gameObject, false);
                continue;
            }
            else {
                NGUITools.SetActive(row.gameObject, true);
                for (int j = 0; j < row.FriendsItems.Length; j++) {
                    if (index < _neighbors.Count) {
                        (row.FriendsItems[j]).gameObject.SetActive(true);
                        row.FriendsItems[j].Initialization(_neighbors[index].Id, _neighbors[index].Data);
                    }
                    else {
                        row.FriendsItems[j].ResetToBlank();
                    }
                    index++;
                }    
            }
        }    
        _sharpScroll.UpdatePages();
        _sharpScroll.SetToDefault(-1);
        uiGrid.Reposition();
        UpdateUIArrows();
    }

    private void ShowFriendItemsGrid() {
        if (grid.activeInHierarchy) {
            return;
        }
        NGUITools.SetActive(grid, true);
    }

    public void UpdatePool( SharpScroll.ScrollDirection direction ) { 
        var firstFriendsItems = _uiObjectsPool.GetFirst<FriendsScrollContainer>();
        var lastFriendsItems = _uiObjectsPool.GetLast<FriendsScrollContainer>();
        if ( direction.Equals( SharpScroll.ScrollDirection.Previous ) ) {
            // isAdd holds when a page exists before the new one, e.g. index 8 becomes 4 and 0 >= 0
            // is true, while 4 becoming 0 gives false.
            _indexFirstFriendItem -= 4;
            bool isAdd = _indexFirstFriendItem - 4 >= 0;
            // Only at the chain's start: the last row moves one cellWidth left of the first and
            // gets friends index-4 to index-1.
            if ( _sharpScroll.ActiveNode.Previous == null && isAdd ) {
                var positionLastObject = lastFriendsItems.transform.localPosition;
                positionLastObject.x = firstFriendsItems.transform.localPosition.x - grid.GetComponent<UIGrid>().cellWidth;
                lastFriendsItems.transform.localPosition = positionLastObject;
                for (int i = 0; i < lastFriendsItems.FriendsItems.Length; i++) {
                    var index = _indexFirstFriendItem - 4 + i;
                    if (index < _neighbors.Count) {
                        (lastFriendsItems.FriendsItems[i]).gameObject.SetActive(true);
                        lastFriendsItems.FriendsItems[i].Initialization(_neighbors[index].Id, _neighbors[index].Data);
                    }
                    else {
                        lastFriendsItems.FriendsItems[i].ResetToBlank();
                    }
                }
                _uiObjectsPool.UpdateLastElement();
                _sharpScroll.UpdatePages();
            }
        }

        if (direction.Equals(SharpScroll.ScrollDirection.Next)) {
            _indexFirstFriendItem += 4;
            // E.g. 12 friends, index 0 becomes 4: 8 < 12, so the old first row moves past the last
            // row and loads friends 8-11.
            bool isAdd = _indexFirstFriendItem + 4 < _neighbors.Count;
            if (_sharpScroll.ActiveNode.Next == null && isAdd) {
                var positionFirstObject = firstFriendsItems.transform.localPosition;
                positionFirstObject.x = lastFriendsItems.transform.localPosition.x + grid.GetComponent<UIGrid>().cellWidth;
                firstFriendsItems.transform.localPosition = positionFirstObject;
                for (int i = 0; i < firstFriendsItems.FriendsItems.Length; i++) {
                    var index = _indexFirstFriendItem + 4 + i;
                    // Slots past the list end are blanked.
                    if (index < _neighbors.Count) {
                        (firstFriendsItems.FriendsItems[i]).gameObject.SetActive(true);
                        firstFriendsItems.FriendsItems[i].Initialization(_neighbors[index].Id, _neighbors[index].Data);
                    }
                    else {
                        firstFriendsItems.FriendsItems[i].ResetToBlank();
                    }
                }
                _uiObjectsPool.UpdateFirstElement();
                _sharpScroll.UpdatePages();
            }
        }
        UpdateUIArrows();
    }
}
