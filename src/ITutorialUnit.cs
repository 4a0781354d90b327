/*
 * Internal tutorial unit that receives mouse press and release calls.
 */
using UnityEngine;

internal interface ITutorialUnit
{
    void MouseDown();
    void MouseUp();
}
