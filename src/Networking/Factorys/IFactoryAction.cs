using Networking.Actions;
using Networking.Data;

namespace Networking.Factorys
{
    /// <summary>
    /// Gives the action of one server controller that the controller data names.
    /// </summary>
    public interface IFactoryAction
    {
        IAction GetAction(IControllerData data);
    }
}
