/*
 * Base for the shop cell states. It holds the shared name label and icon, requires each state to
 * fill itself from its own data type, and raises UpdateRequired for any listeners.
 */
using System;
using UnityEngine;

public abstract class ShopItemState : MonoBehaviour
{
    [SerializeField] protected UILabel name;
    [SerializeField] protected UI2DSprite ico;

    public abstract void Initialize(ShopWindowItemData data);

    public event Action UpdateRequired;

    protected void FireUpdateRequired()
    {
        if (UpdateRequired != null)
        {
            UpdateRequired();
        }
    }
}
