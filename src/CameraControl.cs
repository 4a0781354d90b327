using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the main camera over the island: dragging pans it, a dragged hand near the screen border
/// scrolls it, and scripts centre, focus or follow it. Every move is kept inside the map bounds
/// (clampTopLeft, clampRightBottom) minus the half view found by FindCameraSize. Zoom is
/// CameraScale's job; this class only reads the camera's z.
/// </summary>
public class CameraControl : MonoBehaviour
{
	/// <summary>
	/// X rotation of the camera; objects spawned in the world use it to face the camera.
	/// </summary>
	public const float CAMERA_Z_ROTATION = -20f;

	/// <summary>
	/// Start position outside the tutorial. Its z is also the zoom used when none was saved.
	/// </summary>
	public static Vector3 CamDefaultStartPosition = new Vector3(-15.41558f, 2.903542f, -9f);

	/// <summary>
	/// Viewport point of the screen centre; LoadManager sets it once the camera exists.
	/// </summary>
	public static Vector3 centerOfScreen;

	/// <summary>
	/// While set (a window, a replace or a dragged hand holds the camera) dragging does not pan.
	/// </summary>
	public bool isReplace;

	[SerializeField]
	private bool _moveDisable;

	/// <summary>
	/// Set by the tutorial to keep the camera still.
	/// </summary>
	public bool MoveDisable
	{
		get { return _moveDisable; }
		set { _moveDisable = value; }
	}

	/// <summary>
	/// Set while a hand is dragged, so the camera scrolls when the finger nears a screen border.
	/// </summary>
	public bool needEdgeMove;

	public GameObject fade;
	public TweenAlpha fadeTween;

	/// <summary>
	/// Map bounds the view must stay inside: left and top edge, right and bottom edge.
	/// </summary>
	public Vector2 clampTopLeft;
	public Vector2 clampRightBottom;

	/// <summary>
	/// Bounds for world objects placed by code (MainCameraModel.CheckMaxCoords).
	/// </summary>
	public EdgeVariables unitEdge = new EdgeVariables();

	/// <summary>
	/// Range of camera positions, worked out by FindCameraSize from the map bounds.
	/// </summary>
	public EdgeVariables edge = new EdgeVariables();

	[SerializeField]
	private float _edgeMoveSpeed = 4f;

	/// <summary>
	/// Share of the screen, at each border, in which a dragged hand scrolls the camera.
	/// </summary>
	[SerializeField]
	private float _edgeMoveZone = 0.1f;

	[SerializeField]
	private float _centerTime = 0.5f;

	/// <summary>
	/// Pointer movement in pixels since the last press.
	/// </summary>
	public Vector3 deltaMove { get; private set; }

	public float CameraWidth { get; private set; }
	public float CameraHeight { get; private set; }

	private Camera _camera;
	private bool _pressed;
	private Vector3 _pressScreenPosition;
	private Vector3 _pressCameraPosition;
	private GameObject _followTarget;
	private Coroutine _moveRoutine;

	private Camera ThisCamera
	{
		get
		{
			if (_camera == null)
			{
				_camera = GetComponent<Camera>();
			}
			return _camera;
		}
	}

	private void Start()
	{
		FindCameraSize();
	}

