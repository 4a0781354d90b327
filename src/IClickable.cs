/*
 * Receives a mouse press and a mouse release as separate calls.
 */
using UnityEngine;

public interface IClickable
{
    void MouseDown();
    void MouseUp();
}
