/*
 * Shared data for production window entries; State is set only by subclass constructors, which fix
 * it to Available or Locked.
 */
using UnityEngine;

public abstract class ProductionWindowItemData : UIContainerInitData
{
    protected ProductionWindowItemData()
    {

    }

    public int Sid { get; set; }
    public int Fid { get; set; }
    public int Count { get; set; }
    public string Name { get; set; }
    public Sprite Ico { get; set; }
    public int RequiredLevel { get; set; }
    public int Order { get; set; }

    public ProductionWindowItemState State { get; protected set; }
}
