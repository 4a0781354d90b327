/*
 * Lets the player pick a language. Each item calls SetLang to record a two-letter code, and
 * ChooseLang commits it. A new choice is saved to prefs, the language is re-picked and the locale
 * is downloaded. When OnLocalesLoaded fires, ReloadScene re-initializes bundles, saves the game
 * and reloads the last scene.
 */
using UnityEngine;
using System.Collections;
using SaveManagerNamespace;

public class ChooseLangWindow : Window
{
    string twoLettersCode;

    protected override void Initialization()
    {
        // The delayed reposition runs only when the scroll view is enabled.
        if(grid.GetComponentInParent<UIScrollView>().enabled)
            StartCoroutine(ScrollReposition());
    }

    IEnumerator ScrollReposition()
    {
        yield return new WaitForSeconds(0.05f);
        grid.GetComponent<UIGrid>().Reposition();
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    public void SetLang(string twoLettersCode)
    {
        SoundManager.Instance.PlaySingle("ArrowClick");

        this.twoLettersCode = twoLettersCode;

	    // Hides the tick on every language item found under grid.
	    ChooseLangItem[] langItems = grid.GetComponentsInChildren<ChooseLangItem>();
	    foreach(ChooseLangItem langItem in langItems)
	    {
            NGUITools.SetActive(langItem.tick, false);
	    }
    }

	public void ChooseLang ()
    {
        SoundManager.Instance.PlaySingle("Click");

        // Choosing the language already in use just closes, with no download or reload.
        if (twoLettersCode == Lang.GetCurrLanguage())
        {
            CloseWindow();
            return;
        }

	    PrefsManager.SetObj(PrefsTypes.CurrentLanguage, twoLettersCode);
        CloseWindow();
        Lang.PickLanguage();

        // The handler is attached before the download starts so completion is not missed.
        AssetBundleLoader.instance.OnLocalesLoaded += ReloadScene;
        AssetBundleLoader.instance.DownloadLocale();
    }

    void ReloadScene()
    {
        // Unsubscribing first makes the reload run once per choice.
        AssetBundleLoader.instance.OnLocalesLoaded -= ReloadScene;
        AssetBundleLoader.instance.StartCoroutine(AssetBundleLoader.instance.Initialize());

        SaveManager.instance.SaveGame();

        if (WorldManager.instance.IsFriendWorld)
            FriendData.instance.ClearFriendData();

        AssetBundleLoader.instance.ClearLoadedBundlesList();

        // The scene to reload is read from prefs.
        string sceneName = PrefsManager.GetObj(PrefsTypes.LastSceneName).ToString();
        Application.LoadLevel(sceneName);
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        Initialization();
        transform.localPosition = new Vector3(0f, 8.59952f, 0);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // The scale is restored before closing so the next ScaleFrom in OpenWindow ends at full
        // size.
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }

        base.CloseWindow(CascadeClose);
    }
}
