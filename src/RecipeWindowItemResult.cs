/*
 * One craftable result row in a recipe window. Initialize requires data, logs unassigned inspector
 * fields and fills title, time, icon and the enabled or disabled background. The row counts as
 * enabled only when materials suffice, the recipe is not busy and the target building is not
 * waiting for collection. A busy outline pulse plays once per new Fid. The craft button passes the
 * whole recipe data to a listener.
 */
using System;
using System.Collections;
using System.Text;
using CustomLogger;
using UnityEngine;

public class RecipeWindowItemResult : MonoBehaviour, ITipInfo
{
    [SerializeField] [ReadOnlyInInspector] protected int sid;

    [SerializeField] protected UILabel TitleLabel;

    [SerializeField] protected UI2DSprite Ico;

    [SerializeField] protected UILabel TimeLabel;

    [SerializeField] protected UILabel CreateLabel;

    [SerializeField] protected UIButton CraftButton;

    [SerializeField] protected UISprite BackgroundEnabled;

    [SerializeField] protected UISprite BackgroundDisabled;

    [SerializeField] protected UISprite BusyHighlightSprite;

    private int _sid;
    /// <summary>
    /// Fid from the previous SetProperties call. The busy pulse runs only when a busy recipe's Fid
    /// differs from it, so refreshing the same recipe does not replay the pulse.
    /// </summary>
    private int _oldFid;

    public event Action<RecipeAvailableData> OnCraftButonClick;

    public int Sid
    {
        get { return _sid; }
        set { }
    }

    public RecipeAvailableData RecipeData { get; protected set; }

    public void Initialize(RecipeAvailableData data)
    {
        if (data == null)
            throw new ArgumentNullException("RecipeWindowItem! data is null");

        if (Ico == null)
            DebugLogger.Error(this, "Ico Sprite field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (TimeLabel == null)
            DebugLogger.Error(this, "TimeLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (CreateLabel == null)
            DebugLogger.Error(this, "CreateLabel field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (CraftButton == null)
            DebugLogger.Error(this, "BackgroundEnabled field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (BackgroundEnabled == null)
            DebugLogger.Error(this, "BackgroundEnabled field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (BackgroundDisabled == null)
            DebugLogger.Error(this, "BackgroundDisabled field is not set! Please set it in Object Inspector!",
                LogColor.red);

        if (BusyHighlightSprite == null)
            DebugLogger.Error(this,
                "BusyHighlightSprite field is not set! Please set it in Object Inspector!", LogColor.red);

        RecipeData = data;
        _sid = data.Sid;
        sid = _sid;
        SetProperties(data);
    }

    private void SetProperties(RecipeAvailableData data)
    {
        // A count above 1 appends " xN" to the name, for example "Bread x3".
        if (data.CraftingCount > 1)
            TitleLabel.text = new StringBuilder(data.Name).Append(" x").Append(data.CraftingCount).ToString();
        else
            TitleLabel.text = data.Name;

        TimeLabel.text = TimeConverter.timeToCuts(data.FullCraftTime);
        CreateLabel.text = data.Create;
        Ico.sprite2D = data.Ico;

        // A building in the NeedCollect state also blocks crafting, separately from the recipe's
        // own Busy flag.
        var busyByVisit = data.TargetBuilding.unitState == Unit.UnitState.NeedCollect;

        var enabled = data.IsMaterialEnough && !data.Busy && !busyByVisit;

        NGUITools.SetActive(BackgroundEnabled.gameObject, enabled);
        NGUITools.SetActive(BackgroundDisabled.gameObject, !enabled);
        // The highlight is hidden on every refresh, and the coroutine below re-shows it only when
        // it runs.
        NGUITools.SetActive(BusyHighlightSprite.gameObject, false);
        if (data.Busy && _oldFid != data.Fid)
            StartCoroutine(MakeItemBusyOutline());

        _oldFid = data.Fid;
    }

    public void CraftButonClick()
    {
        if (OnCraftButonClick != null)
            OnCraftButonClick(RecipeData);
    }

    public IEnumerator MakeItemBusyOutline()
    {
        NGUITools.SetActive(BusyHighlightSprite.gameObject, true);

        var currentTween = BusyHighlightSprite.GetComponent<iTween>();

        // If an iTween is already on the highlight, the coroutine leaves it showing and exits
        // without starting another pulse.
        if (currentTween != null)
            yield break;

        var startScale = BusyHighlightSprite.transform.localScale;

        var args = new Hashtable();
        args.Add("x", 0.14f);
        args.Add("y", 0.2f);
        args.Add("easetype", iTween.EaseType.easeOutElastic);
        args.Add("time", 2f);

        // The punch is set to 2 seconds, but it is stopped after 0.5 seconds by destroying its
        // component. The saved scale is then restored so the interrupted punch leaves no
        // distortion, and the highlight is hidden.
        iTween.PunchScale(BusyHighlightSprite.gameObject, args);

        currentTween = BusyHighlightSprite.GetComponent<iTween>();

        yield return new WaitForSeconds(0.5f);

        Destroy(currentTween);

        BusyHighlightSprite.transform.localScale = startScale;

        NGUITools.SetActive(BusyHighlightSprite.gameObject, false);
    }
}
