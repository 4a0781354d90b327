/*
 * Shop window view that slides the window in on enable and out on disable. It tracks the current
 * page against the total and updates the page label and arrows. Scroll requests go to the
 * containers pool, whose Scroll event moves the page counter. After Initialize and after each
 * scroll it raises PageItemsRequired with the zero-based page, so a listener can supply that
 * page's items through InitializeContainer.
 */
using System;
using System.Collections.Generic;
using static SharpScroll;
using UnityEngine;

public class ShopWindowView : MonoBehaviour
{
    /// <summary>
    /// Raised with the zero-based page index, and only when a listener is attached.
    /// </summary>
    public event Action<int> PageItemsRequired;

    public int ItemsPerPage
    {
        get { return containersPool.ItemsPerContainer; }
    }

    [SerializeField] private ShopWindowItemsContainer shopItemsContainerPrefab;
    [SerializeField] private ShopWindowTabsContainer tabItemsContainer;
    [SerializeField] private UIContainersPoolHighlightable containersPool;
    [SerializeField] private GameObject windowContainer;
    [SerializeField] private UILabel pageCountLabel;
    [SerializeField] private GameObject NextArrow;
    [SerializeField] private GameObject PreviousArrow;

    private int _currentPage;
    private int _totalPagesCount;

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
    /// Tweens the container's local y over 0.3 seconds: 55 on enable, -850 on disable.
    /// </summary>
    private void MoveWindowContainerTween(float yToMove)
    {
        iTween.MoveTo(windowContainer, iTween.Hash("y", yToMove, "islocal", true, "time", 0.3f));
    }


    public void Initialize(ShopWindowTabType tabType, int totalPagesCount, int currentPage)
    {
        tabItemsContainer.ActivateTab(tabType);
        _currentPage = currentPage;
        _totalPagesCount = totalPagesCount;
        SetPageCount();
        FirePageItemsRequired();
        CheckArrows();
    }

    /// <summary>
    /// Expects at least three lists, passed in order to the pool's three containers; fewer throws
    /// an index exception.
    /// </summary>
    public void InitializeContainer(List<UIContainerInitData>[] data)
    {
        containersPool.InitializeContainers(data[0],
             data[1], data[2]);
    }

    public void HighlightItem(int sid)
    {
        containersPool.HighlightItem(sid);
    }


    /// <summary>
    /// The counter changes only here, in response to the pool's Scroll event, not in ScrollNext or
    /// ScrollPrevious, so the pool decides whether a scroll actually happens.
    /// </summary>
    private void UpdateCurrentPage(ScrollDirection direction)
    {
        if (direction == ScrollDirection.Next)
        {
            _currentPage++;
        }
        else
        {
            _currentPage--;
        }
        SetPageCount();
        CheckArrows();
        FirePageItemsRequired();
    }

    private void SetPageCount()
    {
        // Shown one-based: page index 2 of 5 reads "3/5".
        pageCountLabel.text = (_currentPage + 1) + "/" + _totalPagesCount;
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
        // Hides the previous arrow on the first page and the next arrow on the last page; with a
        // single page both are hidden.
        bool isLeftEdge = _currentPage == 0;
        bool isRightEdge = _currentPage == (_totalPagesCount - 1);
        NGUITools.SetActive(PreviousArrow, !isLeftEdge);
        NGUITools.SetActive(NextArrow, !isRightEdge);
    }

    private void FirePageItemsRequired()
    {
        if (!ReferenceEquals(PageItemsRequired, null) && 
            _currentPage >= 0 &&
            _currentPage <= _totalPagesCount)
        {
            PageItemsRequired(_currentPage);
        }
    }
}
