/*
 * Pages a list of item data. GetItems returns one page's slice, FindItem reports the page holding
 * a sid, and UpdateItem replaces an entry with the same sid. The caller's list object is stored
 * directly, so the model and the caller share later changes.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class ProductionWindowPoolModel
{
    private List<ProductionWindowItemData> _all;
    private int _countPerPage;

    public ProductionWindowPoolModel(List<ProductionWindowItemData> itemsData, int countPerPage)
    {
        _all = itemsData;
        _countPerPage = countPerPage;
    }

    public ProductionWindowItemData UpdateItem(ProductionWindowItemData item)
    {
        // The sid must already be present: FindIndex returns -1 otherwise, and the indexer throws.
        _all[_all.FindIndex(i => i.Sid == item.Sid)] = item;
        return item;
    }

    public List<ProductionWindowItemData> GetItems(int pageNum)
    {
        // 17 items at 8 per page give 3 pages; page 2 returns 1 item and page 3 returns an empty
        // list.
        var countOfPages = Mathf.CeilToInt(_all.Count/(float) _countPerPage);

        if (pageNum < 0 || pageNum >= countOfPages)
        {
            return new List<ProductionWindowItemData>();
        }

        var items = _all.Skip(pageNum*_countPerPage).Take(_countPerPage).ToList();
        return items;
    }

    public bool FindItem(int targetSid, out int pageNum)
    {
        pageNum = 0;
        var index = _all.FindIndex(item => item.Sid == targetSid);

        if (index < 0)
        {
            return false;
        }

        if (_countPerPage > 0)
        {
            // Index 9 with 8 per page falls on page 1; the guard avoids dividing by zero.
            pageNum = Mathf.FloorToInt(index/_countPerPage);
        }
        else
        {
            pageNum = 0;
        }

        return true;
    }

    public int GetTotalCount()
    {
        return _all.Count;
    }
}
