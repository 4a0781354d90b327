/// <summary>
/// Stock sids of the main resources, as the HUD buttons and purchase windows name them.
/// </summary>
public static class ResourceType
{
	public const int Exp = Stock.JAM_ENERGY;
	public const int Coins = Stock.COINS;
	public const int Gems = Stock.GEMS;
	public const int Energy = Stock.FANTASY;
}
