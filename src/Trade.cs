/*
 * Shows the state of a trade unit's orders through one TradeCheckMark per order slot. The orders
 * model is read from the unit's ExtraInfo JSON when the unit is busy, sized to the user's level up
 * to MAX_ITEMS, and written back to ExtraInfo and WorldManager whenever the model reports a
 * change. Stock updates move active orders between Ready and InProgress, and each refresh ends in
 * checkOrdersOnComplete. Slot i always uses checkMarks[i], so the list must hold at least as many
 * marks as active slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel;

public class Trade : Unit
{
    private OrdersModel Model;
    public List<TradeCheckMark> checkMarks = new List<TradeCheckMark>();
    public const int MAX_ITEMS = 9;
    public const int ITEMS_PER_LEVEL = 1;

    /// <summary>
    /// The model must exist before the handlers and level logic touch it; the level step creates
    /// missing orders, and only then are the marks reset, layered and refreshed.
    /// </summary>
    public override void Start()
    {
        base.Start();
        ParseModel();
        initCallbacks();
        onUserLevelUp(string.Empty);
        initCheckmarks();
        updateUnitData();
    }

    void OpenWindowFromBuilder(object sender, EventArgs e)
    {
        OpenWindow();
    }


    private void initCheckmarks()
    {
        StartItemOrders();
        String sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
        int sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        foreach (TradeCheckMark checkmark in checkMarks)
        {
            checkmark.SetSortLayer(sortingLayerName, sortingOrder);
        }
    }

    private void initCallbacks()
    {
        // These are static events, so the handlers keep this instance referenced until OnDisable
        // removes them.
        OrdersModel.OnModelChange += updateUnitData;
        UserManager.UserLvlUp += onUserLevelUp;
        Stock.OnStockUpdate += onStockChange;
    }

    private void checkOrdersOnComplete()
    {
        for (int i = 0; i < Model.currentMaxItems; i++)
        {
            // Every branch sets both the checked and unchecked objects, so this pass decides the
            // final visibility of each active slot.
            switch (Model.OrderItemsVOs[i].state)
            {
                case (int) Enums.TradeStates.OnReload:
                    updateToReload(i);
                    break;
                case (int) Enums.TradeStates.Ready:
                    updateToReady(i);
                    break;
                case (int) Enums.TradeStates.InProgress:
                    updateToInProgress(i);
                    break;
                default:
                    updateToDefault(i);
                    break;
            }
        }
    }

    public override bool OnHelp(object param)
    {
        Clicked();
        return true;
    }

    private void updateToReload(int index)
    {
        // A reload whose completion time has passed shows the unchecked mark again; while it is
        // still running both marks are hidden.
        if (Model.OrderItemsVOs[index].reloadCompleteTime < UnixTime.instance.GetNowTime())
        {
            checkMarks[index].checkedObject.SetActive(false);
            checkMarks[index].uncheckedObject.SetActive(true);
        }
        else
        {
            checkMarks[index].checkedObject.SetActive(false);
            checkMarks[index].uncheckedObject.SetActive(false);
        }
    }

    private void updateToDefault(int index)
    {
        checkMarks[index].checkedObject.SetActive(false);
        checkMarks[index].uncheckedObject.SetActive(false);
    }

    private void updateToReady(int index)
    {
        checkMarks[index].checkedObject.SetActive(true);
        checkMarks[index].uncheckedObject.SetActive(true);
    }

    private void updateToInProgress(int index)
    {
        // During the tutorial in-progress orders show no mark; otherwise only the unchecked one.
        if (WorldManager.instance.IsTutorial)
        {
            checkMarks[index].checkedObject.SetActive(false);
            checkMarks[index].uncheckedObject.SetActive(false);
        }
        else
        {
            checkMarks[index].checkedObject.SetActive(false);
            checkMarks[index].uncheckedObject.SetActive(true);
        }
    }

    private void onStockChange()
    {
        for (int i = 0; i < Model.currentMaxItems; i++)
        {
            // Reloading, delivered and complete orders keep their state; only the rest are checked
            // against the stock.
            if (Model.OrderItemsVOs[i].state == (int) Enums.TradeStates.OnReload ||
                Model.OrderItemsVOs[i].state == (int) Enums.TradeStates.Delivered ||
                Model.OrderItemsVOs[i].state == (int) Enums.TradeStates.Complete)
            {
                continue;
            }
            if (Stock.instance.CheckMaterial(Model.OrderItemsVOs[i].getRequireList()))
            {
                Model.OrderItemsVOs[i].state = (int) Enums.TradeStates.Ready;
            }
            else
            {
                Model.OrderItemsVOs[i].state = (int) Enums.TradeStates.InProgress;
            }
        }
        checkOrdersOnComplete();
    }

    private void onUserLevelUp(string key = "")
    {
        // The slot count follows the user level capped at MAX_ITEMS: level 4 gives 4 slots, level
        // 12 gives 9.
        if (UserManager.instance.userLevel > MAX_ITEMS)
        {
            Model.currentMaxItems = MAX_ITEMS;
        }
        else
        {
            Model.currentMaxItems = UserManager.instance.userLevel;
        }

        for (var i = 0; i < Model.currentMaxItems; i++)
        {
            checkMarks[i].uncheckedObject.SetActive(true);
        }
        generateMissingOrders();
    }

    private void generateMissingOrders()
    {
        OrderItemVO orderItem = new OrderItemVO();

        // Appends orders only for slots beyond the current list, numbering each by its index: with
        // 3 orders and 5 slots, orders 3 and 4 are added. Existing orders are never removed.
        for (int i = Model.OrderItemsVOs.Count; i < Model.currentMaxItems; i++)
        {
            Model.OrderItemsVOs.Add(Model.generateOrder());
            Model.OrderItemsVOs[i].order = i;
        }
    }


    /// <summary>
    /// Hides both objects of every mark, including marks beyond the active slot count.
    /// </summary>
    private void StartItemOrders()
    {
        for (int i = 0; i < checkMarks.Count; i++)
        {
            checkMarks[i].checkedObject.SetActive(false);
            checkMarks[i].uncheckedObject.SetActive(false);
        }
    }

    private void UpdateItemOrders() // Updates checkmarks after the loading
    {
        for (int i = 0; i < Model.currentMaxItems; i++)
        {
            checkMarks[i].uncheckedObject.SetActive(true);
        }

        for (int i = 0; i < Model.currentMaxItems; i++)
        {
            if (Model.OrderItemsVOs.Count != 0)
            {
                foreach (var item in Model.OrderItemsVOs[i].getRequireList())
                {
                    if (item.Value <= Stock.instance.GetMaterialCount(item.Key))
                    {
                        checkMarks[i].checkedObject.SetActive(true);
                    }
                    else
                    {
                        checkMarks[i].checkedObject.SetActive(false);
                    }
                }
            }
        }
        // The final state pass sets both marks of every active slot from its order state.
        checkOrdersOnComplete();
    }

    private void ParseModel()
    {
        Model = new OrdersModel();
        Model.Sid = sid;

        // A busy unit carries its saved model in ExtraInfo, and the deserialized one replaces the
        // fresh model, Sid included.
        if (IsBusy)
        {
            Model = JsonUtility.FromJson<OrdersModel>(ExtraInfo);
        }
    }

    private void updateUnitData()
    {
        // Serializing first means UpdateUnit receives the current model in ExtraInfo.
        ExtraInfo = JsonUtility.ToJson(Model);
        UpdateItemOrders();
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    public override void Clicked()
    {
        Click();
    }

    /// <summary>
    /// Friend worlds ignore clicks; a unit waiting to be collected is collected instead of going
    /// through the base click.
    /// </summary>
    public void Click()
    {
        if (WorldManager.instance.IsFriendWorld)
        {
            return;
        }

        if (unitState == UnitState.NeedCollect)
        {
            Collect(false);
            return;
        }

        base.Clicked();
    }

    public override void OpenWindow()
    {
        Hashtable data = new Hashtable();
        // The orders window receives the model under the "model" key.
        data.Add("model", Model);
        WindowManager.instance.AddWindowToQueue(WindowUtility.ordersWindow, WindowPriority.Normal, data);
    }

    void OnDisable()
    {
        OrdersModel.OnModelChange -= updateUnitData;
        UserManager.UserLvlUp -= onUserLevelUp;
        Stock.OnStockUpdate -= onStockChange;
    }
}
