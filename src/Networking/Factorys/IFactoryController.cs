namespace Networking.Factorys
{
    /// <summary>
    /// Gives the action factory of a server controller by its name.
    /// </summary>
    public interface IFactoryController
    {
        IFactoryAction CreateController(string controllerName);
    }
}
