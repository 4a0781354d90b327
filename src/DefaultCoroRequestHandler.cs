/*
 * Sends one request through WebRequestPost and reports its result tagged with the id given at
 * construction. StartWebRequest adds the action and controller names to the field dictionary,
 * starts the request, and hands the returned result to a new CoroWaiting. When CoroWaiting sees
 * the result as finished, the result is wrapped with the id and passed to CoroEventComplete.
 */
using System.Collections.Generic;
using Networking.Data;
using Networking.Handlers;
using Networking.Managers;
using UnityEngine;

public class DefaultCoroRequestHandler : ICoroRequestHandler
{
    public delegate void DefaultCoroRequestHandlerComplete(CoroHandlerResultData result);

    public event DefaultCoroRequestHandlerComplete CoroEventComplete;

    private readonly string _id;

    public DefaultCoroRequestHandler(string id)
    {
        _id = id;
    }

    public void StartWebRequest(Dictionary<string, string> actionDic,
        IControllerData controllerData)
    {
        // The names are added to the caller's dictionary itself, not a copy, so Add throws if it
        // already holds those keys.
        var dataDic = actionDic;
        var contrData = controllerData as DefaultControllerData;
        if (contrData != null)
        {
            dataDic.Add(ServerFieldsManager.Instance.ActionName, contrData.ActionName);
            dataDic.Add(ServerFieldsManager.Instance.ControllerName, contrData.ControllerName);

            WebRequestResult wrr = WebRequestPost.StartSocketWebRequest(dataDic, WebRequestPost.RouteType.Null);
            // CoroWaiting is a component, so it needs a GameObject to run its coroutine.
            GameObject obj = new GameObject();
            CoroWaiting cw = obj.AddComponent<CoroWaiting>();
            var coro = cw.TrySentDataWebRequestCoro(wrr);
            cw.StartCoroutine(coro);
            cw.CoroEventComplete += CoroWaitingOnCoroEventComplete;
        }
        else
        {
            Debug.LogWarning("controllerData is not DefaultControllerData");
        }

    }

#region ActionCallback

    /// <summary>
    /// The stored id lets RequestManager match this result to its pending entry.
    /// </summary>
    private void CoroWaitingOnCoroEventComplete(WebRequestResult result)
    {
        Debug.Log("CoroWaitingOnCoroEventComplete result:"+result);
         CoroHandlerResultData data = new CoroHandlerResultData ()
            {
                Id = _id,
                Result = result
            };

            OnCoroEventComplete(data);
    }

    protected virtual void OnCoroEventComplete(CoroHandlerResultData result)
    {
        
        var handler = CoroEventComplete;
        if (handler != null) handler(result);
    }
#endregion ActionCallback
}

public class CoroHandlerResultData
{
    public string Id { get; set; }
    public WebRequestResult Result { get; set; }
}
