/*
 * An object that reacts to wind through MakeWind.
 */
namespace Core.Territory.AdditionalEffects
{
	public interface IWindIObject
	{
		void MakeWind();
	}
}
