/// <summary>
/// State of a production window item: none, available or locked.
/// </summary>
public enum ProductionWindowItemState
{
    None,
    Available,
    Locked
}
