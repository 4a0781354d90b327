/*
 * Drives the shop window. Opening builds item data through the parser, wraps it in a
 * ShopWindowModel and opens a tab in the view, and the model then answers the view's page
 * requests. Tab clicks reach OpenTab through the tab controller's event only while this object is
 * enabled. The tab and page shown at disable become the start for the next opening, unless a
 * highlight sid passed on open selects that item's tab and page.
 */
using GameDataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopWindowController : Window
{

    [SerializeField] private GameObject mainWindowObject;
    [SerializeField] private ShopWindowView view;
    [SerializeField] private ShopWindowTabController tabController;
    private int _startPage;
    private ShopWindowTabType _startTab = ShopWindowTabType.Important;
    [SerializeField] private UIGrid uiGrid;

    void OnEnable()
    {
        tabController.TabChoose += OpenTab; view.PageItemsRequired += OnPageItemsRequired;
    }



    void OnDisable()
    {
        tabController.TabChoose -= OpenTab; view.PageItemsRequired -= OnPageItemsRequired;
        // Kept so the next Initialize reopens here: OpenTab reads _startPage, which Initialize
        // then resets to 0.
        _startTab = _currentTab;
        _startPage = _currentPage;
    }
    protected IShopWindowDataParser _parser;
    private ShopWindowModel _model;
    private ShopWindowTabType _currentTab;
    private int _currentPage;

    private bool _highlightMode;
    private int _highlightSid;

    /// <summary>
    /// OpenWindow calls this before Initialize, which needs _parser; a subclass can supply another
    /// parser.
    /// </summary>
    protected virtual void getParser()
    {
        _parser = new ShopWindowDataParser();
    }


    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        
        // The key must match exactly what callers put into contentParams, and its value is parsed
        // as an int sid.
        if (contentParams != null && contentParams.ContainsKey("highlisgtItemSid"))
        {
            var t=         contentParams["highlisgtItemSid"].ToString();
        _highlightSid = int.Parse(t);
            _highlightMode = true;
        }
        else
        {
            _highlightSid = 0;
        }
        base.OpenWindow(id, null);

        getParser();
        Initialize(null);

        ScaleAnimation(mainWindowObject);

    }

    protected virtual void Initialize(ShopData[] itemsToParse = null)
    {
        // Setting None lets the next OpenTab proceed even when the start tab equals the previous
        // tab, because OpenTab returns early on an unchanged tab.
        _currentTab = ShopWindowTabType.None;
        List<ShopWindowItemData> parsedItems = _parser.ParseToShopWindowItemData(itemsToParse);
        _model = new ShopWindowModel(parsedItems);

        if (_highlightMode)
        {
            var tab = _model.GetItemTabType(_highlightSid);
            var number = _model.GetNumberInCategoty(tab, _highlightSid);
            if (tab != ShopWindowTabType.None || number != -1)
            {
                // Turns the zero-based item index into a page index. With 6 per page, index 6
                // gives 1 - 1 = 0, which is raised to 1 because 6/6 is whole. Index 7 gives 2 - 1
                // = 1, and index 0 gives -1, which is raised to 0.
                _startPage = Mathf.CeilToInt((float)number / view.ItemsPerPage)-1;
                double result = (float)number / view.ItemsPerPage;
                if (result == Math.Truncate(result))
                    _startPage++;
                if (_startPage < 0)
                    _startPage = 0;

                // The tab opens after the frame ends, and the coroutine then clears highlight mode
                // and the start page.
                StartCoroutine(OpenTabCoro(tab));

                uiGrid.enabled = true;
            }
            else
            {
                OpenTab(_startTab);
                _startPage = 0;
            }

            return;
        }
        OpenTab(_startTab);
        _startPage = 0;

       
        
    }


    private IEnumerator OpenTabCoro(ShopWindowTabType requiredTab)
    {
        yield return new WaitForEndOfFrame();
           OpenTab(requiredTab);
        _startPage = 0;
        _highlightMode = false;
    }



    public ShopWindowItemData UpdateItem(int itemSid)
    {
        ShopWindowItemData itemData = _parser.UpdateItem(itemSid);
        ShopWindowItemData item = _model.UpdateItem(itemData);
        return item;
    }



    private void OpenTab(ShopWindowTabType tab)
    {
        // A repeated choice of the current tab does nothing.
        if (_currentTab == tab) return;
        _currentTab = tab;
        int totalPagesCount = Mathf.CeilToInt((float)_model.GetItemsInCategoryCount(tab) / view.ItemsPerPage);
        view.Initialize(tab, totalPagesCount, _startPage);
    }


    private void OnPageItemsRequired(int pageNum)
    {

        InitializeView(pageNum);

    }



    private void InitializeView(int pageNum)
    {
        _currentPage = pageNum;
        // The slots hold the previous, current and next page; the model returns an empty list for
        // a page outside the range.
        List<UIContainerInitData>[] itemsForView = new List<UIContainerInitData>[3];

        itemsForView[0] = _model.GetShopItems(_currentTab, view.ItemsPerPage, pageNum - 1).Cast<UIContainerInitData>().ToList();

        itemsForView[1] = _model.GetShopItems(_currentTab, view.ItemsPerPage, pageNum).Cast<UIContainerInitData>().ToList();

        itemsForView[2] = _model.GetShopItems(_currentTab, view.ItemsPerPage, pageNum + 1).Cast<UIContainerInitData>().ToList();
        
        view.InitializeContainer(itemsForView);
        view.HighlightItem(_highlightSid);
    }
}
