/// <summary>
/// A container that can check for an item by sid and highlight it.
/// </summary>
public abstract class UIContainerHighlightable : UIContainer
{
    public abstract bool ContainsItem(int sid);
    public abstract void HightlightItem(int sid);
}
