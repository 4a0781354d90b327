/*
 * Fills a grid with one BarterItem per entry of the barter data model when the window opens, and
 * records each row so closing destroys it. It shows the picked unit's title and the stock count of
 * the first entry's first required material, refreshed on every stock update. Update watches the
 * first and last grid children and moves rows between the ends, rebinding them through index. An
 * open parameter "target" selects the row whose outputs contain that sid, which then shines and is
 * centered. CloseWindow removes the subscriptions, destroys the rows and resets the highlight
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class BarterWindowController : Window
{
    /// <summary>
    /// Выводит список ярмарки
    /// </summary>
    
    [SerializeField]
    UICenterOnChild centerOnChild;
    public UIGrid Grid;
    public UILabel titleLabel;

    public UILabel goldCount;

    public GameObject BarterItemPrefab;

    private List<KeyValuePair<int, BarterData>> barterDataList;
    /// <summary>
    /// One past the data entry bound to the last row; rows show entries index - poolAmount through
    /// index - 1.
    /// </summary>
    private int index;
    /// <summary>
    /// Equal to the number of data entries, so every entry gets its own row.
    /// </summary>
    private int poolAmount;
    private int sid;
    private int highlightId;
    private BarterItem findHighLightObject;

    private void Initialization()
    {
        barterDataList = GameData.GetModel<BarterDataModels>()._barterData.ToList();
        poolAmount = barterDataList.Count;
        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        titleLabel.text = Lang.GetTitle(unit.sid);
        // The displayed count is the stock of the first entry's first required material key.
        goldCount.text = Stock.instance.GetMaterialCount(barterDataList.First().Value.Items.Keys.First()).ToString();
        // Centering stays off unless HighlightItem turns it on, so opening without a target leaves
        // the scroll where it is.
        centerOnChild.enabled = false;
        if (findHighLightObject != null)
            findHighLightObject.DisableGlow();
        for (int i = 0; i < poolAmount; i++)
        {
            GameObject item = NGUITools.AddChild(Grid.gameObject, BarterItemPrefab);
            BarterItem barter = item.GetComponent<BarterItem>();
            // If several entries output the target sid, the last matching row is the one
            // remembered.
            if (barterDataList[i].Value.Outs.ContainsKey(highlightId))
            {
                findHighLightObject = barter;
            }
            else
            {
                NGUITools.SetActive(barter.backShine, false);
            }
            barter.Init(barterDataList[i].Value);
            objectsToClear.Add(item);
        }
        index = poolAmount;
        Grid.Reposition();
        Stock.OnStockUpdate += RefreshGoldCount;
    }

    void Update()
    {
        // The thresholds are world-space y values: 1.15 for the top child and -1.65 for the bottom
        // one.
        if (Grid.transform.GetChild(0).position.y > 1.15f)
            MoveUp();

        if (Grid.transform.GetChild(Grid.transform.childCount - 1).position.y < -1.65f)
            MoveDown();
    }

    private void RefreshGoldCount()
    {
        goldCount.text = Stock.instance.GetMaterialCount(barterDataList.First().Value.Items.Keys.First()).ToString();
    }

    private void MoveUp()
    {
        // Moves the first child to the end, one cellHeight below the old last row, and binds it to
        // entry index. Example: cellHeight 100 and the last row at y -300 put the moved row at
        // -400.
        if (index + 1 > barterDataList.Count)
            return;
        Vector3 pos = Grid.transform.GetChild(Grid.transform.childCount - 1).localPosition;
        Grid.transform.GetChild(0).SetAsLastSibling();
        var child = Grid.transform.GetChild(Grid.transform.childCount - 1);
        child.localPosition = new Vector3(0, pos.y - Grid.cellHeight);
        child.GetComponent<BarterItem>().Init(barterDataList[index].Value);
        index++;
    }

    private void MoveDown()
    {
        // The moved row gets the entry just before the first shown one. Example: poolAmount 5,
        // index 7, rows show entries 2 to 6, so the row gets entry 1 and index becomes 6.
        if (index - poolAmount - 1 < 0)
            return;
        Vector3 pos = Grid.transform.GetChild(0).localPosition;
        Grid.transform.GetChild(Grid.transform.childCount - 1).SetAsFirstSibling();
        var child = Grid.transform.GetChild(0);
        child.localPosition = new Vector3(0, pos.y + Grid.cellHeight);
        child.GetComponent<BarterItem>().Init(barterDataList[index - poolAmount - 1].Value);
        index--;
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        if (contentParams != null && contentParams.ContainsKey("target"))
        {
            // The value is unboxed directly as an int, so the caller must store an int under
            // "target".
            highlightId = (int)contentParams["target"];
        }
        Initialization();
        iTween.ScaleFrom(base.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        // A highlightId of 0 means no target; CloseWindow resets it to 0 so the next open starts
        // clean.
        if(highlightId != 0)
            StartCoroutine(HighlightItem(highlightId, GameDataType.Barter));
        UnixTime.OnServerTimeSync += RefreshTime;
    }
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        // Closing during the ScaleFrom animation would otherwise leave a reduced scale, which the
        // next ScaleFrom would treat as the final size.
        if (transform.localScale.x < 1)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        Stock.OnStockUpdate -= RefreshGoldCount;
        ClearObjects();
        findHighLightObject = null;
        highlightId = 0;
        UnixTime.OnServerTimeSync -= RefreshTime;
    }

    public IEnumerator HighlightItem(int itemID, GameDataType itemType)
    {
        // Waits 0.1 seconds after the shine starts before turning centering on and moving the grid
        // to the highlighted row.
        StartCoroutine(findHighLightObject.ShineItem());
        yield return new WaitForSeconds(0.1f);
        centerOnChild.enabled = true;
        centerOnChild.CenterOn(findHighLightObject.transform);
    }
}
