using System.Collections.Generic;
using Networking.Data;

namespace Networking.Actions
{
    /// <summary>
    /// One server action: builds the request fields for a unit and an item.
    /// </summary>
    public interface IAction
    {
        Dictionary<string, string> Request(IControllerData controllerData, IItemRequestData requestData, Unit unit);
    }
}
