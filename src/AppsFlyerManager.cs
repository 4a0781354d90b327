/*
 * Starts the AppsFlyer SDK after a delay. Awake attaches the thread to the JNI and schedules
 * Initialization two seconds later. Initialization adds the component, keeps the object across
 * scene loads, sets the key and Android app id, initializes the SDK, applies NeedLogs and then
 * raises OnInitializated.
 */
using System;
using UnityEngine;

public class AppsFlyerManager : MonoBehaviour
{
    public static string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
    public static string AndroidAppID    = "YOUR_ANDROID_APP_ID";
    public static string IosAppID = "YOUR_IOS_APP_ID";
    public bool NeedLogs;

    public static event Action OnInitializated;
    void Awake()
    {
        AndroidJNI.AttachCurrentThread();
        Invoke("Initialization", 2);
    }
    private void Initialization()
    {
        this.gameObject.AddComponent<AppsFlyer>();
        DontDestroyOnLoad(this.gameObject);
        AppsFlyer.setAppsFlyerKey (AppsFlyerDevKey);
        AppsFlyer.setAppID(AndroidAppID);
        AppsFlyer.init(AppsFlyerDevKey, "AppsFlyerTrackerCallbacks");
        AppsFlyer.setIsDebug(NeedLogs);

        if (OnInitializated != null) OnInitializated();
    }
}
