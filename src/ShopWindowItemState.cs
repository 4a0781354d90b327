/// <summary>
/// States a shop window item can show; None is the default.
/// </summary>
public enum ShopWindowItemState {
    None,
    Buy,
    Find,
    Bought,
    Golden,
    Locked
}
