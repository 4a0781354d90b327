/// <summary>
/// Tip information identified by a readable and writable sid.
/// </summary>
public interface ITipInfo
{
    int Sid { get; set; }
}
