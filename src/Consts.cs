/// <summary>
/// Fixed names: the editor menu items and the game JSON's file name (Names), and the keys of the
/// game and actions JSON the parsers read (JSON). Each key constant holds the key its name spells.
/// </summary>
public static class Consts
{
	public static class Names
	{
		public const string LOAD_DATA = "Load data";
		public const string TEST = "Test";
		/// <summary>
		/// Resources "dataJSON/game".
		/// </summary>
		public const string JSON_NAME_GAME = "game";
	}

	public static class JSON
	{
		// Sections
		public const string ACTIONS = "actions";
		public const string STORAGE = "storage";

		// Common entry keys
		public const string ENABLED = "enabled";
		public const string TYPE = "type";
		public const string LEVEL = "level";
		public const string LEVELS = "levels";
		public const string ORDER = "order";
		public const string TITLE = "title";
		public const string DESCRIPTION = "description";
		public const string VIEW = "view";
		public const string PREVIEW = "preview";
		public const string BACKVIEW = "backview";
		public const string VISIBLE = "visible";
		public const string MARKET = "market";
		public const string NEW = "new";
		public const string PRICE = "price";
		public const string REQUIRE = "require";
		public const string OUT = "out";
		public const string OUTS = "outs";
		public const string SPEEDUP = "speedup";
		public const string TREASURE = "treasure";
		public const string TIME = "time";
		public const string DURATION = "duration";
		public const string COUNT = "count";
		public const string ITEMS = "items";
		public const string MATERIAL = "material";
		public const string QUEST = "quest";
		public const string LEVEL_TIME = "levelTime";
		public const string MAX_CAPACITY = "maxCapacity";

		// Values of "type"
		public const string TYPE_PLANT_STRING = "Plant";
		public const string TYPE_PERSONAGE = "Personage";
		public const string TYPE_TRADES = "Trades";

		// Sales, promos and big sales (actions JSON) and the money offers
		public const string UNLOCK = "unlock";
		public const string LEVEL_TO = "levelTo";
		public const string SOCIAL = "social";
		public const string PAY = "pay";
		public const string MORE = "more";
		public const string IMAGE = "image";
		public const string PICTURE = "picture";
		public const string EXTRA = "extra";
		public const string IORDER = "iorder";
		public const string MAX_COUNT = "maxCount";
		public const string PO = "po";
		public const string PN = "pn";
		public const string DATE_FROM = "dateFrom";
		public const string DATE_TO = "dateTo";
		public const string CLEVEL = "clevel";

		// Orders
		public const string FROM = "from";
		public const string TO = "to";
		public const string M_ENERGY = "mEnergy";
		public const string COEF_EXP = "coefExp";
		public const string COEF_CENT = "coefCent";
		public const string DIFFICULT = "difficult";

		// Pinata
		public const string TIME_TO_NEW = "timeToNew";
		public const string SLIDES_COUNT = "slidesCount";
		public const string SLIDES_BEFORE_PRIZE = "slidesBeforePrize";
	}
}
