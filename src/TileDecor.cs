/*
 * Floor-tile decor whose sprite sorting order equals its capacity. The capacity is one above the
 * highest unit count or tile capacity in the grid cells it covers, so a newer tile draws above
 * older ones. Tiles from the shop or stock start a two-step placement: Start sets the FromShop
 * translate state, shows a hint and subscribes to Confirm and Cancel. The first Confirm only marks
 * IsFirstPlaced. The next one takes the price, ends overlay mode, unsubscribes and re-sorts this
 * tile and its duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StateMachine;
using UnityEngine;

public class TileDecor : Decor, IPanelEvents
{
    public bool IsFirstPlaced { get; set; }
    /// <summary>
    /// True only during the Confirm that first set IsFirstPlaced, so the money is taken on the
    /// following Confirm.
    /// </summary>
    private bool IsFirstPlacedChanged = false;

    /// <summary>
    /// Bounds the recursion in SetTileLayer to at most one recompute.
    /// </summary>
    private bool checkedCapacityAfterStart = false;

    public override void Start ()
    {
        base.Start();
        IsFirstPlaced = false;
        sr = GetComponent<SpriteRenderer>();
        SetTileLayer();

        if (replace.fromShopOrStock)
        {
            FirstPlaceFromShop();
        }
    }

    private void FirstPlaceFromShop()
    {
        TranslateObjectMachine.Instance.SetState(TranslateState.Default);
        TranslateObjectMachine.Instance.SetState(TranslateState.FromShop);
        DuplicateManager.instance.duplicateView.EnableDisableTutorialText(true,DuplicateView.TutorialTextType.FirstPlace);
        Subscribe();
    }

    public void ResetSpriteColor()
    {
        sr.color = Color.white;
    }

    public void SetTileLayer()
    {
        // Tiles still in shop placement keep their overlay layer and order.
        if (replace.fromShopOrStock)
        {
            return;
        }

        sr.sortingLayerName = "TileDecor";

        sr.sortingOrder = capacity;
        if (checkedCapacityAfterStart)
            return;
        // Zero means no order has been computed yet: it is computed once, then the layer is
        // reapplied with the new value.
        if (capacity == 0)
        {
            checkedCapacityAfterStart = true;
            UpdateUnityCapacity();
            SetTileLayer();
        }          
    }

    public void SetOverLayer(bool overlay)
    {
        sr.sortingLayerName = overlay ? "OverUILayer" : "TileDecor";
    }

    public void UpdateUnityCapacity()
    {
        // Example: covered cells holding 1 and 3 units, one of them a tile with capacity 4, give
        // max 4 and a capacity of 5.
        int min = SearchMaxCapacity() + 1;
        SaveCapacity(min);
    }

    /// <summary>
    /// Yields every (i,j) in the footprint. Example: position (3,5) and size 2x1 give (3,5) and
    /// (4,5).
    /// </summary>
    IEnumerable GetAllGridPositions()
    {
        int iMin = (int)replace.positionInGrid.x;
        int iMax = iMin + lengthXwidth.x;

        int jMin = (int)replace.positionInGrid.y;
        int jMax = jMin + lengthXwidth.y;

        for (var i = iMin; i < iMax; ++i)
		{
            for (int j = jMin; j < jMax; ++j)
            {
                KeyValuePair<int,int> curKey = new KeyValuePair<int, int>(i,j);
                yield return curKey;
            }
        }
    }


    int SearchMaxCapacity()
    {
        int capacity = 0;
        IEnumerable gridPositions = GetAllGridPositions();
        foreach (KeyValuePair<int,int> curPos in gridPositions)
        {
            var unitList = replace.unitIsland.grid[curPos.Key,curPos.Value].obj;
            int listValue = unitList.Count;
            int maxTileValue = CheckForMaxTile(unitList);

            if (listValue > capacity)
                capacity = listValue;

            if (maxTileValue > capacity)
                capacity = maxTileValue;
        }

        return capacity;
    }

    int CheckForMaxTile(List<Unit> unitList)
    {
        int tileCap = 0;
        foreach (var curUnit in unitList)
        {
            var curTileUnit = curUnit as TileDecor;
            if(curTileUnit == null)
                continue;
            if(curTileUnit.capacity <= tileCap)
                continue;
            tileCap = curTileUnit.capacity;
        }
        return tileCap;
    }

    private void SaveCapacity(int max)
    {
        this.capacity =  max;
    }


    int GetTotalPrice()
    {
        int totalPrice = DuplicateManager.instance.GetTotalCost();
        // A zero total from duplicates falls back to this unit's own priceCount.
        if(totalPrice == 0)
            totalPrice = replace.priceCount;
        return totalPrice;
    }


    void SetNewStateForTile()
    {
        IsFirstPlacedChanged = false;
        if (!IsFirstPlaced)
        {
            IsFirstPlaced = !IsFirstPlaced;

            IsFirstPlacedChanged = true;
        }
    }

    private void BuyEventFirstTile()
    {
        int countSpawnedTiles = DuplicateManager.instance.GetTotalCountTilesWhichCanPlace();
        if (countSpawnedTiles == 0)
        {
            WorldManager.instance.BuyUnit(this);
        }
    }

    void TakeMoneyForTile()
    {
        if (IsFirstPlaced && !IsFirstPlacedChanged)
        {
            // Clearing this lets SetTileLayer apply the TileDecor layer in UpdateSorting below.
            replace.fromShopOrStock = false;
            int totalPrice = GetTotalPrice();
            
            StatData statData = new StatData()
            {
                StatType = StatisticType.objects, Controller = this.type, Action = "buy", Sid = this.sid.ToString()
            };

            Stock.instance.Take(2, totalPrice, statData);
            
            SetOverLayer(false);
            TranslateObjectMachine.Instance.SetState(TranslateState.Disabled);

            BuyEventFirstTile();

        }
    }

    public void Confirm()
    {
        if (IsFirstPlaced)
        {
            Unsubscribe();
        }
        else
        {
            DuplicateManager.instance.duplicateView.EnableDisableTutorialText(true,DuplicateView.TutorialTextType.FinalPlace);
        }

        SetNewStateForTile();
        TakeMoneyForTile();
        UpdateSorting();
    }

    public void Rotate()
    {}

    public void Cancel()
    {
        TranslateObjectMachine.Instance.SetState(TranslateState.Default);
        Unsubscribe();
    }

    public void Delete()
    {
        Unsubscribe();
    }

    public void Subscribe()
    {
        ConfirmReplace.ConfirmEvent += Confirm;
        ConfirmReplace.CancelEvent += Cancel;

        // An already placed tile subscribes without switching back to the overlay or FromShop
        // state.
        if (!IsFirstPlaced)
        {
            SetOverLayer(true);
            TranslateObjectMachine.Instance.SetState(TranslateState.FromShop);
        }
    }

    void UpdateSorting()
    {
        if(!IsFirstPlaced)
            return;
        UpdateUnityCapacity();
        SetTileLayer();

        if(DuplicateManager.instance.goDuplicates == null)
            return;
        // Each duplicate is marked placed and re-sorted with the same rule.
        foreach (GameObject curTile in DuplicateManager.instance.goDuplicates)
        {
            TileDecor tile = curTile.GetComponentInChildren<TileDecor>();
            tile.IsFirstPlaced = true;
            tile.UpdateUnityCapacity();
            tile.SetTileLayer();
        }        
    }

    public void Unsubscribe()
    {
        ConfirmReplace.ConfirmEvent -= Confirm;
        ConfirmReplace.CancelEvent -= Cancel;
    }

    protected override void OnDestroy()
    {
        // Detaches the static ConfirmReplace handlers from the destroyed tile.
        Unsubscribe();
    }
}
