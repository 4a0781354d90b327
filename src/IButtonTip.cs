/*
 * Gives the button GameObject that a tip is shown for.
 */
using UnityEngine;

public interface IButtonTip
{
    GameObject GetButtonForTip { get; }
}
