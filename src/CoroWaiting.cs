/*
 * Polls a WebRequestResult every WebRequestPost.WAIT seconds until its finish flag is set. It then
 * raises CoroEventComplete with that result and destroys this component, leaving its GameObject in
 * place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CoroWaiting : MonoBehaviour {

#region Callbacks
    public delegate void CoroutineComplete (WebRequestResult result);

    public event CoroutineComplete CoroEventComplete;

#endregion Callbacks
    public IEnumerator TrySentDataWebRequestCoro(WebRequestResult res) {
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
    
        OnCoroEventComplete(res);
    }

    

    #region EventHandles
    protected virtual void OnCoroEventComplete(WebRequestResult result)
    {
        var handler = CoroEventComplete;
        if (handler != null) handler(result);
        Destroy(this);
    }
    #endregion EventHandles
}
