/*
 * Material entry shown in a container cell; the free slot fills SlotId and ItemOrderInHut before
 * display.
 */
using UnityEngine;

public class BearWindowMaterialData : UIContainerInitData
{
    #region Public

    public BearWindowMaterialData() {}
    
    public int MaterialSid { get; set; }
    
    public int CraftTimePerItem { get; set; }
    
    public int ItemOrderInHut { get; set; }
    
    public int SlotId { get; set; }
    
    #endregion
}
