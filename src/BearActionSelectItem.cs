/*
 * Holds UI references for one selectable action entry; it has no behaviour.
 */
using UnityEngine;

public class BearActionSelectItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UI2DSprite itemSprite;
    public GameObject selectButton;
    public UILabel selectLabel;
}
