/// <summary>
/// Старые константные сиды сокровищницы
/// </summary>
public enum StockConstantSid
{
	/// <summary>
	/// Not in numeric order: GUEST_ACTIONS is 180 but sits before JAM_ENERGY, which is 5.
	/// </summary>
	EXP          = 1,
	COINS        = 2,
	GEMS         = 3,
	FANTASY      = 4,
	GUEST_ACTIONS = 180,
	JAM_ENERGY   = 5,
	WATER        = 100,
    MANURE       = 109,
	HUT          = 90,
    AD           = 359
}
