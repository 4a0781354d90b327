/*
 * Drives the paged, tabbed stock window. Every time the window opens or the stock changes,
 * Initialize builds a new parser and model from game data and then opens a tab. It either jumps to
 * the page holding a highlighted sid or returns to the tab and page saved when the window was last
 * disabled. The view asks for pages through PageItemsRequired. Each request loads the requested
 * page together with the pages on either side of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StockWindowController : Window
{
	[SerializeField]
	private GameObject mainWindowObject;

	[SerializeField]
	private StockWindowView view;

	[SerializeField]
	private StockWindowTabController tabController;

	[SerializeField]
	private UIGrid uiGrid;

	private StockWindowTabType _startTab = StockWindowTabType.All;
	private StockWindowDataParser _parser;
	private StockWindowModel _model;
	private StockWindowTabType _currentTab;
	private int _startPage;
	private bool _highlightMode;
	private int _highlightSid;
	private int _currentPage;

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		// The highlight sid comes from contentParams under this exact key. _highlightMode is
		// cleared only after the highlighted tab has been opened.
		if(contentParams != null && contentParams.ContainsKey("highlisgtItemSid"))
		{
			_highlightSid = int.Parse(contentParams["highlisgtItemSid"].ToString());
			_highlightMode = true;
		}
		else
		{
			_highlightSid = 0;
		}

		base.OpenWindow(id);

		Initialize();

		ScaleAnimation(mainWindowObject);
	}

	private void OnEnable()
	{
		tabController.TabChoose += OpenTab;
		Stock.OnStockUpdate += Initialize;
		view.PageItemsRequired += OnPageItemsRequired;
	}

	private void OnDisable()
	{
		tabController.TabChoose -= OpenTab;
		Stock.OnStockUpdate -= Initialize;
		view.PageItemsRequired -= OnPageItemsRequired;

		// The tab and page are remembered here so that the next opening returns to where the user
		// left off.
		_startTab = _currentTab;
		_startPage = _currentPage;
	}

	/// <summary>
	/// Returns null when the sid is no longer in the current model.
	/// </summary>
	public StockWindowItemData UpdateStockItem(int itemSid)
	{
		return _model.GetItemData(itemSid);
	}

	public void RefreshView()
	{
		var itemsCount = _model.GetItemsInCategoryCount(_currentTab);
		// Steps back a page once the current page would be past the end. For example, with 8 items
		// per page on page 2, 16 remaining items give page 1 and 17 keep page 2.
		var newPage = itemsCount > _currentPage * view.ItemsPerPage ? _currentPage : _currentPage - 1;
		InitializeView(newPage);
	}

	private void Initialize()
	{
		_currentTab = StockWindowTabType.None;

		var data = GameData.GetModel<GameDataModel.StorageDataModel>();

		var materialsData = GameData.GetModel<GameDataModel.MaterialsDataModel>();

		_parser = new StockWindowDataParser(data, Stock.instance, SpriteManager.instance, materialsData);

		UpdateModel();

		if(_highlightMode)
		{
			var requiredTab = _model.GetItemTabType(_highlightSid);

			var numberInCategory = _model.GetNumberInCategory(requiredTab, _highlightSid);
			// Gives the page holding the zero-based index, the same as floor(index /
			// ItemsPerPage). With 8 per page, index 8 gives ceil(1)-1 = 0, then the exact division
			// bumps it to 1. Index 5 gives 0, and index 0 gives -1 bumped to 0.
			_startPage = Mathf.CeilToInt((float)numberInCategory / view.ItemsPerPage) - 1;
			double division = (float)numberInCategory / view.ItemsPerPage;

			if(division == Math.Truncate(division))
			{
				_startPage++;
			}

			// A sid that is not found has index -1, which gives -1 and is clamped to the first
			// page.
			if(_startPage < 0)
			{
				_startPage = 0;
			}

			// The tab is opened at the end of the frame rather than right away, and highlight mode
			// stays on until then.
			StartCoroutine(OpenTabCoro(requiredTab));
			uiGrid.enabled = true;
		}
		else
		{
			var pagesCount = Mathf.CeilToInt((float)_model.GetItemsInCategoryCount(_startTab) / view.ItemsPerPage) - 1;

			if(_startPage > pagesCount)
			{
				_startPage = pagesCount;
			}

			if(pagesCount < 0)
			{
				_startPage = 0;
			}

			OpenTab(_startTab);
			// The start page is consumed by OpenTab, so it is reset for the next opening.
			_startPage = 0;
		}
	}

	private IEnumerator OpenTabCoro(StockWindowTabType requiredTab)
	{
		yield return new WaitForEndOfFrame();

		OpenTab(requiredTab);
		_startPage = 0;
		_highlightMode = false;
	}

	private void UpdateModel()
	{
		var dataList = _parser.ParseToStockWindowItemData();
		_model = new StockWindowModel(dataList);

		CustomLogger.DebugLogger.Log("Items in model count= " + dataList.Count);
	}

	private void OpenTab(StockWindowTabType tab)
	{
		// An empty tab gives 0 pages, which clamps the current page to -1 and then to 0.
		var pagesCount = Mathf.CeilToInt((float)_model.GetItemsInCategoryCount(tab) / view.ItemsPerPage);

		if(_currentPage >= pagesCount)
		{
			_currentPage = pagesCount - 1;
		}

		if(_currentPage < 0)
		{
			_currentPage = 0;
		}

		// When the remembered tab is reopened outside highlight mode, the clamped current page
		// takes the place of the start page.
		if(_startTab == tab && !_highlightMode)
		{
			_startPage = _currentPage;
		}

		_currentTab = tab;
		_startTab = _currentTab;

		view.Initialize(tab, pagesCount, _startPage);
	}

	private void OnPageItemsRequired(int pageNum)
	{
		InitializeView(pageNum);
	}

	private void InitializeView(int pageNum)
	{
		_currentPage = pageNum;

		// Holds the previous, current and next pages. An out-of-range neighbour, such as page -1,
		// comes back as an empty list.
		var items = new List<UIContainerInitData>[] {
			_model.GetStockItems(_currentTab, view.ItemsPerPage, pageNum - 1).Cast<UIContainerInitData>().ToList(),
			_model.GetStockItems(_currentTab, view.ItemsPerPage, pageNum).Cast<UIContainerInitData>().ToList(),
			_model.GetStockItems(_currentTab, view.ItemsPerPage, pageNum + 1).Cast<UIContainerInitData>().ToList() };

		view.InitializeContainer(items);
		view.HighlightItem(_highlightSid);
	}
}
