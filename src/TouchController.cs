/*
 * Makes touch input act like a single mouse button: once per frame it picks one finger to follow
 * for the position and turns changes in touch count into down and up flags, which the properties
 * then read.
 */
using UnityEngine;

public class TouchController : IInputController
{

    /// <summary>
    /// Static, shared by all instances; -1 means no finger is followed.
    /// </summary>
    private static int currentFingerID = -1;
    private bool flagIsCurrentFinger = false;
    private static Vector3 cursorPositionVector;
    private int fingerCountBefore = 0;

    #region IInputController implementation


    public Vector3 InputPosition
    {
        get
        {
            CheckController();
            return cursorPositionVector;
        }
    }

    private int currentFrame;

    public bool GetDown
    {
        get
        {
            CheckController();
            return mouseDownFlag;
        }
    }

    bool mouseDownFlag;
    bool mouseUpFlag;

    public bool GetUp
    {
        get
        {
            CheckController();
            return mouseUpFlag;
        }
    }

    public bool GetStatus
    {
        get
        {
            return Input.touchCount > 0;
        }
    }
    #endregion

    void CheckController()
    {
        // Recomputes only on the first read in a frame; flags compare with the last frame in which
        // a property was read, not necessarily the previous frame.
        if (this.currentFrame != Time.frameCount)
        {
            this.RecalculateTouches();
            this.RecalculateStatus();
            currentFrame = Time.frameCount;
        }
    }

    void RecalculateTouches()
    {
        this.flagIsCurrentFinger = false;
        if (Input.touchCount <= 0)
        {
            currentFingerID = -1;
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == currentFingerID)
                {
                    this.flagIsCurrentFinger = true;
                    cursorPositionVector = Input.touches[i].position;
                    break;
                }
            }
            // If the followed finger has lifted, switches to the first touch; with no touches the
            // position keeps its last value.
            if (!this.flagIsCurrentFinger)
            {
                currentFingerID = Input.touches[0].fingerId;
                cursorPositionVector = Input.touches[0].position;
            }
        }
    }

    void RecalculateStatus()
    {
        this.mouseDownFlag = false;
        this.mouseUpFlag = false;
        int fingerCountNow = Input.touchCount;
        // E.g. counts 0, 1, 2, 0 over four read frames give down on the second, nothing on the
        // third and up on the fourth.
        if ((fingerCountNow > 0) && (fingerCountBefore == 0))
        {
            this.mouseDownFlag = true;
        }
        if ((fingerCountNow == 0) && (fingerCountBefore > 0))
        {
            this.mouseUpFlag = true;
        }
        this.fingerCountBefore = fingerCountNow;
    }

}
