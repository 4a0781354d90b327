/*
 * Carries the controller and action names of one request. The handler copies them into the request
 * fields, and ToString gives a tab-separated line for logs.
 */
using System.Text;
using Networking.Data;

public class DefaultControllerData : IControllerData
{
    public string ControllerName { get;set; }
    public string ActionName { get; set; }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("ControllerName:" + ControllerName);
        sb.Append("\tActionName:" + ActionName);
        return sb.ToString();
    }

    
}
