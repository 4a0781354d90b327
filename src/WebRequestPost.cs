/*
 * Sends form-encoded POST requests to a fixed server and hands the response text back on Unity's
 * main thread. StartSocketWebRequest builds the body from a key-value dictionary plus an MD5 check
 * value, pid and index, and records a WebRequestResult. It then starts the asynchronous chain:
 * GetRequestStreamCallback writes the body, and GetResponseCallback reads the reply. Both steps
 * fill in the matching WebRequestResult and pass the text, or "Error" on failure, to the caller's
 * callback through MainThread.Call. The static constructor creates the MainThread GameObject this
 * relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public class WebRequestPost
{
    private const string URL = "http://d-mob1.api.example";
    public static System.Action<string> WebRequestCompleteAction;
    public static float WAIT = .1f;
    /// <summary>
    /// Indexed by request id: ids start at 0 and each request appends one entry, so entry n belongs
    /// to request n.
    /// </summary>
    private static readonly List<WebRequestResult> wrResultList;
    private const string MainThreadGameObjectName = "MainThread";
    public enum RouteType
    {
        Statistics = 0,
        Null = 1
    }

    static WebRequestPost()
    {
        wrResultList = new List<WebRequestResult>();

        // Created here so the main-thread dispatcher is set up before the first request is sent.
        var threadObj = new GameObject(MainThreadGameObjectName);
        var main = threadObj.AddComponent<MainThread>();
        main.Init();
    }

    /// <summary>
    /// curMaxID gives each request its list index, while curID is sent as the index field; both
    /// rise by one per request.
    /// </summary>
    private static int curMaxID = 0;
    static int curID = 0;

    public static WebRequestResult StartSocketWebRequest(Dictionary<string, string> dataDic, RouteType type = RouteType.Null, MainThread.Function callback = null)
    {
        var webRequest = (HttpWebRequest) WebRequest.Create(URL);
        var wObj = new WebRequestObject { workSocket = webRequest, id = curMaxID, Callback = callback };
        curMaxID++;
        curID++;
        
        // The dictionary is sent as JSON in the data field.
        var postDatatmp = $"data={DataPacker(dataDic)}";
        wObj.PostData.Append(postDatatmp);
        
        var md5StringDataPacket = ResultPacker(dataDic);
        var pidNow = (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        
        var crc = NetworkManager.instance.crcStringProp;
        // The check value is the MD5 of the crc string, the concatenated values and the current
        // seconds since 1970, so the same pid is sent alongside it.
        var finalUnicStamp = crc + md5StringDataPacket + pidNow;
        finalUnicStamp = Md5Sum(finalUnicStamp);
        wObj.PostData.Append("&crc=" + finalUnicStamp);
        wObj.PostData.Append("&pid=" + pidNow);
        wObj.PostData.Append("&index=" + curID);

        webRequest.Method = "POST";
        webRequest.ContentType = "application/x-www-form-urlencoded";

        if (md5StringDataPacket.Contains("costs"))
        {
            Debug.LogError(wObj.PostData.ToString());
        }
        if (type != RouteType.Statistics && dataDic["ctr"] != "sync" && dataDic["act"] != "push")
        {
            var log = wObj.PostData.ToString();
        }
        Debug.LogWarning("__________________________");
        Debug.LogWarning(wObj.PostData.ToString());
        
        // The returned object is filled in later from a worker thread; callers can poll finish and
        // resultString.
        var newWR = new WebRequestResult { id = wObj.id };
        wrResultList.Add(newWR);

        // The request stream is opened asynchronously, so the method returns before anything is
        // sent.
        webRequest.BeginGetRequestStream(GetRequestStreamCallback, wObj);
        return newWR;
    }

    public static string DecodeBaseString(string baseString)
    {
        var result = Convert.FromBase64String(baseString);
        var dataString = Encoding.UTF8.GetString(result);
        return dataString;
    }

    public static string EncodeBaseString(string baseString)
    {
        var inp = Encoding.UTF8.GetBytes(baseString);
        var valueBase64 = Convert.ToBase64String(inp);
        return valueBase64;
    }

    private static string DataPacker(Dictionary<string, string> dataDic)
    {
        return JsonConvert.SerializeObject(dataDic);
    }

    /// <summary>
    /// Joins values in dictionary order without separators; for example, ctr=user and act=actions
    /// give "useractions".
    /// </summary>
    private static  string ResultPacker(Dictionary<string, string> dataDic)
    {
        var result = new StringBuilder();
        foreach (var key in dataDic.Keys)
        {
            result.Append(dataDic[key]);
        }
        return result.ToString();
    }
    
    public class WebRequestCallBackResult
    {
        public int Id;
        public string ResultString;
        public override string ToString()
        {
            return ResultString;
        }
    }

    static void HandlerCallback(WebRequestObject wObj, string result)
    {
        var callback = wObj.Callback;
        var callbackResult = new WebRequestCallBackResult
        {
            Id = wObj.id,
            ResultString = result
        };

        // The callback runs through MainThread rather than on the worker thread that received the
        // response.
        if (callback != null) MainThread.Call(callback, callbackResult);
    }

    static void GetRequestStreamCallback(IAsyncResult asynchronousResult)
    {
        var wObj = (WebRequestObject)asynchronousResult.AsyncState;
        var request = wObj.workSocket;

        try
        {
            using (Stream postStream = request.EndGetRequestStream(asynchronousResult))
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(wObj.PostData.ToString());
                postStream.Write(byteArray, 0, byteArray.Length);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + ". Address to connect: " + request.Address);
            var id = wObj.id;
            // The entry is found by id, which matches the list position set when the request
            // started.
            var wr = wrResultList[id];
            wr.finish = true;
            wr.resultString = "ERROR";
            HandlerCallback(wObj, "Error");
            return;
        }
        // The response is requested only after the body has been fully written.
        request.BeginGetResponse(GetResponseCallback, wObj);
    }

    private static void GetResponseCallback(IAsyncResult result)
    {
        var wObj = (WebRequestObject)result.AsyncState;
        var request = wObj.workSocket;
        var id = wObj.id;

        try
        {
            using (var webResponse = (HttpWebResponse)request.EndGetResponse(result))
            {
                using (var stream = webResponse.GetResponseStream())
                {
                    using (var readStream = new StreamReader(stream))
                    {
                        string response = readStream.ReadToEnd();
                        if (id < wrResultList.Count)
                        {
                            var wr = wrResultList[id];
                            wr.finish = true;
                            wr.resultString = response;
                        }

                        HandlerCallback(wObj, response);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("exception:" + ex);
            Debug.Log("WebRequestError");
            var wr = wrResultList[id];
            wr.finish = true;
            wr.resultString = "ERROR";
            HandlerCallback(wObj, "Error");
        }
    }


    public static string Md5Sum(string strToEncrypt)
    {
        var ue = new UTF8Encoding();
        var bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        var md5 = new MD5CryptoServiceProvider();
        var hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        var hashString = hashBytes.Aggregate("", (current, t) => current + Convert.ToString(t, 16).PadLeft(2, '0'));

        // Each of the 16 hash bytes becomes two lowercase hex digits, so 10 becomes "0a" and the
        // result already has 32 characters.
        return hashString.PadLeft(32, '0');
    }
}
