/*
 * Holds the state of one HTTP request: callback, HttpWebRequest, id and a post-data buffer.
 * PostData creates the StringBuilder on first access and returns the same one afterwards.
 */
using System;
using System.Net;
using System.Text;

[System.Serializable]
public class WebRequestObject {

    public MainThread.Function Callback;
    private StringBuilder postData;
    public HttpWebRequest workSocket;
    public int id;

    public WebRequestObject()
    {

    }

    public StringBuilder PostData
    {
        get
        {
            if (postData == null)
            {
                postData = new StringBuilder();
                return postData;
            }
            return postData;
        }
    }
}
