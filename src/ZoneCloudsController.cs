/*
 * Passes a zone's sid to its ZoneView and, when asked to disable the clouds, fades and destroys
 * that view.
 */
using UnityEngine;

public class ZoneCloudsController : MonoBehaviour
{
    [SerializeField]
    private ZoneView _zoneView;
    

    public void Initialize(int zoneSid)
    {
        _zoneView.InitHighlighter(zoneSid);
    }
    
    public void DisableClouds()
    {
        _zoneView.DestroyObject();
    }
}
