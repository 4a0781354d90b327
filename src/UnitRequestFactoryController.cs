/*
 * Picks the action factory for a controller name. Only "Floors" is known; any other name logs a
 * warning and returns null.
 */
using Networking.Factorys;
using UnityEngine;

public class UnitRequestFactoryController : IFactoryController
{
    public IFactoryAction CreateController(string controllerName)
    {

        switch (controllerName)
        {
            case "Floors":
                return new FloorsFactoryActions();
default:
                Debug.LogWarning("Missing Controller Implementaion with:" + controllerName);
                return null;
        }
    }
}
