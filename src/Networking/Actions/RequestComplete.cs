using Networking.Managers;

namespace Networking.Actions
{
    /// <summary>
    /// Called by RequestManager with the finished request and its result.
    /// </summary>
    public delegate void RequestComplete(RequestData requestData);
}
