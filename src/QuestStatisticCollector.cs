/*
 * Reports each completed quest to the server while collection is on. Initialize subscribes to
 * QuestManager.OnQuestComplete and turns collection on. Each event builds a sync/quest request
 * with the user id, the quest id and the mission data as JSON, and sends it. The reply's error
 * field is then read, and a reply that cannot be parsed is logged.
 */
using System.Collections.Generic;
using CustomLogger;
using LitJson;

public class QuestStatisticCollector : IStatisticCollector
{
    private const string controller = "sync";

    private const string action = "quest";

    private bool needCollect;

    public void Initialize()
    {
        PrepareObserveQuests();
    }

    private void PrepareObserveQuests()
    {
        // An anonymous lambda cannot be removed later, so StopCollect works only through the
        // needCollect flag.
        QuestManager.OnQuestComplete += (sender , args) => { OnQuestComplete(args); };
        StartCollect();
    }

    private void OnQuestComplete(QuestEventArgs questArgs)
    {
        if (!needCollect)
        {
            return;
        }

        Dictionary < string , string > requestData = GenerateRequest(questArgs);
        SendData(requestData);
    }

    private static Dictionary < string , string > GenerateRequest(QuestEventArgs questArgs)
    {
        Dictionary < string , string > requestData = new Dictionary < string , string >
        {
            { "ctr" , controller },
            { "act" , action } ,
            { "uID" , UserManager.instance.userID },
            { "qID" , questArgs.QuestID.ToString() } ,
            { "qData" , JsonMapper.ToJson(questArgs.missionData) }
        };

        return requestData;
    }

    private void SendData(Dictionary < string , string > requestData)
    {
        WebRequestPost.StartSocketWebRequest(requestData, WebRequestPost.RouteType.Null, SendWaitAnswer);
    }

    private void SendWaitAnswer(object obj)
    {
        WebRequestPost.WebRequestCallBackResult result = (WebRequestPost.WebRequestCallBackResult)obj;
        string answer = result.ResultString;

        ParseAnswerData(answer);
    }

    private void ParseAnswerData(string answer)
    {
        // Invalid JSON or a failed lookup of the error field ends up in the catch, which logs the
        // raw answer.
        try
        {
            JsonData data = JsonMapper.ToObject(answer);
            string error = data["error"].ToString();
            bool hasError = error != "0";
        }
        catch
        {
            DebugLogger.Error(this , "Error\n" + answer , LogColor.magenta);
        }
    }

    public void StartCollect()
    {
        needCollect = true;
    }

    public void StopCollect()
    {
        needCollect = false;
    }
}
