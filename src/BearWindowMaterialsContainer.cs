/*
 * Page of four material cells. Initialize clears every glow, fills the first cells from the data
 * and greys out the rest. ContainsItem and HightlightItem search only the filled cells. Awake
 * connects each cell to the observer, so choosing a cell is relayed as SlotFilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BearWindowMaterialsContainer : UIContainerHighlightable
{
    #region Private

    [SerializeField]
    private BearWindowObserver _bearWindowObserver;

    [SerializeField]
    private List<BearWindowMaterialGridItem> materialItems;

    /// <summary>
    /// Number of cells filled by the last Initialize.
    /// </summary>
    private int _activeCount;

    #endregion

    #region Public

    public override int ItemsPerContainer => 4;
    #endregion

    #region Unity

    private void Awake()
    {
        foreach (var materialItem in materialItems)
        {
            _bearWindowObserver.SubscribeMaterialItem(materialItem);
        }
    }
    
    #endregion
    
    public override void Initialize(List<UIContainerInitData> data)
    {
        materialItems.ForEach(m=> m.IsGlowEnable = false);
        var materials = data.Cast<BearWindowMaterialData>().ToArray();
        _activeCount = data.Count;
        for (var i = 0; i < data.Count; i++)
        {
            materialItems[i].Initialize(materials[i]);
        }
        
        // Walks back from the last cell. With 2 entries, cells 3 and 2 become inactive, and cells
        // 0 and 1 keep their material.
        for (var i = ItemsPerContainer - 1; i >= data.Count ; i--)
        {
            materialItems[i].SetInactiveState();
        }
    }
    
    public override bool ContainsItem(int sid)
    {
        // An inactive cell keeps the MaterialSid of its last fill, so only the filled cells are searched.
        var any = materialItems.Take(_activeCount).Any(item => item.MaterialSid == sid);
        return any;
    }

    public override void HightlightItem(int sid)
    {
        BearWindowMaterialGridItem item = materialItems.Take(_activeCount).FirstOrDefault(i => i.MaterialSid == sid);
        
        if (item == null)
        {
            // Throws ArgumentException when the sid is not among the filled cells; the glow is set
            // only on a match.
            throw new ArgumentException("Current container doesn`t contains item with such SID. Your item sid: " + sid);
        }

        item.IsGlowEnable = true;
    }
}
