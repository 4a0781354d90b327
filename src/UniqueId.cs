namespace ApplicationConsts
{
	/// <summary>
	/// Stock sids of the resources shown on the top panel (its counters use the same numbers as
	/// their animation ids).
	/// </summary>
	public static class UniqueId
	{
		public const int Exp = Stock.EXP;
		public const int Coins = Stock.COINS;
		public const int Cash = Stock.GEMS;
		public const int Energy = Stock.FANTASY;
		public const int JamEnergy = Stock.JAM_ENERGY;
	}
}
