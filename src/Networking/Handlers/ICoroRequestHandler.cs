using System.Collections.Generic;
using Networking.Data;

namespace Networking.Handlers
{
    /// <summary>
    /// Sends the request fields to the server and waits for the answer in a coroutine.
    /// </summary>
    public interface ICoroRequestHandler
    {
        void StartWebRequest(Dictionary<string, string> actionDic, IControllerData controllerData);
    }
}
