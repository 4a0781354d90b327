/// <summary>
/// Hero kinds with explicit codes: Default is 0, Male is 6 and Female is 311.
/// </summary>
public enum HeroType
{
	Default = 0,
	Male = 6,
	Female = 311,
}
