/*
 * Implements IInputController with the left mouse button: GetDown and GetUp are true only in the
 * frame of press or release, GetStatus while the button is held, and the position is the cursor's.
 */
using UnityEngine;

public class MouseController : IInputController {

    public Vector3 InputPosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    public bool GetDown
    {
        get
        {
            return Input.GetMouseButtonDown(0);
        }
    }

    public bool GetUp
    {
        get
        {
            return Input.GetMouseButtonUp(0);
        }
    }

    public bool GetStatus
    {
        get
        {
			return Input.GetMouseButton(0);
        }
    }
}
