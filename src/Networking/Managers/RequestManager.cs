/*
 * Keeps pending requests and routes each result back to its caller. StartRequest records the
 * callback under a new numeric id, gives the same id to a DefaultCoroRequestHandler that sends the
 * request, and subscribes to its completion. The completion handler finds the entry by id, stores
 * the result, runs the callback and removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Networking.Actions;
using Networking.Data;
using UnityEngine;

namespace Networking.Managers
{
    public class RequestManager
    {
        private static readonly RequestManager instance;

        static RequestManager()
        {
            instance = new RequestManager();
        }

        private RequestManager()
        {
            
        }

        public static RequestManager Instance
        {
            get
            {
            return instance;
            }
        }

        private List<RequestData> RequestList { get; set; }
        /// <summary>
        /// Static and only incremented, so ids run 1, 2, 3 and so on as strings for the life of the
        /// process.
        /// </summary>
        private static int CurId { get; set; }

        private void AddRequestToList(RequestComplete callback)
        {
            CurId++;
            // The list is created on the first request.
            if (RequestList == null)
                RequestList = new List<RequestData>();

            RequestData data = new RequestData()
            {
                Id = CurId.ToString(),
                RequestResult = null,
                Callback = callback,
            };
            RequestList.Add(data);
        }

        private void DeleteRequestFromList(RequestData requestData)
        {
            if (RequestList != null && RequestList.Contains(requestData)) 
                RequestList.Remove(requestData);
            else
            {
                Debug.LogWarning("Missing requestData with Id:" + requestData.Id);
            }
            
        }

        private RequestData GetRequestDataFromList(string id)
        {
            // Returns null when no entry has the id.
            return RequestList.FirstOrDefault(request => request.Id == id);
        }

        public void StartRequest(Dictionary<string, string> actionDic,IControllerData contrData, RequestComplete callback)
        {
            AddRequestToList(callback);
            // CurId was just incremented in AddRequestToList, so the handler's id equals the new
            // entry's id.
            DefaultCoroRequestHandler requestHandler = new DefaultCoroRequestHandler(CurId.ToString());
            requestHandler.StartWebRequest(actionDic, contrData);
            requestHandler.CoroEventComplete += CoroRequestHandlerOnCoroEventComplete;
        }

        private void CoroRequestHandlerOnCoroEventComplete(CoroHandlerResultData result)
        {
            RequestData req = GetRequestDataFromList(result.Id);
            req.RequestResult = result.Result;
            // The callback runs before removal, so the entry is still listed while it runs.
            req.Callback(req);
            DeleteRequestFromList(req);
        }
    }

    public class RequestData
    {
        public string Id { get; set; }
        public WebRequestResult RequestResult { get; set; }
        public RequestComplete Callback { get; set; }
    }
}
