/// <summary>
/// The player's hero as the tutorial knows it.
/// </summary>
public static class HeroPersonality
{
	/// <summary>
	/// Sid, the hero the tutorial starts with, before a look (Male/Female) has been chosen in
	/// ChoosePersonageWindow.
	/// </summary>
	public const HeroType Sid = HeroType.Default;
}
