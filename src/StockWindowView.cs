/*
 * Drives the paged stock window. It shows the active tab and its localized name, a page counter
 * and previous/next arrows, and asks listeners for each page's items. Scrolling goes through the
 * containers pool, whose Scroll event calls UpdateCurrentPage; that method moves the page index,
 * refreshes the counter and arrows, and then raises PageItemsRequired. Initialize sets the page
 * state that the counter, the arrows and the event all read.
 */
using System;
using static SharpScroll;
using UnityEngine;
using System.Collections.Generic;

public class StockWindowView : MonoBehaviour
{
    [SerializeField]
    private StockWindowItemsContainer stockItemsContainerPrefab;
    [SerializeField]
    private StockWindowTabItemsContainer tabItemsContainer;
    [SerializeField]
    private UIContainersPoolHighlightable containersPool;
    [SerializeField]
    private GameObject windowContainer;
    [SerializeField]
    private UILabel pageCountLabel;
    [SerializeField]
    private UILabel tabNameLabel;

    [SerializeField]
    private GameObject NextArrow;
    [SerializeField]
    private GameObject PreviousArrow;
		
    private int _currentPage;
    private int _totalPagesCount;
    private StockWindowTabType _currentTab;

    /// <summary>
    /// Raised with the zero-based index of the page whose items should be supplied.
    /// </summary>
    public event Action<int> PageItemsRequired;

    public int ItemsPerPage
    {
        get { return containersPool.ItemsPerContainer; }
    }

    /// <summary>
    /// Slides the window in and subscribes to pool scrolls. OnDisable undoes both, so repeated
    /// enable cycles never leave more than one subscription.
    /// </summary>
    private void OnEnable()
    {
        MoveWindowContainerTween(55);
        containersPool.Scroll += UpdateCurrentPage;
    }

    private void OnDisable()
    {
        MoveWindowContainerTween(-850);
        containersPool.Scroll -= UpdateCurrentPage;
    }

    /// <summary>
    /// Tweens the container's local y to the given value over 0.3 seconds.
    /// </summary>
    private void MoveWindowContainerTween(float yToMove)
    {
        iTween.MoveTo(windowContainer, iTween.Hash("y", yToMove, "islocal", true, "time", 0.3f));
    }

    public void Initialize(StockWindowTabType tabType, int totalPagesCount, int currentPage)
    {
        tabItemsContainer.ActivateTab(tabType);
        SetTabName(tabType);
        _currentTab = tabType;
        tabItemsContainer.ActivateTab(tabType);
        // The page is zero-based, and the counter label adds one when it displays it.
        _currentPage = currentPage;
        _totalPagesCount = totalPagesCount;
        SetPageCount();
        // The request is raised before the arrows are updated. Both depend only on the page fields
        // set above.
        FirePageItemsRequired();
        CheckArrows();
    }

    public void InitializeContainer(List<UIContainerInitData>[] data)
    {
        // The array must hold at least three lists. The first three go to the pool in order.
        containersPool.InitializeContainers(data[0], data[1], data[2]);
    }

    public void HighlightItem(int sid)
    {
        containersPool.HighlightItem(sid);
    }

    /// <summary>
    /// Runs after the pool has scrolled. The index moves one step, and the request for the new page
    /// comes after the label and arrows are redrawn.
    /// </summary>
    private void UpdateCurrentPage(ScrollDirection direction)
    {
        if (direction == ScrollDirection.Next) {
            _currentPage++;
        }
        else {
            _currentPage--;
        }
        SetPageCount();
        CheckArrows();
        FirePageItemsRequired();
    }

    private void SetPageCount()
    {
        // The counter is hidden when there are no pages. Example: page index 1 with 3 pages shows
        // "2/3".
        NGUITools.SetActive(pageCountLabel.gameObject, (_totalPagesCount > 0));
        pageCountLabel.text = _currentPage + 1 + "/" + _totalPagesCount;
    }

    public void ScrollNext()
    {
        containersPool.ScrollPool(ScrollDirection.Next);
    }

    public void ScrollPrevious()
    {
        containersPool.ScrollPool(ScrollDirection.Previous);
    }

    private void CheckArrows()
    {
        bool isFirst = _currentPage == 0;
        // Example: with 3 pages, index 2 hides Next and index 0 hides Previous. With 0 pages,
        // index 0 counts as both first and last, so both arrows hide.
        bool isLast = _currentPage >= _totalPagesCount - 1;

        NGUITools.SetActive(PreviousArrow, !isFirst);
        NGUITools.SetActive(NextArrow, !isLast);
    }

    private void FirePageItemsRequired()
    {
        // Raised only when there is a subscriber and the index lies between zero and the total
        // page count, inclusive.
        if (PageItemsRequired != null && _currentPage >= 0 && _currentPage <= _totalPagesCount)
        {
            PageItemsRequired(_currentPage);
        }
    }

    private void SetTabName(StockWindowTabType tabType)
    {
        string tabName = string.Empty;
        switch (tabType)
        {
            case StockWindowTabType.All:
                tabName = "flash:1507034794580";
                break;
            case StockWindowTabType.Crop:
                tabName = "flash:1507034817500";
                break;
            case StockWindowTabType.Recipies:
                tabName = "flash:1507034839300";
                break;
            case StockWindowTabType.Decor:
                tabName = "flash:1507034866787";
                break;
            case StockWindowTabType.Important:
                tabName = "flash:1507034886571";
                break;
        }
        // The localization key chosen for the tab is resolved through Lang.localeDictionary.
        tabNameLabel.text = Lang.localeDictionary[tabName];
    }
}