	/// <summary>
	/// Half width and half height of the view at the ground (z 0), and from them the range the
	/// camera may move in.
	/// </summary>
	public void FindCameraSize()
	{
		Camera cam = ThisCamera;
		if (cam == null)
		{
			return;
		}

		float distance = Mathf.Abs(transform.position.z);
		Vector3 center = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, distance));
		Vector3 corner = cam.ViewportToWorldPoint(new Vector3(1f, 1f, distance));
		CameraWidth = Mathf.Abs(corner.x - center.x);
		CameraHeight = Mathf.Abs(corner.y - center.y);

		edge.EdgeXmin = clampTopLeft.x + CameraWidth;
		edge.EdgeXmax = clampRightBottom.x - CameraWidth;
		edge.EdgeYmin = clampRightBottom.y + CameraHeight;
		edge.EdgeYmax = clampTopLeft.y - CameraHeight;
	}

	/// <summary>
	/// Switches input between the game's raycaster and the tutorial's one on this camera.
	/// </summary>
	public void TutorialRaycastOn(bool on)
	{
		RaycastThrow raycastThrow = GetComponent<RaycastThrow>();
		if (raycastThrow != null)
		{
			raycastThrow.enabled = !on;
		}

		TutorialRaycastThrow tutorialRaycastThrow = GetComponent<TutorialRaycastThrow>();
		if (tutorialRaycastThrow != null)
		{
			tutorialRaycastThrow.enabled = on;
		}
	}

	/// <summary>
	/// Centres the view on the object, at once or with a short glide.
	/// </summary>
	public void CenterToGameObject(GameObject target, bool smooth = false)
	{
		if (target == null)
		{
			return;
		}

		_followTarget = null;
		Vector3 position = target.transform.position;
		if (smooth)
		{
			StartMove(position, _centerTime, null);
		}
		else
		{
			StopMove();
			SetPosition(position);
		}
	}

	/// <summary>
	/// Glides the view to the point in the given time.
	/// </summary>
	public void Focus(Vector3 position, float time)
	{
		_followTarget = null;
		StartMove(position, time, null);
	}

	/// <summary>
	/// Keeps the view on the target every frame; null stops following.
	/// </summary>
	public void Follow(GameObject target)
	{
		StopMove();
		_followTarget = target;
	}

	/// <summary>
	/// Glides to the target, then follows it; a null target stops both.
	/// </summary>
	public void MoveToAndFollow(GameObject target, float time)
	{
		_followTarget = null;
		if (target == null)
		{
			StopMove();
			return;
		}

		StartMove(target.transform.position, time, () => _followTarget = target);
	}

	private void Update()
	{
		UpdateDrag();
		UpdateEdgeMove();
	}

	private void LateUpdate()
	{
		if (_followTarget != null)
		{
			SetPosition(_followTarget.transform.position);
		}
	}

	private void UpdateDrag()
	{
		if (InputController.GetDown)
		{
			_pressed = true;
			_pressScreenPosition = InputController.InputPosition;
			_pressCameraPosition = transform.position;
			deltaMove = Vector3.zero;
		}

		if (!_pressed)
		{
			return;
		}

		deltaMove = InputController.InputPosition - _pressScreenPosition;

		if (InputController.GetUp)
		{
			_pressed = false;
		}

		if (!CanDrag())
		{
			// Panning resumes from where the camera is now, not from the old press.
			_pressScreenPosition = InputController.InputPosition;
			_pressCameraPosition = transform.position;
			return;
		}

		Camera cam = ThisCamera;
		if (cam == null)
		{
			return;
		}

		// The world under the finger stays under the finger.
		float distance = Mathf.Abs(transform.position.z);
		Vector3 from = cam.ScreenToWorldPoint(new Vector3(_pressScreenPosition.x, _pressScreenPosition.y, distance));
		Vector3 to = cam.ScreenToWorldPoint(new Vector3(InputController.InputPosition.x, InputController.InputPosition.y, distance));
		Vector3 position = _pressCameraPosition + (from - to);
		if (position != transform.position)
		{
			StopMove();
			_followTarget = null;
			SetPosition(position);
		}
	}

	private bool CanDrag()
	{
		if (isReplace || _moveDisable || Input.touchCount >= 2)
		{
			return false;
		}
		// Input goes to an open window, as for RaycastThrow.
		WindowManager windowManager = WindowManager.instance;
		if (windowManager != null && windowManager.WindowsQueue != null && !windowManager.IsQueueEmpty())
		{
			return false;
		}
		// A unit being carried moves with the finger, the camera stays.
		AppManager app = AppManager.instance;
		return app == null || app.CatchReplace == null;
	}

	private void UpdateEdgeMove()
	{
		if (!needEdgeMove || _moveDisable || Screen.width <= 0 || Screen.height <= 0)
		{
			return;
		}

		Vector3 pointer = InputController.InputPosition;
		float zoneX = Screen.width * _edgeMoveZone;
		float zoneY = Screen.height * _edgeMoveZone;
		Vector3 direction = Vector3.zero;
		if (pointer.x < zoneX)
		{
			direction.x = -1f;
		}
		else if (pointer.x > Screen.width - zoneX)
		{
			direction.x = 1f;
		}
		if (pointer.y < zoneY)
		{
			direction.y = -1f;
		}
		else if (pointer.y > Screen.height - zoneY)
		{
			direction.y = 1f;
		}

		if (direction == Vector3.zero)
		{
			return;
		}

		SetPosition(transform.position + direction * (_edgeMoveSpeed * Time.deltaTime));
	}

	private void StartMove(Vector3 target, float time, System.Action onComplete)
	{
		StopMove();
		_moveRoutine = StartCoroutine(MoveRoutine(target, time, onComplete));
	}

	private void StopMove()
	{
		if (_moveRoutine != null)
		{
			StopCoroutine(_moveRoutine);
			_moveRoutine = null;
		}
	}

	private IEnumerator MoveRoutine(Vector3 target, float time, System.Action onComplete)
	{
		Vector3 start = transform.position;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			SetPosition(Vector3.Lerp(start, target, Mathf.Clamp01(elapsed / time)));
			yield return null;
		}

		SetPosition(target);
		_moveRoutine = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Moves to the point's x and y, keeping the zoom, inside the camera's range when one is set.
	/// </summary>
	private void SetPosition(Vector3 position)
	{
		position.z = transform.position.z;
		if (edge.EdgeXmin < edge.EdgeXmax)
		{
			position.x = Mathf.Clamp(position.x, edge.EdgeXmin, edge.EdgeXmax);
		}
		if (edge.EdgeYmin < edge.EdgeYmax)
		{
			position.y = Mathf.Clamp(position.y, edge.EdgeYmin, edge.EdgeYmax);
		}
		transform.position = position;
	}
}
