/*
 * Holds the MId of an item request, read by FloorMKickAction and RequestDataManager.GetMid.
 */
using Networking.Data;

public class DefaultItemRequestData : IItemRequestData
{
    public string MId { get; set; }
}
