/*
 * Keeps the vertical sales scroll in step with a dictionary of current sales and an optional
 * bank-sale item. UpdateSalesScroll removes items whose "sid_actType" key is gone, adds items for
 * new keys and raises SaleItemAddEvent for each one. Arrows and scrolling are enabled only when
 * more than four items are present, counting the bank item. AddBankScrollItem adds or updates the
 * bank item and starts a once-a-second timer, which removes the item and hides the bonus marks
 * once the end time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SalesPresenter : MonoBehaviour
{
    private const int BothVisibleItems = 4;
    public UIGrid salesGrid;

    [SerializeField] private GameObject scrollItemPrefab;
    [SerializeField] private GameObject bankItemPrefab;
    public UIScrollView scroll;
    public GameObject[] salesButtons; //0-up , 1 - down

    public GameObject GemsBonusMark;
    public GameObject CoinsBonusMark;

    private SaleBankItem _bankActionItem;

    public event EventHandler<SaleEventArg> SaleItemAddEvent;
    public List<SaleScrollItem> SaleScrollItems = new List<SaleScrollItem>();
    public void UpdateSalesScroll(Dictionary<string, SalesItem> sales)
    {
        //Initialize Repositioning
        salesGrid.Reposition();
        scroll.ResetPosition();
        // With Custom sorting, NGUI orders children with onCustomSort, which AddBankActionInScroll
        // sets.
        salesGrid.sorting = UIGrid.Sorting.Custom;

        // Despite its name, this ends up holding the keys of items that stay, so the add loop can
        // skip them.
        List<string> keysForDelete = new List<string>();
        //Remove unavailable items

        while(true)
        {
            // Removing from SaleScrollItems inside the foreach would break the enumeration. Each
            // removal therefore restarts the scan and clears the collected keys, and the loop ends
            // after a full pass with no removal.
            bool flag = true;
            foreach(SaleScrollItem item in SaleScrollItems)
            {
                string key = item.sid + "_" + item.actType;
                if (sales.ContainsKey(key))
                {
                    keysForDelete.Add(key);
                    continue;
                }
                SaleScrollItems.Remove(item);
                DestroyImmediate(item.gameObject);
                keysForDelete.Clear();
                flag = false;
                break;
            }
            if (flag) break;
        }

        //Add only new items
        foreach (var sale in sales)
        {
            //no add if those present
            if (keysForDelete.Contains(sale.Key)) continue;

            GameObject child = NGUITools.AddChild(salesGrid.gameObject, scrollItemPrefab);
            SaleScrollItem item = child.GetComponent<SaleScrollItem>();
            SaleScrollItems.Add(item);
            item.Initialize(sale.Value.sid, sale.Value.type);

            // "actions" and "bigsale" sales take their order from SalesManager; other types keep
            // the item's default SortOrder.
            if (sale.Value.type == "actions")
            {
                item.SortOrder = SalesManager.Instance.GetPromo(sale.Key).order;
            }
            else if (sale.Value.type == "bigsale")
            {
                item.SortOrder = SalesManager.Instance.GetBigsale(sale.Key).order;
            }
           
            EventHandler<SaleEventArg> handler = SaleItemAddEvent;
            if (handler != null) handler(this, new SaleEventArg
            {
                sid = sale.Value.sid,
                Item = child
            });
        }

        //Include scroll button
        foreach (var saleScrollButton in salesButtons)
        {
            // Both arrows show only when the list overflows; UpdateSalesScrollArrows later narrows
            // this down by scroll position.
            NGUITools.SetActive(saleScrollButton, MoreBothVisibleItems);
        }
        if (SalesManager.Instance._offers.Count > 0) StartCoroutine(SalesGridReposition());
    }

    IEnumerator SalesGridReposition()
    {
        // The end-of-frame waits let newly added children and the scroll bar value settle before
        // repositioning and setting the arrows.
        yield return new WaitForEndOfFrame();

        scroll.enabled = true;
        salesGrid.Reposition();
        scroll.ResetPosition();

        yield return new WaitForEndOfFrame();

        UpdateSalesScrollArrows(scroll.verticalScrollBar.value);
        scroll.enabled = MoreBothVisibleItems;
    }
    /// <summary>
    /// Method to update Sales scroll button arrows visibility according to top top position scroll value
    /// </summary>
    /// <param name="value">Top Position (0f is equal to full top)</param>
    public void UpdateSalesScrollArrows(float value)
    {
         float epsilon = 0.01f;
         // With the 0.01 margin, a value of 0 shows only the down arrow, 1 only the up arrow, and
         // values in between show both; no arrow shows when there are four or fewer items.
         bool arrowUp = value > epsilon && MoreBothVisibleItems;
         bool arrowDown = value < 1 - epsilon && MoreBothVisibleItems;
        
         NGUITools.SetActive(salesButtons[0], arrowUp);//guaranted downside scroll up arrow
         NGUITools.SetActive(salesButtons[1], arrowDown);//guaranted downside scroll down arrow
    }
    public void DeleteSaleScrollItem(SaleScrollItem item)
    {
        if (item == null) return;
        SaleScrollItems.Remove(item);
        DestroyImmediate(item.gameObject);

        SalesManager.Instance.UpdateOffers();
    }

    private void Start()
    {
        UnixTime.OnServerTimeSync += RefreshTime;
    }

    private void OnDestroy()
    {
        UnixTime.OnServerTimeSync -= RefreshTime;
    }

    bool MoreBothVisibleItems
    {
        // The bank item counts as one more: three sales plus a bank item make four, which does not
        // exceed BothVisibleItems.
        get { return _bankActionItem ? SaleScrollItems.Count + 1 > BothVisibleItems : SaleScrollItems.Count > BothVisibleItems; }
    }

    int endTime;
    int leftTimeToEndBankAction;
    public void AddBankScrollItem(int actionEndTime)
    {
        endTime = actionEndTime;
        RefreshTime();

        AddBankActionInScroll();
        NGUITools.SetActive(GemsBonusMark, BankManager.instance.ContainsSale("Reals"));
        NGUITools.SetActive(CoinsBonusMark, BankManager.instance.ContainsSale("Coins"));

        // Coroutines cannot start on an inactive object, so the timer starts only while it is
        // active in the hierarchy.
        if(gameObject.activeInHierarchy)StartCoroutine(UpdateTimer());
    }

    void AddBankActionInScroll()
    {
        // No bank item is shown in a friend's world.
        if (WorldManager.instance.IsFriendWorld) return;  
    
        // A bank item already in the grid only gets its end time updated, so repeated calls don't
        // add duplicates.
        _bankActionItem = salesGrid.gameObject.GetComponentInChildren<SaleBankItem>();
        if (_bankActionItem)
        {
            _bankActionItem.SetNewBankTime(endTime);
            return;
        }
        // The new bank item gets SortOrder 20, and the grid switches to Helper.SortUIGridReverse
        // for custom ordering.
        salesGrid.onCustomSort = Helper.SortUIGridReverse;
        salesGrid.sorting = UIGrid.Sorting.Custom;
        GameObject child = NGUITools.AddChild(salesGrid.gameObject, bankItemPrefab);
        _bankActionItem = child.GetComponent<SaleBankItem>();
        _bankActionItem.SortOrder = 20;
        _bankActionItem.SetNewBankTime(endTime);
        
        foreach (var saleScrollButton in salesButtons)
        {
            NGUITools.SetActive(saleScrollButton, MoreBothVisibleItems);
        }
        scroll.enabled = MoreBothVisibleItems;
        scroll.ResetPosition();//also update salesGrid
        UpdateSalesScrollArrows(scroll.verticalScrollBar.value);
        salesGrid.Reposition();
    }

    public void DeleteSaleBankItem(SaleBankItem item)
    {
        if (item == null) return;
        DestroyImmediate(item.gameObject);

        SalesManager.Instance.UpdateOffers();
    }

    void RefreshTime()
    {
    }

    IEnumerator UpdateTimer()
    {
        // Checks once a second against UnixTime's current time until endTime has passed.
        while (endTime > UnixTime.instance.GetNowTime())
        {
            yield return new WaitForSeconds(1.0f); 
        }

        NGUITools.SetActive(GemsBonusMark, false);
        NGUITools.SetActive(CoinsBonusMark, false);
        DeleteSaleBankItem(_bankActionItem);
    }
}
