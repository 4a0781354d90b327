/*
 * Holds a unit for a camera hint. Handle does nothing and UnHandle destroys the component, while
 * handle glides the main camera toward the unit.
 */
using UnityEngine;

public class CameraTipController : TipController
{
    public Unit unit;
    public string ID;
    private bool flag = true;

    public void Initialize(Unit unit)
    {
        this.unit = unit;
    }

    public override void Handle(object param = null, int sid = 0)
    {
    }

    public override void UnHandle()
    {
        Destroy(this);
    }

    void handle()
    {
        GameObject GameCamera = Camera.main.gameObject;

        // The move is skipped while the camera already has an iTween; after starting the move, a
        // RejectTween is attached to the camera.
        if (GameCamera.GetComponent<iTween>() == null)
        {
            iTween.MoveTo(GameCamera, iTween.Hash("x", this.unit.transform.position.x, "y", this.unit.transform.parent.transform.position.y - 4f,
                                "z", -6f, "time", 2f));
            GameCamera.AddComponent<RejectTween>();
        }
    }

    void questCloseHandler(Window wnd, bool CascadeClose)
    {
        handle();
    }
}
