/*
 * Binds the bear hut window's widgets: the hut name, jam count, a fixed list of bear cards and one
 * shared materials panel that starts hidden. Initialize closes the panel and fills each card by
 * position, matching status by OrderInHut; the UpdateBearItem overloads refresh one card fully,
 * without status, or only its in-progress slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Bears;

public class BearWindowView : MonoBehaviour
{
    [SerializeField]
    private BearWindowMaterialsPanel _materialsPanel;

    [SerializeField]
    private BearWindowObserver _windowObserver;

    [SerializeField]
    private UILabel name;

    [SerializeField]
    private UILabel jamCount;

    [SerializeField]
    private List<BearWindowItem> bearItems;

    private void Awake()
    {
        NGUITools.SetActive(_materialsPanel.gameObject, false);
    }

    //---properties---

    public string HutName
    {
        set { name.text = value; }
    }

    public int JamCount
    {
        set { jamCount.text = value.ToString(); }
    }

    #region Initialization

    public void Initialize(BearWindowData data)
    {
        CloseMaterialPanel();
        
        for (int i = 0; i < bearItems.Count; i++)
        {
            var bearData = data.HutData.Bears[i];
            // A card with no status whose OrderInHut matches gets null.
            var bearStatusData = data.BearsStatusData.FirstOrDefault(sd => sd.OrderInHut == i);

            bearItems[i].Initialize(bearData, bearStatusData, i, _materialsPanel);
        }
    }

    public void UpdateBearItem(Bears.BearStatusData bearStatus, GameDataModel.BearData bearData)
    {
        bearItems[bearStatus.OrderInHut].Initialize(bearData, bearStatus, bearStatus.OrderInHut, _materialsPanel);
    }

    public void UpdateBearItem(GameDataModel.BearData bearData, int orderInHut)
    {
        bearItems[orderInHut].Initialize(bearData, null, orderInHut, _materialsPanel);
    }

    public void UpdateBearItem(Bears.BearStatusData bearStatus)
    {
        bearItems[bearStatus.OrderInHut].UpdateInProgressSlots();
    }

    #endregion

    public void PlayFeedEffect(int orderInHut)
    {
        // Finds the card by its own OrderInHut, not by list index. First throws if no card
        // matches, and the food flight starts at the jam counter.
        var currentBear = bearItems.First(b => b.OrderInHut == orderInHut);
        currentBear.PlayFeedEffect(jamCount.transform.position);
    }

    public bool IsAllBtnGlowsEnable
    {
        set { bearItems.ForEach(b=>b.IsFeedBtnGlowEnable = value); }
    }

    public void CloseMaterialPanel()
    {
        _materialsPanel.Close();
    }
}
