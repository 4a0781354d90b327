/*
 * Input as a position plus three flags: down, up and status.
 */
using UnityEngine;

public interface IInputController
{
    Vector3 InputPosition { get; }

    bool GetDown { get; }
    bool GetUp { get; }
    bool GetStatus { get; }
}
