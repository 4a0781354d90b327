/*
 * Window shown while the server cannot be reached. It closes itself when server time syncs; the
 * handler is added in Start and removed in OnDestroy. The retry button closes the window and, half
 * a second later, checks the server again. In the pre-game scene a successful check restarts asset
 * bundle loading.
 */
using UnityEngine;

public class NoInternetWindow : Window
{
    [SerializeField] private UILabel message;
    [SerializeField] private UILabel updateLabel;

    private void Start()
    {
        updateLabel.text = Lang.localeDictionary["flash:1494577408151"];
        message.text = Lang.localeDictionary["flash:1494577470863"];
        UnixTime.OnServerTimeSync += OnSync;
    }

    private void OnDestroy()
    {
        UnixTime.OnServerTimeSync -= OnSync;
    }

    private void OnSync()
    {
        CloseWindow();
    }

    public void CheckInternet()
    {
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySingle("Click");
        CloseWindow();
        // Invoke looks the method up by name, so renaming WaitCheckInternet breaks this call
        // without a compile error.
        Invoke("WaitCheckInternet", 0.5f);
    }

    private void WaitCheckInternet()
    {
        bool hasInternet = UnixTime.instance.CheckServerTimeWebRequest();
        if (Application.loadedLevelName == "PreGameScene" && hasInternet)
        {
            // Running loader coroutines are stopped first so only one Initialize runs.
            AssetBundleLoader.instance.StopAllCoroutines();
            AssetBundleLoader.instance.StartCoroutine(AssetBundleLoader.instance.Initialize());
        }
    }

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        // Outside the pre-game scene any open loading window is closed so it does not sit over
        // this one.
        if (Application.loadedLevelName != "PreGameScene")
        {
            if (WaitToLoadWindow.instance != null) WaitToLoadWindow.instance.CloseWindow(false);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }
}
