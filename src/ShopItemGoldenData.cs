/// <summary>
/// Buy data switched to the Golden state, adding a time-left string.
/// </summary>
public class ShopItemGoldenData : ShopItemBuyData
{
    public ShopItemGoldenData()
    {
        this.State = ShopWindowItemState.Golden;
    }
    public string TimeLeft { get; set; }
}
