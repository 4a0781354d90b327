/// <summary>
/// Состояние игры
/// </summary>
public enum WorldState
{
	/// <summary>
	/// The values skip 3 and TREASURE_WORLD is 4, so they are not indices.
	/// </summary>
	MAIN_WORLD         = 0,	// нормальный режим игры
	FRIEND_WORLD       = 1, // мироздание фрэнда
	TUTORIAL           = 2, // обучения
	TREASURE_WORLD     = 4 // поиск сокровищ
}
