using Networking.Actions;
using Networking.Data;

namespace Networking.Builders
{
    /// <summary>
    /// Builds a server request for a unit from controller and action names and sends it.
    /// </summary>
    public interface IRequestBuilder
    {
        void CreateRequest(string controllerName, string actionName, Unit unit, IItemRequestData item, RequestComplete callback);
    }
}
