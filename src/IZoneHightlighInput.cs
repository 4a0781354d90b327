/// <summary>
/// Zone highlight input with calls to initialise, check input, and tear down.
/// </summary>
public interface IZoneHightlighInput
{
    void Init();
    void OnDestroy();
    void CheckInput();
}
