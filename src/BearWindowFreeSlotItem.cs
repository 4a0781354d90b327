/*
 * Free mining slot view: clicking it opens or closes the shared materials panel and asks, through
 * the observer, for the materials of the panel's current page. Each request is an event that
 * carries a callback, and the answer comes back into InitializePool, which tags each material with
 * this slot's id and hut order before giving it to the panel. Hungry-bear and material-highlight
 * broadcasts reach every free slot, so each handler first checks that the hut order and slot id
 * are its own. SubscribeEvents must run before Initialize, or the page-count request has no
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BearWindowFreeSlotItem : BearWindowSlotItem, IPanelTargetItem
{
    [SerializeField]
    private GameObject _glow;

    [SerializeField]
    private GameObject _plus;

    private BearWindowMaterialsPanel _materialsPanel;
    private MaterialsPanelPositionComponent _materialsPanelPositionComponent;
    /// <summary>
    /// SlotClick reads this to choose between opening and closing the panel; only SetSelect and
    /// ClearSelect change it.
    /// </summary>
    private bool IsSelected;

    #region Public

    public event Action<int, int,Action<List<BearWindowMaterialData>[]>> MaterialsRequired;
    public event Action<int, int> FreeSlotClicked;
    public event Action<int, Action<int>> TotalPagesRequired;
    public event Action<int, int,Action<List<BearWindowMaterialData>[]>> PageWithMaterialRequired;
    
    public override void Initialize(BearMaterialsPanelInfo materialsPanelInfo, Bears.BearMiningSlot slotData, int orderInHut)
    {
        base.Initialize(materialsPanelInfo, slotData, orderInHut);

        _materialsPanel = materialsPanelInfo.Panel;
        _materialsPanelPositionComponent = materialsPanelInfo.GlobalPositionComponent;

        // A ?. invoke does nothing without a subscriber, so _materialsPanel.Initialize only runs
        // if SubscribeEvents has already wired this slot to the observer.
        TotalPagesRequired?.Invoke(_materialsPanel.ItemsPerContainer, (int totalPages) =>
        {
            _materialsPanel.Initialize(totalPages);
        });
    }

    public override void SubscribeEvents()
    {
        _bearWindowObserver.SubscribeFreeSlot(this);
        _bearWindowObserver.BearHunrgy += OnBearHungry;
        _bearWindowObserver.HiglightMaterialItem += FirePageWithMaterialRequired;
    }

    public override void UnsubscribeEvents()
    {
        _bearWindowObserver.UnsubscribeFreeSlot(this);
        _bearWindowObserver.BearHunrgy -= OnBearHungry;
        _bearWindowObserver.HiglightMaterialItem -= FirePageWithMaterialRequired;
    }
    
    #endregion

    public void SlotClick()
    {
        if (!IsSelected)
        {
            _materialsPanel.Open(this, _materialsPanelPositionComponent, transform.position);
        }
        else
        {
            _materialsPanel.Close();
        }

        // The click is reported on both paths, and the current page's materials are requested
        // again whether the panel was just opened or just closed.
        FreeSlotClicked?.Invoke(_slotData.Id, _orderInHut);
        FireMaterialRequired();
    }
    
    public void ClearSelect()
    {
        IsSelected = false;
        NGUITools.SetActive(_glow, false);
        NGUITools.SetActive(_plus, true);
    }
    
    public void SetSelect()
    {
        IsSelected = true;
        NGUITools.SetActive(_glow, true);
        NGUITools.SetActive(_plus, false);
    }

    private void OnBearHungry(int orderInHut, int slotId)
    {
        if (_slotData == null)
        {
            return;
        }
        
        if (_slotData.Id == slotId && _orderInHut == orderInHut)
        {
            var text = Lang.localeDictionary["flash:1518429416342"];
            var index = transform.parent.GetSiblingIndex();;
            var postion  = transform.position;
            // Shifts the floating text left by 0.2 per sibling index, e.g. a parent at sibling
            // index 3 starts the text 0.6 units left of the slot.
            postion.x -= 0.2f * index;
            var white = Color.red;
            var black = Color.black;
            HUDText.PutTextOnGUIFly(text, transform, postion, white, black, 1000);
        }
    }

    private void SetPage(int page)
    {
        _materialsPanel.SetPage(page);
        FireMaterialRequired();
    }

    private void FireMaterialRequired()
    {
        MaterialsRequired?.Invoke(_materialsPanel.CurrentPage, _materialsPanel.ItemsPerContainer, InitializePool);
    }

    private void FirePageWithMaterialRequired(int orderInHut, int slotId, int materialSid)
    {
        if (_slotData == null)
        {
            return;
        }
        
        if (_orderInHut == orderInHut && slotId == _slotData.Id)
        {
            PageWithMaterialRequired?.Invoke(materialSid, _materialsPanel.ItemsPerContainer, data =>
            {
                // The pool is filled before HighlightItem so that the material being highlighted
                // is already among the panel's filled cells when it is searched.
                _materialsPanel.Open(this, _materialsPanelPositionComponent, transform.position);
                InitializePool(data);
                _materialsPanel.HighlightItem(materialSid);
            });
        }
    } 
    
    private void InitializePool(List<BearWindowMaterialData>[] data)
    {
        var orederingData = new List<UIContainerInitData>[3];
        for (var i = 0; i < data.Length; i++)
        {
            orederingData[i] = new List<UIContainerInitData>();
            data[i].ForEach(d =>
            {
                // Entries whose MaterialSid is 0 stay untagged; every other entry gets this slot's
                // id and hut order, which the grid item reports back when it is chosen.
                if (d.MaterialSid != 0)
                {
                    d.SlotId = _slotData.Id;
                    d.ItemOrderInHut = _orderInHut;
                }
            });
            
            orederingData[i] = data[i].Cast<UIContainerInitData>().ToList();
        }
        
        _materialsPanel.InitializePool(orederingData);
    }
}
