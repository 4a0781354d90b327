/// <summary>
/// How collected treasure is shown, as the least count that gets a "+count" label
/// (TreasuresManager.InstantiateBonus' minItemCountForShowHUD; its default is 2).
/// </summary>
public static class TreasureInteractType
{
	/// <summary>
	/// Every piece is labelled, even a single one.
	/// </summary>
	public const int Discrete = 1;
}
