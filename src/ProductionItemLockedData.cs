/// <summary>
/// Locked item data carrying the caption shown beside the required level.
/// </summary>
public class ProductionItemLockedData : ProductionWindowItemData
{
    public ProductionItemLockedData()
    {
        State = ProductionWindowItemState.Locked;
    }
    public string RequiredLevelText { get; set; }
}
