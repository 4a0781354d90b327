/*
 * Base view for a production item. It holds the name, icon and count widgets set in the Inspector,
 * logs each one that is missing, and writes the count label. Subclasses call Initialize first and
 * then cast the data to fill in the rest.
 */
using System.Text;
using CustomLogger;
using GameDataModel;
using UnityEngine;

public abstract class ProductionItemState : MonoBehaviour
{
    [SerializeField]
    protected UILabel Name;

    [SerializeField]
    protected UI2DSprite Ico;

    [SerializeField]
    protected UILabel Count;

    public virtual void Initialize(ProductionWindowItemData data)
    {
        if (Name == null)
        {
            DebugLogger.Error(this, "Name Label field is not set! Please set it in Object Inspector!",
                LogColor.Red);
        }

        if (Ico == null)
        {
            DebugLogger.Error(this, "Ico Sprite field is not set! Please set it in Object Inspector!",
                LogColor.Red);
        }

        if (Count == null)
        {
            DebugLogger.Error(this, "Count Label field is not set! Please set it in Object Inspector!",
                LogColor.Red);
        }

        // A count above one reads like "x3"; one or less, including zero, leaves the label empty.
        if (data.Count > 1)
        {
            Count.text = new StringBuilder("x").Append(data.Count).ToString();
        }
        else
        {
            Count.text = string.Empty;
        }
    }
}
