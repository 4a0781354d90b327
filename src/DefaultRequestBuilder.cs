/*
 * Builds and starts one request. The controller name picks an action factory, and the action name
 * picks an action. The action turns the controller data, item and unit into a field dictionary,
 * which RequestManager sends before calling back.
 */
using Networking.Actions;
using Networking.Builders;
using Networking.Data;
using Networking.Managers;

public class DefaultRequestBuilder : IRequestBuilder
{
    public void CreateRequest(string controllerName, string actionName, Unit unit, IItemRequestData item,
        RequestComplete callback)
    {
        var factory = new UnitRequestFactoryController();
        var iFactory = factory.CreateController(controllerName);
        IControllerData contrData = new DefaultControllerData()
        {
            ActionName = actionName,
            ControllerName = controllerName
        };
        IAction action = iFactory.GetAction(contrData);
        var requstData = action.Request(contrData,item,unit);
            
        RequestManager.Instance.StartRequest(requstData,contrData, callback);
    }
}
