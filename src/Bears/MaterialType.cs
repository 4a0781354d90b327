namespace Bears
{
	/// <summary>
	/// Stock sids of the materials the bears' windows count.
	/// </summary>
	public static class MaterialType
	{
		public const int JAM = Stock.JAM_ENERGY;
	}
}
