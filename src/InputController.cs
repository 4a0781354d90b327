using UnityEngine;

/// <summary>
/// Static front for the active input source. Touch is always selected, even on desktop, so
/// MouseController goes unused here.
/// </summary>
public class InputController
{

    static InputController()
    {
        currentController = new TouchController();
    }

    static IInputController currentController;

    /// <summary>
    /// Gets the input position.
    /// </summary>
    /// <value>
    /// The input position.
    /// </value>
    public static Vector3 InputPosition
    {
        get
        {
            return currentController.InputPosition;
        }
    }
    /// <summary>
    /// Gets a value indicating whether this <see cref="InputController"/> get down.
    /// </summary>
    /// <value>
    ///   <c>true</c> if get down; otherwise, <c>false</c>.
    /// </value>
    public static bool GetDown
    {
        get
        {
            return currentController.GetDown;
        }
    }

    public static bool GetUp
    {
        get
        {
            return currentController.GetUp;
        }
    }

}
