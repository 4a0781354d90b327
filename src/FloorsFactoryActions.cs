/*
 * Maps an action name to its IAction; "mkick" is the only name handled. Any other name, or
 * controller data of another type, is logged and ends in NotSupportedException.
 */
using System;
using Networking.Actions;
using Networking.Data;
using Networking.Factorys;
using UnityEngine;

public class FloorsFactoryActions : IFactoryAction
{
    public IAction GetAction(IControllerData data)
    {
        if (data is DefaultControllerData)
        {
            DefaultControllerData _data = data as DefaultControllerData;
            string actionName = _data.ActionName;
            switch (actionName)
            {
                case "mkick":
                    return new FloorMKickAction();
            }
            Debug.LogWarning("Missing IAction with action:" + actionName);
        }
        else
        {
            Debug.Log("Missing ControllerData implement");
        }

        throw new NotSupportedException();
    }

}
