/*
 * Pages through the production pool of a building. The building's items are parsed into a model
 * split into pages of the containers' size, and three containers receive the previous, current and
 * next page. The containers pool's Scroll event moves the current page. UpdateView rebuilds the
 * data from the building every time and keeps the current page in range, so it serves both the
 * first build and later refreshes. Highlight jumps to the page that holds a sid.
 */
using CustomLogger;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductionWindowPoolView : MonoBehaviour
{
    public int ItemsPerPage
    {
        get
        {
            return containersPool.ItemsPerContainer;
        }
    }

    public int CurrentPage
    {
        get
        {
            return _currentPage;
        }
    }
    public int TotalPagesCount
    {
        get
        {
            return _totalPagesCount;
        }
    }

    [SerializeField]
    private UIContainersPoolHighlightable containersPool;

    [SerializeField]
    private UILabel pageCountLabel;

    [SerializeField]
    private GameObject NextArrow;

    [SerializeField]
    private GameObject PreviousArrow;

    private ProductionWindowPoolDataParser _poolDataParser;
    private ProductionWindowPoolModel _poolModel;
    private Building _targetBuilding;

    private int _currentPage;
    private int _totalPagesCount;

    private void OnEnable()
    {
        containersPool.Scroll += MovePage;
    }

    private void OnDisable()
    {
        containersPool.Scroll -= MovePage;
    }

    public void Initialize(Building targetBuilding, int initPage)
    {
        _poolDataParser = new ProductionWindowPoolDataParser();
        List<ProductionWindowItemData> items = _poolDataParser.ParseToProductionWindowItemData(targetBuilding);
        _poolModel = new ProductionWindowPoolModel(items, ItemsPerPage);

        // Initialize sets the start page, which UpdateView alone keeps as it is.
        _currentPage = initPage;

        _targetBuilding = targetBuilding;

        UpdateView(targetBuilding);
    }

    public void UpdateView(Building targetBuilding)
    {
        if (_poolDataParser == null)
        {
            _poolDataParser = new ProductionWindowPoolDataParser();
        }
        _targetBuilding = targetBuilding;
        List<ProductionWindowItemData> items = _poolDataParser.ParseToProductionWindowItemData(targetBuilding);
        _poolModel = new ProductionWindowPoolModel(items, ItemsPerPage);

        // The page count rounds up. For example, 17 items at 8 per page gives 17 / 8 = 2.125, so 3
        // pages, and a current page of 5 is then clamped to 2.
        _totalPagesCount = Mathf.CeilToInt((float)_poolModel.GetTotalCount() / (float)ItemsPerPage);

        // The upper bound is the last page index, so the page index stays within the page count.
        _currentPage = Mathf.Clamp(_currentPage, 0, Mathf.Max(0, _totalPagesCount - 1));

        SetPage(_currentPage);
    }

    public bool Highlight(int targetSid, out ProductionWindowItemData productionWindowItemData)
    {
        // The out data is null whenever false is returned.
        productionWindowItemData = null;
        if (_poolModel == null)
        {
            DebugLogger.Error(this, "Pool is not initialized!", LogColor.red);
        }
        int foundPage;
        bool result = _poolModel.FindItem(targetSid, out foundPage);
        if (!result)
        {
            return false;
        }
        SetPage(foundPage);
        containersPool.HighlightItem(targetSid);

        // The item data is parsed afresh from the building rather than read from the model, and
        // then matched by sid.
        List<ProductionWindowItemData> items = _poolDataParser.ParseToProductionWindowItemData(_targetBuilding);
        productionWindowItemData = items.Find(itemData => itemData.Sid == targetSid);
        return true;
    }

    public void ScrollNextClick()
    {
        containersPool.ScrollPool(SharpScroll.ScrollDirection.Next);
    }

    public void ScrollPreviousClick()
    {
        containersPool.ScrollPool(SharpScroll.ScrollDirection.Previous);
    }

    private void SetPage(int targetPage)
    {
        _currentPage = targetPage;
        UpdatePaginatorText(targetPage);
        CheckArrows(targetPage);
        ShowItems(targetPage);
    }

    /// <summary>
    /// The stored page moves by one in the scroll direction before it is shown.
    /// </summary>
    private void MovePage(SharpScroll.ScrollDirection direction)
    {
        if (direction == SharpScroll.ScrollDirection.Next)
        {
            this.SetPage(++_currentPage);
        }
        else
        {
            this.SetPage(--_currentPage);
        }
    }

    private void UpdatePaginatorText(int currentPage)
    {
        // Pages are shown one-based, so index 0 of 3 pages reads 1/3.
        pageCountLabel.text = (currentPage + 1) + "/" + _totalPagesCount;
    }

    private void CheckArrows(int currentPage)
    {
        // The previous arrow is hidden on the first page and the next arrow on the last page.
        bool isPreviousPageNeeded = currentPage == 0;
        bool isNextPageNeeded = currentPage == _totalPagesCount - 1;
        NGUITools.SetActive(PreviousArrow, !isPreviousPageNeeded);
        NGUITools.SetActive(NextArrow, !isNextPageNeeded);
    }

    private void ShowItems(int targetPage)
    {
        if (targetPage >= 0 && targetPage <= _totalPagesCount)
        {
            // Neighbouring pages are prepared as well, so the pool holds previous, current and
            // next content. Page indices of -1 or past the end are passed to GetItems as they are.
            List<UIContainerInitData>[] itemsContainers =
            {
                _poolModel.GetItems(targetPage - 1).Cast<UIContainerInitData>().ToList(),
                _poolModel.GetItems(targetPage).Cast<UIContainerInitData>().ToList(),
                _poolModel.GetItems(targetPage + 1).Cast<UIContainerInitData>().ToList()
            };
            InitializeContainer(itemsContainers);
        }
    }

    private void InitializeContainer(List<UIContainerInitData>[] data)
    {
        this.containersPool.InitializeContainers(data[0], data[1], data[2]);
    }
}
