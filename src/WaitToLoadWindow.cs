/*
 * Waiting window that shows its cancel button only after it has been open for ten seconds.
 * OpenWindow schedules EnableCancelButton with Invoke, and CloseWindow cancels that pending call
 * and hides the button again, so each opening starts over with the button hidden.
 */
using System.Collections;
using UnityEngine;

public class WaitToLoadWindow : Window
{
    private static WaitToLoadWindow _instance;

    [SerializeField] private UILabel title;
    [SerializeField] private UILabel cancelLabel;
    [SerializeField] private GameObject cancelButton;

    private readonly float _waitTime = 10.0f;

    private string temp = string.Empty;

    public static WaitToLoadWindow instance
    {
        // Found by a scene search on first access and cached after that.
        get { return _instance ?? (_instance = FindObjectOfType<WaitToLoadWindow>()); }
    }

    private void Start()
    {
        title.text = Lang.localeDictionary["flash:1482426331044"];
        cancelLabel.text = Lang.localeDictionary["flash:1396963190624"];
    }

    private void EnableCancelButton()
    {
        NGUITools.SetActive(cancelButton, true);
    }

    public void OnStopClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        CloseWindow(false);
    }
	
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // _waitTime is in seconds, so the button appears ten seconds after opening.
        Invoke("EnableCancelButton", _waitTime);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        CancelInvoke("EnableCancelButton");
        NGUITools.SetActive(cancelButton, false);
    }
}
