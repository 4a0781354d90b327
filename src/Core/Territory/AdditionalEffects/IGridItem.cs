/*
 * A grid item that can be used through UseItem.
 */
namespace Core.Territory.AdditionalEffects
{
	public interface IGridItem
	{
		void UseItem();
	}
}
