/*
 * Drives the production window for one building by coordinating three views: the paged pool of
 * producible items, the recipe panel and the progress bar. OpenWindow reads the target building
 * and an optional material sid from its parameters, then rebuilds or refreshes the views, and can
 * jump to and highlight that material. The last building shown is remembered, so reopening for the
 * same building only refreshes. While enabled, the window slides in and refreshes the pool and
 * recipe panels whenever stock changes.
 */
using System.Collections;
using UnityEngine;

public class ProductionWindowController : Window
{
    [SerializeField]
    private GameObject _mainWindowObject;

    [SerializeField]
    private UILabel _buildingNameLabel;

    [SerializeField]
    private UILabel _selectRecipeLabel;

    [SerializeField]
    private ProductionWindowPoolView _poolView;

    [SerializeField]
    private ProductionWindowRecipeView _recipeView;

    [SerializeField]
    private ProductionWindowProgressBarView _progressBarView;

    [SerializeField]
    private UIGrid uiGrid;

    /// <summary>
    /// The building the views were last built for. Every Update* call passes it on, so Initialize
    /// must set it before any refresh.
    /// </summary>
    private Building _lastPickedBulding;

    private void OnEnable()
    {
        // Starts the open animation from y = -850 up to 0. The stock handler is added here and
        // removed in OnDisable, so a hidden window stops reacting to stock changes.
        MoveWindowContainerTween(-850, 0);
        Stock.OnStockUpdate += UpdatePoolAndRecipePanel;
    }

    private void OnDisable()
    {
        Stock.OnStockUpdate -= UpdatePoolAndRecipePanel;
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);

        Building targetBuilding = null;
        int searchedMaterialSid = 0;
        // contentParams is used without a null check, so callers must pass a table; both keys are
        // optional.
        if (contentParams.ContainsKey("target"))
        {
            targetBuilding = contentParams["target"] as Building;
        }
        if (contentParams.ContainsKey("searchedMaterialSid"))
        {
            searchedMaterialSid = int.Parse(contentParams["searchedMaterialSid"].ToString());
        }

        Initialize(targetBuilding);

        // A sid of 0 or less means no material was asked for, so nothing is highlighted.
        if (searchedMaterialSid > 0)
        {
            var productionPoolItemData = HighlightItem(searchedMaterialSid);
            UpdateRecipePanel(productionPoolItemData);

        }

        uiGrid.enabled = true;
    }

    private void Initialize(Building targetBuilding)
    {
        // A different building, null included, rebuilds every view from scratch with the pool
        // starting at page 0. The same building only refreshes the existing views.
        if (targetBuilding != _lastPickedBulding)
        {
            _poolView.Initialize(targetBuilding, 0);
            _progressBarView.Initialize(targetBuilding);
            _recipeView.Initialize(targetBuilding);
            UpdateRecipePanel(null);
            _lastPickedBulding = targetBuilding;
        }
        else
        {
            UpdatePoolPanel();
            UpdateRecipePanel();
            UpdateProgressBarPanel();
        }
        SetProperties(targetBuilding);
    }

    private void SetProperties(Building building)
    {
        if (_buildingNameLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "BuildingNameLabel field is not set! Please set it in Object Inspector!",
                CustomLogger.LogColor.red);
        }
        if (_selectRecipeLabel == null)
        {
            CustomLogger.DebugLogger.Error(this, "SelectRecipeLabel field is not set! Please set it in Object Inspector!",
                CustomLogger.LogColor.red);
        }

        _buildingNameLabel.text = building.Title;
        _selectRecipeLabel.text = Lang.localeDictionary["flash:1493197005118"];
    }
    public ProductionWindowItemData HighlightItem(int itemSid)
    {
        ProductionWindowItemData data;
        // The found flag is not read. When nothing matches, data stays null and the recipe panel
        // is then updated with null.
        bool isFound = _poolView.Highlight(itemSid, out data);
        return data;
    }

    public void SpeedUpProgressBar()
    {
        _progressBarView.SpeedUp();
    }

    public void UpdateRecipePanel(ProductionWindowItemData productionWindowItemData)
    {
        _recipeView.UpdateView(productionWindowItemData, _lastPickedBulding);
    }

    public void UpdateRecipePanel()
    {
        _recipeView.UpdateView(_lastPickedBulding);
    }

    public void UpdateProgressBarPanel()
    {
        _progressBarView.UpdateView(_lastPickedBulding);
    }

    public void UpdatePoolPanel()
    {
        _poolView.UpdateView(_lastPickedBulding);
    }

    private void UpdatePoolAndRecipePanel()
    {
        this.UpdatePoolPanel();
        this.UpdateRecipePanel();
    }

    private void MoveWindowContainerTween(float yFromMove, float yToMove)
    {
        // Snaps the container to the start height, then moves it to the target height and scales
        // it up from zero, both over 0.3 seconds.
        _mainWindowObject.transform.localPosition = new Vector3(0, yFromMove, 0);
        iTween.MoveTo(
            _mainWindowObject,
            iTween.Hash("y", yToMove, "islocal", true, "time", 0.3f)
        );
        iTween.ScaleFrom(
            _mainWindowObject,
            iTween.Hash("scale", Vector3.zero, "time", 0.3f)
        );
    }
}
