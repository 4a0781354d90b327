/*
 * Runs a loading screen that survives scene loads and drives one progress bar and title label from
 * three sources: asset bundle download progress, a scene AsyncOperation, and UnitPool's unit-check
 * callbacks. Each Start method sets the title prefix in downloadText and starts a coroutine that
 * polls its source every frame until it finishes. The screen destroys itself when UnitPool reports
 * that all units are loaded. Every frame it also scrolls the _BumpMap offset of the refraction
 * material.
 */
using UnityEngine;
using System.Collections;

public class LoaderWait : MonoBehaviour
{
	[SerializeField]
	private UI2DSprite progressBar;
	[SerializeField]
	private UILabel loadTitleLabel;
	[SerializeField]
	private UILabel tipsLabel;

	private string downloadText;
	private AsyncOperation asyncOperation;
	public float TextureOffsetSpeed;
	public Material refractionMaterial;

	private float position;

	public void StartShowBundlesLoad()
	{
		downloadText = "Downloading ";
		loadTitleLabel.text = downloadText;
		StartCoroutine(UpdateBundlesLoad());
	}

	public void StartShowProgress( AsyncOperation ao )
	{
		asyncOperation = ao;
		downloadText = "Loading ";
		loadTitleLabel.text = downloadText;		
		StartCoroutine(UpdateSceneLoad());
	}

	void Awake ()
	{
		Initialize();
        Subscribe();
        InitializeTips();
	}

    void InitializeTips() {
        var tipsController = gameObject.AddComponent<LoadGameTipsController>();
        tipsController.Initialize(tipsLabel);
    }

	void Initialize()
	{
		// Keeps the screen alive across scene changes, so the same instance can report a scene
		// load and what comes after it.
		DontDestroyOnLoad(gameObject);
	}

	void HideThisWindow()
	{
        // Both UnitPool events are unsubscribed, so neither keeps a reference to this destroyed
        // component.
        Unscribe();
		Destroy(gameObject);
	}

    void Subscribe()
    {
        UnitPool.OnAllUnitsLoad += HideThisWindow;
        UnitPool.OnUnitsCheck += UpdateUnitPlace;
    }

    void Unscribe()
    {
        UnitPool.OnAllUnitsLoad -= HideThisWindow;
        UnitPool.OnUnitsCheck -= UpdateUnitPlace;
    }

    private IEnumerator UpdateBundlesLoad() {
		while (!AssetBundleLoader.instance.IsBundlesLoaded) 
		{
			progressBar.fillAmount = AssetBundleLoader.instance.DownloadProgress;
			loadTitleLabel.text = downloadText + AssetBundleLoader.instance.DownloadProgressString();
			yield return null;
		}
	}

	private IEnumerator UpdateSceneLoad()
	{
		// Stops once the operation is done and leaves the last polled value on screen.
		while(!asyncOperation.isDone)
		{			
			progressBar.fillAmount = asyncOperation.progress;
			loadTitleLabel.text = downloadText + (int)(asyncOperation.progress * 100) + "%";
			yield return null;
		}
	}

	private void UpdateUnitPlace(float loadPercent)
	{
		// Maps unit progress into the 90–100% band. With loadPercent 0.5, the result is 90 +
		// (int)5 = 95, a fill of 0.95 and a label ending in 95%. The int cast makes the bar move
		// in whole-percent steps.
		float percent = 90 + (int)(loadPercent * 10);
		progressBar.fillAmount = percent / 100f;
		loadTitleLabel.text = downloadText + percent + "%";
	}

     void Update()
    {
		OffsetTheTexture();
    }

	void OffsetTheTexture()
	{
		position += TextureOffsetSpeed * Time.deltaTime;
		// Keeps the offset from growing without limit and carries the overshoot, so 1.03 becomes
		// 0.03.
		if (position > 1) 
		{
			position -= 1;						
		}		
		refractionMaterial.SetTextureOffset("_BumpMap", new Vector2(position, 0) );
	}
}
