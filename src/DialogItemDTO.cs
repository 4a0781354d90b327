/// <summary>
/// Plain data for one bubble: the sprite resource path, the display name and the dialog text key.
/// </summary>
public class DialogItemDTO
{
    public string CharacterSpriteName { get; set; }
    public string CharacterName { get; set; }
    public string DialogText { get; set; }
}
