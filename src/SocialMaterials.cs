/// <summary>
/// Stock sids of the materials the social side of the game spends.
/// </summary>
public enum SocialMaterials
{
	/// <summary>
	/// The energy ("fantasy") spent on feeding and clicks.
	/// </summary>
	Phantasy = Stock.FANTASY
}
