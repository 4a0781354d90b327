/// <summary>
/// Item data whose constructor fixes the state to Available.
/// </summary>
public class ProductionItemAvailableData : ProductionWindowItemData
{
    public ProductionItemAvailableData()
    {
        State = ProductionWindowItemState.Available;
    }
}
