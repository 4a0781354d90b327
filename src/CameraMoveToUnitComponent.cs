using UnityEngine;

public class CameraMoveToUnitComponent : MonoBehaviour
{
    public delegate void CallbackFunction();

    private CallbackFunction _callbackFunction;

    /// <summary>
    /// Lowers the camera target by 0.8 world units below the unit.
    /// </summary>
    private const float DeltaPosY = -0.8f;

    private CameraControl cam_con;

    private Unit build;

    public Unit unit;

    void Start()
    {
        cam_con = Camera.main.GetComponent<CameraControl>();
        build = GetComponent<Unit>();
        if (unit == null)
        {
            unit = GetComponent<Unit>();
        }
    }

    /// <summary>
    /// Передвигет камеру к юниту, причем так, чтобы юнит был непосредственно под курсором
    /// (так как окна открываются непосредственно под курсором, это нужно для корректного отображения окна).
    /// </summary>
    public void MoveCameraToUnit(CallbackFunction callbackFunction = null)
    {
        _callbackFunction = callbackFunction;
        
        // В середине экрана находится точка вызова окна на экран
        RaycastHit hit;
        // The screen centre is projected onto the World layer; if nothing is hit, the camera does
        // not move.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        bool Physik = Physics.Raycast(ray, out hit, float.MaxValue, (1 << LayerMask.NameToLayer("World")));
            
        if (!Physik)
            return;

        Vector3 WorldPoint = hit.point;

        // Определяется позиция выбранного юнита на экране
        // (точка отсчета высоты юнита смещается до дна города, чтобы окно открывалось ровно под курсором).
        Vector3 newPositionScene = Camera.main.WorldToViewportPoint(unit.transform.position);
        newPositionScene.z = 0;
            
        ray = Camera.main.ViewportPointToRay(newPositionScene);
        Physik = Physics.Raycast(ray, out hit, float.MaxValue, (1 << LayerMask.NameToLayer("World")));
            
        if (!Physik)
            return;

        Vector3 UnitWorldPoint = hit.point;

        Vector3 moveVector = UnitWorldPoint - WorldPoint;
        Vector3 newCameraLocalPosition = Camera.main.transform.localPosition;
        newCameraLocalPosition.x = transform.position.x;
        newCameraLocalPosition.y = transform.position.y + DeltaPosY;
        
         CameraControl cam_con = Camera.main.GetComponent<CameraControl>();
         cam_con.FindCameraSize();

        // A click on a unit during the flight stops the tween, and the callback is not called.
        RaycastThrow.OnMouseDownUnit += DestroyaCameraTween;

        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", newCameraLocalPosition,
            "time", 0.5f,
            "oncomplete", "OpenWindowTweenEvent",
            "oncompletetarget", this.gameObject));

    }

    public void OpenWindowTweenEvent()
    {
        // The handler is removed after the tween finishes so it is not left attached.
        RaycastThrow.OnMouseDownUnit -= DestroyaCameraTween;
        
        if (_callbackFunction != null)
        {
            _callbackFunction();
        }
    }

    public void DestroyaCameraTween()
    {
        RaycastThrow.OnMouseDownUnit -= DestroyaCameraTween;
        iTween.Stop(Camera.main.gameObject);
    }
}
