namespace Networking.Data
{
    /// <summary>
    /// Names the server controller and action of a request; DefaultControllerData carries them.
    /// </summary>
    public interface IControllerData
    {
    }
}
