/*
 * Result of one request; CoroWaiting polls finish, then passes the object on.
 */
using UnityEngine;

[System.Serializable]
public class WebRequestResult
{
    public int id;
    public string resultString;
    public bool finish;

}
