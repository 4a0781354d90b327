public enum WalkState
{
	/// <summary>
	/// Stay is 0, the value an unset field holds.
	/// </summary>
	Stay,
	// обычная ходьба
	Walk,
	WalkWithSack,       // ходьба с мешком яблок
	WalkNCarry,         // ходьба с мешком материалов
	WalkCustom,
	// необычная ходьба (не нужно трогать)
	Run,
	AwayRun,
	PathNotFound
}
