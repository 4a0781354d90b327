/// <summary>
/// None and Ground share the value 0, so a zero value reads as both.
/// </summary>
public enum TerrainType
{
	None = 0,
	Ground = 0,
	Water = 1,
}
