/*
 * A grid node that returns the items it holds as an array.
 */
namespace Core.Territory.AdditionalEffects
{
    public interface IGridNode
    {
        IGridItem[] GetItems();
    }

}
