/// <summary>
/// Data for one friend slot: id, name, avatar link, reload time and energy.
/// </summary>
public class FriendDTO : UIContainerInitData
{
    public string FacebookId { get; set; }
    public string UserId { get; set; }
    public string Name { get; set; }
    public string AvatarLink { get; set; }
    public int RealoadTime { get; set; }
    public int EnergyCount { get; set; } 
}
