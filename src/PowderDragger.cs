/// <summary>
/// The gunpowder button on the treasure island: takes an explosive from the stock and puts it on
/// the map for the player to drag, as a stock item is placed.
/// </summary>
public static class PowderDragger
{
	/// <summary>
	/// The explosives counted by PowderController, in the order they are used.
	/// </summary>
	private static readonly int[] PowderSids = { 645, 651, 652 };

	public static void PutAndDragPowder()
	{
		foreach (int sid in PowderSids)
		{
			if (Stock.instance.CheckMaterial(sid, 1))
			{
				new PlaceStockItemCommand().Execute(sid);
				return;
			}
		}
	}
}
