/*
 * Loads an actions JSON asset bundle once the shared AssetBundleLoader reports its bundles loaded,
 * and keeps the parsed result for the life of the app. Awake keeps the object across scenes and
 * starts the wait. The cached flag is set even when the loaded text was empty, so callers should
 * poll BundlesWasCached and still expect GetActionsJsonData to return null.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class ActionsBundlesLoader : MonoBehaviour
{
    private static ActionsBundlesLoader _instance;

    private AssetBundleLoader assetsLoader;

    private JsonData actionsData;

    private bool actionsBundlesCached;

    private string assetBundleName = "actions_json";

    public static ActionsBundlesLoader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ActionsBundlesLoader>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        assetsLoader = GetComponent<AssetBundleLoader>();
        DontDestroyOnLoad(gameObject);
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        while (!AssetBundleLoader.instance.IsBundlesLoaded)
        {
            yield return null;
        }

        yield return StartCoroutine(assetsLoader.LoadActionsJson(assetBundleName));

        if (!string.IsNullOrEmpty(assetsLoader.GetActionsString()))
        {
            actionsData = JsonMapper.ToObject(assetsLoader.GetActionsString());
        }

        actionsBundlesCached = true;
    }

    public bool BundlesWasCached()
    {
        return actionsBundlesCached;
    }

    public JsonData GetActionsJsonData()
    {
        return actionsData;
    }
}
