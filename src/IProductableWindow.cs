/// <summary>
/// A window listing production items by key, with their count and its scroll view.
/// </summary>
public interface IProductableWindow
{
    IPressableItem ProdItem(int key);
    int ProdItemsCount { get; }
    UIScrollView ScrollView { get; }
}
