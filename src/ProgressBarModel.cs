/// <summary>
/// Data passed to the progress bar states. Each concrete class sets State in its constructor, so
/// the factory picks the matching UI from the object alone, and State cannot be changed from
/// outside the hierarchy. Empty data carries only a text. Take data names the product, building,
/// sprite and texts. Work data adds the boost price, the full craft time and the creation text.
/// </summary>
public abstract class ProgressBarData
{
    protected ProgressBarData()
    {
    }

    public ProgressBarState State
    {
        get;
        protected set;
    }
}

public class ProgressBarEmptyData : ProgressBarData
{
    public ProgressBarEmptyData()
    {
        this.State = ProgressBarState.Empty;
    }

    public string NothingProductionText { get; set; }
}

public class ProgressBarTakeData : ProgressBarData
{
    public ProgressBarTakeData()
    {
        this.State = ProgressBarState.Take;
    }

    public int Sid { get; set; }

    public Building TargetBuilding { get; set; }

    public string TakeString { get; set; }

    public string TakeButtonString { get; set; }

    public UnityEngine.Sprite MainSprite { get; set; }
}

public class ProgressBarWorkData : ProgressBarData
{
    public ProgressBarWorkData()
    {
        this.State = ProgressBarState.Work;
    }

    public int Sid { get; set; }

    public Building TargetBuilding { get; set; }

    public int SpeedPriceCount { get; set; }

    public int FullCraftTime { get; set; }

    public UnityEngine.Sprite MainSprite { get; set; }

    public string CreationText { get; set; }
}
