/*
 * Sends a periodic online ping for this device to the server. Once started, a coroutine counts a
 * timer down one second at a time and sends the request when it reaches zero. It waits for the
 * request to finish and then starts the countdown again from 300 seconds, or from 60 after an
 * ERROR reply. Pausing records the time, and the first server time sync after resuming takes the
 * time spent away off the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class OnlineStatistics : MonoBehaviour
{
    private const int DefaultTime = 300;
    private bool _isStarted;
    private int _lastPauseTime;
    private Dictionary < string , string > _requestOnline;
    /// <summary>
    /// Seconds left before the next ping; SendOnlineWebRequestCoro lowers it by one each second.
    /// </summary>
    private int _timeLeft = DefaultTime;

    /// <summary>
    /// Later calls are ignored once the loop has begun.
    /// </summary>
    public void StartSaveStatistics()
    {
        if (_isStarted)
        {
            return;
        }

        StartCheckOnline();
    }

    private void StartCheckOnline()
    {
        _isStarted = true;
        // The request fields are fixed when the loop starts and reused for every ping.
        _requestOnline = new Dictionary < string , string >
        {
            { "ctr" , "user" },
            { "act" , "online" },
            { "uID" , SystemInfo.deviceUniqueIdentifier } ,
            { "platform" , StatisticsCollector.GetPlatform() }
        };

        StartCoroutine(SendOnlineWebRequestCoro());
    }

    private IEnumerator SendOnlineWebRequestCoro()
    {
        while (_timeLeft > 0)
        {
            yield return new WaitForSeconds(1);
            _timeLeft --;
        }

        OnlineUserWebRequest();
        _timeLeft = DefaultTime;
    }

    private void OnlineUserWebRequest()
    {
        WebRequestResult res =
            WebRequestPost.StartSocketWebRequest(_requestOnline, WebRequestPost.RouteType.Null);
        StartCoroutine(WaitWebRequestCoro(res));
    }

    private IEnumerator WaitWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }

        WebRequestPost_RequestComplete(null, res);
    }

    private void WebRequestPost_RequestComplete(object sender, WebRequestResult e)
    {
        // A reply of exactly ERROR retries after 60 s; any other reply waits the full 300.
        _timeLeft = e.resultString == "ERROR" ? 60 : DefaultTime;

        StartCoroutine(SendOnlineWebRequestCoro());
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _lastPauseTime = UnixTime.instance.GetNowTime();
            UnixTime.OnServerTimeSync -= LoadDifference;
        }
        else
        {
            // Subscribing only on resume means the pause is counted once, on the first sync after
            // returning; LoadDifference then unsubscribes itself.
            UnixTime.OnServerTimeSync += LoadDifference;
        }
    }

    private void LoadDifference()
    {
        int currentTime = UnixTime.instance.GetNowTime();
        int difference = currentTime - _lastPauseTime;

        if (difference > 0)
        {
            // Clamped at 1 so the ping still goes out one second later; e.g. 120 s left and 500 s
            // away gives 1.
            _timeLeft = Mathf.Max(1, _timeLeft - difference);
        }
        else
        {
            _lastPauseTime = UnixTime.instance.GetNowTime();
        }

        UnixTime.OnServerTimeSync -= LoadDifference;
    }
}
