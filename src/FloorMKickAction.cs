/*
 * Turns an "mkick" request into its field dictionary. It checks the controller data type, fills an
 * MkickData from RequestDataManager and the item's MId, and flattens it using the server key
 * names. If either type check fails, it logs a warning and returns null instead of a dictionary.
 */
using System.Collections.Generic;
using Networking.Actions;
using Networking.Data;
using Networking.Managers;
using UnityEngine;

public class FloorMKickAction : IAction
{
    public IActionData ActionData;

    Dictionary<string, string> IAction.Request(IControllerData controllerData,IItemRequestData requestData, Unit unit)
    {

        var contrData = controllerData;
        if (contrData is DefaultControllerData)
        {
            var actionDataDic = GetActionData(requestData, unit);
            return actionDataDic;
        }
        else
        {
            Debug.LogWarning("controllerData is not DefaultControllerData");
            return null;
        }
        
    }

    /// <summary>
    /// The unit supplies the replace id and sid; a unit without a replace object gives an empty id
    /// rather than failing.
    /// </summary>
    private static Dictionary<string, string> GetActionData(IItemRequestData requestData, Unit unit)
    {
        if (requestData is DefaultItemRequestData)
        {
            var _item = (DefaultItemRequestData)requestData;
            var actionData = new MkickData()
            {
                UId = RequestDataManager.Instance.UserId,
                Id = RequestDataManager.Instance.GetReplaceId(unit),
                SId = RequestDataManager.Instance.GetSidId(unit),
                WId = RequestDataManager.Instance.WorldId,
                MId = _item.MId
            };
            // Cast to the interface because MkickData implements GetDictionary explicitly.
            return ((IActionData)actionData).GetDictionary();
        }
        else
        {
            Debug.LogWarning("requestData is not DefaultItemRequestData");
            return null;
        }

    }
}
