/*
 * Item view for an entry that is still locked. It follows the same flow as the available view, but
 * it draws the icon partly transparent, mutes the name and fills two labels with the
 * required-level caption and number. Selecting it still sends its data to the production window,
 * so a locked recipe can be inspected.
 */
using CustomLogger;
using GameDataModel;
using UnityEngine;

public class ProductionItemLockedState : ProductionItemState
{
    [SerializeField]
    private UILabel RequiredLevelTextLabel;

    [SerializeField]
    private UILabel RequiredLevelLabel;

    private ProductionItemLockedData _stateData;
    private SelectProductionItemCommand _selectCommand;

    public override void Initialize(ProductionWindowItemData data)
    {
        base.Initialize(data);

        // Missing labels are only logged; execution continues into the cast and SetProperties.
        if (RequiredLevelTextLabel == null)
        {
            DebugLogger.Error(this, "RequiredLevelText Label field is not set! Please set it in Object Inspector!",
                LogColor.Red);
        }

        if (RequiredLevelLabel == null)
        {
            DebugLogger.Error(this, "RequiredLevel Label field is not set! Please set it in Object Inspector!",
                LogColor.Red);
        }

        // Only ProductionItemLockedData passes the cast; any other data type throws.
        _stateData = data as ProductionItemLockedData;
        if (_stateData == null)
        {
            throw new System.ArgumentNullException("ProductionItemLockedState: state data is null!");
        }

        _selectCommand = new SelectProductionItemCommand();
        SetProperties(_stateData);
    }

    private void SetProperties(ProductionItemLockedData data)
    {
        Ico.sprite2D = data.Ico;
        Name.color = Colors.HexToColor("#A98F71FF");
        // The last byte is alpha, so the icon shows faded compared with the opaque white used for
        // available items.
        Ico.color = Colors.HexToColor("#FFFFFF74");
        RequiredLevelTextLabel.text = data.RequiredLevelText;
        // The number and its caption go to separate labels, letting the caption come from
        // localized text.
        RequiredLevelLabel.text = data.RequiredLevel.ToString();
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
