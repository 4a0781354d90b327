/*
 * Runs the daily quest window. On open it loads a character picture and starts a repeating
 * particle effect on it. When the manager's stage is 4 it shows the empty layout and stops there.
 * Otherwise it builds mission and reward items under two grids, marks the current stage arrow and
 * counts down the time left until the next day. Created items are kept in dataToClear so
 * CloseWindow can destroy them, and the Tick subscription added in Initialization is removed in
 * CloseWindow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestWindow : Window
{
    public GameObject missionItem;
    public GameObject rewardItem;
    public GameObject[] stageArrows;
    public GameObject missionGrid;
    public GameObject rewardGrid;
    public UILabel time;
    public UILabel emptyLabel;
    public UILabel okButton;
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel[] stageLabel;
    public UILabel getRewardLabel;
    public UILabel kingShopButtonLabel;
    public UILabel kingShopDescriptionLabel;
    public GameObject full;
    public GameObject empty;
    public UISprite back;
    public UISprite paperBack;
    public GameObject[] particlesForPersonage;
    public UI2DSprite characterSprite;
    private Sprite loadedSprite;
    private int leftTime;
    private List<GameObject> dataToClear;

    /// <summary>
    /// Local offsets relative to characterSprite. Case 2 of Effect spawns one particle at each
    /// offset in order, 0.7 s apart, so the whole group takes 5 × 0.7 = 3.5 s.
    /// </summary>
    private static readonly Vector3[] fireGroupPositions =
    {
        new Vector3(0f, 196f, 0f),
        new Vector3(20f, 190f, 0f),
        new Vector3(37f, 181f, 0f),
        new Vector3(48f, 170f, 0f),
        new Vector3(50f, 159f, 0f)
    };

    protected override void Initialization()
    {
        // The sprite is kept in loadedSprite so CloseWindow can clear it from the UI and unload
        // the same asset.
        loadedSprite = Resources.Load<Sprite>("BigSprites/Quests/totem");
        characterSprite.sprite2D = loadedSprite;
        StartCoroutine("Effect");

        // The stage-4 path returns before dataToClear is created and before Tick is subscribed.
        // CloseWindow's null check on dataToClear covers this path.
        if (DailyQuestManager.instance.Stage == 4)
        {
            ShowEmpty();
            return;
        }

        ShowFull();
        dataToClear = new List<GameObject>();

        foreach (GameObject arrow in stageArrows)
        {
            arrow.SetActive(false);
        }
        // Stage is treated as 1-based: stage 1 activates stageArrows[0]. A stage of 0, or one
        // larger than the array, throws here.
        stageArrows[DailyQuestManager.instance.Stage - 1].SetActive(true);

        for (int i = 0; i < DailyQuestManager.instance.MissionCount; i++)
        {
            GameObject mission = NGUITools.AddChild(missionGrid, missionItem);
            mission.GetComponent<DailyQuestItem>().Init(i);
            dataToClear.Add(mission);
        }

        // StageBonus keys are reward ids stored as strings, and the values are the amounts shown
        // on each item. int.Parse throws on a non-numeric key.
        foreach (string key in DailyQuestManager.instance.StageBonus.Keys)
        {
            int rewardId = int.Parse(key);
            GameObject reward = NGUITools.AddChild(rewardGrid, rewardItem);
            reward.GetComponent<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(rewardId);
            reward.GetComponentInChildren<UILabel>().text = DailyQuestManager.instance.StageBonus[key].ToString();
            reward.GetComponent<ClickTipOnCollider>().Initialization(gameObject, rewardId, true, false, null);
            dataToClear.Add(reward);
        }

        // RefreshTime only sets leftTime. The label text first changes on the next Tick.
        RefreshTime();
        Timer.OnTick += Tick;
        // Waits until the end of the frame so each grid lays out the children added above.
        StartCoroutine(Reposition());
    }

    public IEnumerator Effect()
    {
        // The condition is checked only before each cycle. A cycle that has already started still
        // finishes its 3.5 s wait and any fire group after the window is disabled or another
        // window is queued.
        while (enabled && WindowManager.instance.WindowsQueue.Count == 1)
        {
            yield return new WaitForSeconds(3.5f);

            // The integer Random.Range excludes its upper bound, so it picks 0, 1 or 2, one per
            // case.
            switch (Random.Range(0, 3))
            {
                case 0:
                    SpawnFire(particlesForPersonage[0], new Vector3(8f, -12f, 0f));
                    break;
                case 1:
                    SpawnFire(particlesForPersonage[1], new Vector3(116f, 25f, 0f));
                    break;
                case 2:
                    foreach (Vector3 position in fireGroupPositions)
                    {
                        SpawnFire(particlesForPersonage[2], position);
                        yield return new WaitForSeconds(0.7f);
                    }
                    break;
            }
        }
    }

    private void SpawnFire(GameObject prefab, Vector3 localPosition)
    {
        // Setting transform.parent keeps the world position, so localPosition is assigned
        // afterwards to place the particle relative to the character sprite. The sorting layer is
        // set so the particle renders over the UI.
        GameObject fire = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        fire.transform.parent = characterSprite.transform;
        fire.transform.localPosition = localPosition;
        fire.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
    }

    private IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();
        missionGrid.GetComponent<UIGrid>().Reposition();
        rewardGrid.GetComponent<UIGrid>().Reposition();
    }

    private void ClearItems()
    {
        foreach (GameObject item in dataToClear)
        {
            Destroy(item);
        }
        dataToClear.Clear();
    }

    private void Tick()
    {
        // Decrements one unit per Timer tick and redraws the label from the new value.
        leftTime--;
        time.text = TimeConverter.timeToString(leftTime);
    }

    public override void RefreshTime()
    {
        // Difference of two UnixTime values. For example, tomorrow 86400 and now 82800 leave 3600.
        leftTime = UnixTime.instance.GetTommorowTime() - UnixTime.instance.GetNowTime();
    }

    public void OpenKingShopWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
        WindowManager.instance.AddWindowToQueue(WindowUtility.valuablesShopWindow, WindowPriority.Normal, null);
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        // Only the id goes to the base class; contentParams is not used by this window.
        base.OpenWindow(id);
        Initialization();
        // Scales up from zero to the current scale over 0.5 s. CloseWindow restores a scale below
        // 1 so a window closed mid-animation reopens at full size.
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    private void ShowFull()
    {
        // The full layout uses the taller backgrounds (656 and 235); ShowEmpty shrinks them to 480
        // and 145.
        back.SetDimensions(558, 656);
        paperBack.SetDimensions(475, 235);
        NGUITools.SetActive(empty, false);
        NGUITools.SetActive(full, true);
    }

    private void ShowEmpty()
    {
        back.SetDimensions(558, 480);
        paperBack.SetDimensions(475, 145);
        NGUITools.SetActive(empty, true);
        NGUITools.SetActive(full, false);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        characterSprite.sprite2D = null;
        Resources.UnloadAsset(loadedSprite);
        StopCoroutine("Effect");
        // Resets a scale left below 1 by an interrupted open animation.
        if (transform.localScale.x < 1f)
        {
            transform.localScale = Vector3.one;
        }
        if (dataToClear != null && dataToClear.Count != 0)
        {
            ClearItems();
        }
        // Runs after the window's own items are destroyed and the sprite is unloaded.
        ClearObjects();
        Timer.OnTick -= Tick;
    }
}
