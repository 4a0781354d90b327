/*
 * Item view for a production entry the player can use. Initialize first runs the base count setup,
 * then requires ProductionItemAvailableData and styles the icon and name at full colour.
 * SelectClick punches the view and passes its data through SelectProductionItemCommand to the
 * production window.
 */
using GameDataModel;

public class ProductionItemAvailableState : ProductionItemState
{
    private ProductionItemAvailableData _stateData;
    private SelectProductionItemCommand _selectCommand;

    public override void Initialize(ProductionWindowItemData data)
    {
        base.Initialize(data);

        // The as cast yields null for any other data type, so locked data passed here throws.
        _stateData = data as ProductionItemAvailableData;
        if (_stateData == null)
        {
            throw new System.ArgumentNullException("ProductionItemAvailableState: state data is null!");
        }

        _selectCommand = new SelectProductionItemCommand();
        SetProperties(_stateData);
    }

    private void SetProperties(ProductionItemAvailableData data)
    {
        Ico.sprite2D = data.Ico;
        // Fits the icon into a 100 by 100 box.
        SpriteManager.MakeSpritePerfect(Ico, 100, 100);
        Name.color = Colors.HexToColor("#734414FF");
        Ico.color = Colors.HexToColor("#FFFFFFFF");
        Name.text = data.Name;
    }

    public void SelectClick()
    {
        iTween.PunchScale(
            gameObject,
            iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.spring)
        );
        _selectCommand.Execute(_stateData);
    }
}
