/// <summary>
/// Тип бана, назначается только на сервере, получения обновлений не подразумевается
/// </summary>
public enum BanType
{
	/// <summary>
	/// Explicit values 0 to 4; NO_BAN at 0 is what an unset field holds.
	/// </summary>
	NO_BAN             = 0,		//нет бана
	TIME_REWIND_BAN    = 1, 	//временной бан ( перевод времени назад )
	PAYMENTS_CRACK_BAN = 2,	    //бан за перехват платежей
	REPAIR_BAN         = 3,	    //бан после восстановления
    SAVE_REPAIR        = 4	    // сохранение во время восстановления
}
