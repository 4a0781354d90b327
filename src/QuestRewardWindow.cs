/*
 * Holds two components. One adds a star particle child every time it is enabled. The other is a
 * reward window that lists bonus items, sizes its background by bonus count, plays a bear
 * animation and, on close, spawns flying collected items. OpenWindow loads two sprites and expects
 * a Dictionary<int,int> under "bonuses". CloseWindow unloads the sprites, clears the spawned rows,
 * closes the base window and then starts makeFly with the stored bonuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestRewarWindowParticles : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem starsParticlePrefab;

    private GameObject _starParticles;

    private void OnEnable()
    {
        // A new particle child is added on each enable.
        _starParticles = NGUITools.AddChild(gameObject, starsParticlePrefab.gameObject);
    }

    private void OnDisable()
    {
    }
}

public class QuestRewardWindow : Window
{
#region Inspector

    public GameObject collectedItem;
    public GameObject rewardItem;
    public UIGrid rewardGrid;

    public UI2DSprite characterSprite;
    public UI2DSprite rewardGlow;

    public UISprite background;

    public UILabel goodLabel;
    public GameObject thanksLabel;

    public Animator bearAnimator;
    public UILabel rewardLabel;
#endregion

#region Private


    private Sprite loadedSprite;
    private Sprite loadedGlow;

    private Dictionary<int, int> bonuses;
#endregion

    public void Initialization(Dictionary<int, int> bonuses)
    {
      
        SoundManager.Instance.PlaySingle("QuestDone");
        
        thanksLabel.SetActive(false);

        // Kept for makeFly, which runs after the window closes.
        this.bonuses = bonuses;

        
        foreach (var sidKVPair in (bonuses))
        {
            var sid = sidKVPair.Key;
            var count = sidKVPair.Value;

            GameObject item;
            item = NGUITools.AddChild(rewardGrid.gameObject, rewardItem);

            var uItem = item.GetComponent<QuestUniversalItem>();
            uItem.InitializationForReward(sid, count);
            item.GetComponent<ClickTipOnCollider>().Initialization(gameObject, sid, true, false, null);
            // Registered in the base window's objectsToClear list, which ClearObjects processes on
            // close.
            objectsToClear.Add(item);
        }

        // No bonuses shows the thanks label. One or two bonuses give a width of 525, three give
        // 655, and more give 755. The height is unchanged.
        switch (bonuses.Count)
        {
            case 0:
                thanksLabel.SetActive(true);
                break;
            case 1:
            case 2:
                background.SetDimensions(525, (int) background.localSize.y);
                break;
            case 3:
                background.SetDimensions(655, (int) background.localSize.y);
                break;
            default:
                background.SetDimensions(755, (int) background.localSize.y);
                break;
        }

        StartCoroutine(Repos());
        StartCoroutine(StartAnimation());
        SetLocales();
    }

    private IEnumerator StartAnimation()
    {
        bearAnimator.Play("Bear", -1, 0f);
        // After 3 seconds the animator is disabled, leaving the bear on its current frame.
        yield return new WaitForSeconds(3f);
        bearAnimator.enabled = false;
    }

    private void SetLocales()
    {
        goodLabel.text = Lang.localeDictionary["flash:1382952380298"];
        thanksLabel.GetComponent<UILabel>().text = Lang.localeDictionary["flash:1404394519330"];
        rewardLabel.text = Lang.localeDictionary["flash:1509699924441"];
    }

    public IEnumerator Repos()
    {
        // Waits until the end of the frame so the newly added items are in place before the grid
        // repositions.
        yield return new WaitForEndOfFrame();
        rewardGrid.Reposition();
        rewardGrid.repositionNow = true;
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        loadedSprite = Resources.Load<Sprite>("BigSprites/QuestRewardWindow/BearFace");
        loadedGlow = Resources.Load<Sprite>("BigSprites/QuestRewardWindow/RewardGlow");

        characterSprite.sprite2D = loadedSprite;
        rewardGlow.sprite2D = loadedGlow;

        base.OpenWindow(id, contentParams);

        // With `as`, a missing or wrongly typed value becomes null, and the foreach in
        // Initialization then throws.
        Initialization(contentParams["bonuses"] as Dictionary<int, int>);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        characterSprite.sprite2D = null;
        rewardGlow.sprite2D = null;
        
        Resources.UnloadAsset(loadedGlow);
        Resources.UnloadAsset(loadedSprite);

        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }

        // Rows are cleared before the base close, and makeFly runs after it, using the stored
        // bonuses.
        ClearObjects();
        base.CloseWindow(CascadeClose);

        makeFly();
    }

    private void makeFly()
    {
        foreach (var _bonus in bonuses)
        {
            // One flying item per bonus key, parented under the object named "MainPanel"; the
            // bonus count is not used.
            var item = NGUITools.AddChild(GameObject.Find("MainPanel"), collectedItem);
            item.GetComponent<CollectedItem>().sid = _bonus.Key;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(2, 2, 1);
            iTween.ScaleTo(item, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 3f));
            // If Fly throws, that item is destroyed and logged, and the loop continues with the
            // next bonus.
            try
            {
                item.GetComponent<CollectedItem>().Fly();
            }
            catch (System.Exception e)
            {
                Destroy(item);
                Debug.LogError("(catch)QuestRewardWindow.makeFly: " + e.Message);
            }
        }
    }
}
