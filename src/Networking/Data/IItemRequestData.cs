namespace Networking.Data
{
    /// <summary>
    /// The item a request is about (DefaultItemRequestData carries its MId).
    /// </summary>
    public interface IItemRequestData
    {
    }
}
