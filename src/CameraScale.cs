/*
 * Zooms the camera by moving it along z, either from a two-finger pinch read each frame or from
 * one-unit mouse scroll steps in pcScale. Z stays between maxZ (the more negative bound) and minZ,
 * and x/y stay inside CameraControl's clamp rectangle inset by the camera's width and height.
 * After each zoom, CameraControl recomputes its size, and the distance becomes a stepped scale
 * that is stored and broadcast through the static OnCamera event. The z position is saved to prefs
 * as an integer on disable and restored by LoadCameraScale.
 */
using UnityEngine;

public class CameraScale : MonoSingleton<CameraScale>
{
	/// <summary>
	/// Static, so listeners can subscribe without an instance reference; it is raised with the
	/// stepped scale after every zoom change.
	/// </summary>
	public static event cameraDelegate OnCamera;

	public float FixedScale
	{
		get
		{
			return this._fixedScale;
		}
	}

	public enum GetCameraZ
	{
		GetZMax,
		GetZMin,
		GetZCurrent
	}

	private void Start()
	{
		// The camera references are cached before the first FindCameraSize and CloudScale, so
		// listeners get a scale before any zoom input.
		this.cameraTransform = Camera.main.transform;
		this.cameraControl = base.GetComponent<CameraControl>();
		this.cameraControl.FindCameraSize();
		this.CloudScale();
	}

	public void LoadCameraScale()
	{
		Vector3 position = base.transform.position;
		// The saved value is an int, so 0 also means nothing was saved and falls back to the
		// default start z.
		position.z = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.CameraPosition);
		if (position.z == 0f)
		{
			position.z = CameraControl.CamDefaultStartPosition.z;
		}
		base.transform.position = position;
	}

	public float GetZ(CameraScale.GetCameraZ getZ)
	{
		float result = 0f;
		// Any value outside the three members returns 0.
		switch (getZ)
		{
		case CameraScale.GetCameraZ.GetZMax:
			result = this.maxZ;
			break;
		case CameraScale.GetCameraZ.GetZMin:
			result = this.minZ;
			break;
		case CameraScale.GetCameraZ.GetZCurrent:
			result = this.cameraTransform.localPosition.z;
			break;
		}
		return result;
	}

	public void ScaleSettings()
	{
		// Screens of 7 inches or more may zoom out to -12, while smaller ones stop at -10; minZ is
		// -7 in both cases.
		switch ((AppManager.instance.screenInchFloat >= 7f) ? 1 : 0)
		{
		case 1:
			this.minZ = minCameraZPos;
			this.maxZ = maxCameraZPos;
			break;
		case 0:
			this.minZ = minCameraZPos;
			this.maxZ = -10f;
			break;
		}
	}

	public void mobileScale()
	{
		if (this.cameraControl.isReplace)
		{
			return;
		}
		if (Input.touchCount == 2)
		{
			Touch touch = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);
			// The previous finger distance (position minus deltaPosition) minus the current
			// distance is negative when the fingers spread, which raises z toward minZ. For
			// example, going from 100 px to 120 px gives num -20, so z -10 becomes 10 at zoomSpeed
			// 1 and is clamped back to -7.
			Vector2 a = touch.position - touch.deltaPosition;
			Vector2 b = touch2.position - touch2.deltaPosition;
			float magnitude = (a - b).magnitude;
			float magnitude2 = (touch.position - touch2.position).magnitude;
			float num = magnitude - magnitude2;
			Vector3 position = this.cameraTransform.position;
			position.z += num * this.zoomSpeed * -1f;
			this.cameraTransform.position = position;
			// maxZ is the more negative bound, so it is the lower Clamp argument; the clamp runs
			// before FindCameraSize and CloudScale so both see the final position.
			this.cameraTransform.localPosition = new Vector3(Mathf.Clamp(this.cameraTransform.localPosition.x, this.cameraControl.clampTopLeft.x + this.cameraControl.CameraWidth, this.cameraControl.clampRightBottom.x - this.cameraControl.CameraWidth), Mathf.Clamp(this.cameraTransform.localPosition.y, this.cameraControl.clampRightBottom.y + this.cameraControl.CameraHeight, this.cameraControl.clampTopLeft.y - this.cameraControl.CameraHeight), Mathf.Clamp(this.cameraTransform.localPosition.z, this.maxZ, this.minZ));
			this.cameraControl.FindCameraSize();
			this.CloudScale();
		}
	}

	public void pcScale()
	{
		if (this.cameraControl.isReplace)
		{
			return;
		}
		if (Input.GetAxis("Mouse ScrollWheel") > 0f)
		{
			// A step happens only when the whole step stays in range; at z -7.5 with minZ -7,
			// scrolling in does nothing.
			if (this.cameraTransform.localPosition.z + 1f <= this.minZ)
			{
				this.cameraTransform.localPosition += new Vector3(0f, 0f, 1f);
				this.cameraControl.FindCameraSize();
				this.CloudScale();
			}
		}
		else if (Input.GetAxis("Mouse ScrollWheel") < 0f && this.cameraTransform.localPosition.z - 1f >= this.maxZ)
		{
			this.cameraTransform.localPosition -= new Vector3(0f, 0f, 1f);
			this.cameraControl.FindCameraSize();
			this.CloudScale();
		}
		// Runs on every call, even without scroll input.
		this.cameraTransform.localPosition = new Vector3(Mathf.Clamp(this.cameraTransform.localPosition.x, this.cameraControl.clampTopLeft.x + this.cameraControl.CameraWidth, this.cameraControl.clampRightBottom.x - this.cameraControl.CameraWidth), Mathf.Clamp(this.cameraTransform.localPosition.y, this.cameraControl.clampRightBottom.y + this.cameraControl.CameraHeight, this.cameraControl.clampTopLeft.y - this.cameraControl.CameraHeight), this.cameraTransform.localPosition.z);
	}

	public void CloudScale()
	{
		// Z positions within the bounds are negative, so the absolute value serves as distance,
		// e.g. -8.4 gives 8.4.
		this.CloudScale(Mathf.Abs(base.transform.localPosition.z));
	}

	public void CloudScale(float scaleZ)
	{
		this.UpdateFixedScale(scaleZ);
		if (CameraScale.OnCamera != null)
		{
			CameraScale.OnCamera(this._fixedScale);
		}
	}

	private void UpdateFixedScale(float scaleZ)
	{
		// One-unit bands map distance to 0.9 through 1.6, so 8.4 falls in [8,9) and gives 1.2;
		// values between 5.5 and 6 match no band and keep 0.9.
		float fixedScale = 0.9f;
		if (scaleZ <= 5.5f)
		{
			fixedScale = 0.9f;
		}
		else if (scaleZ >= 6f && scaleZ < 7f)
		{
			fixedScale = 1f;
		}
		else if (scaleZ >= 7f && scaleZ < 8f)
		{
			fixedScale = 1.1f;
		}
		else if (scaleZ >= 8f && scaleZ < 9f)
		{
			fixedScale = 1.2f;
		}
		else if (scaleZ >= 9f && scaleZ < 10f)
		{
			fixedScale = 1.3f;
		}
		else if (scaleZ >= 10f && scaleZ < 11f)
		{
			fixedScale = 1.4f;
		}
		else if (scaleZ >= 11f && scaleZ < 12f)
		{
			fixedScale = 1.5f;
		}
		else if (scaleZ >= 12f)
		{
			fixedScale = 1.6f;
		}
		this._fixedScale = fixedScale;
	}

	private void Update()
	{
		// No pinch zoom is read during the tutorial.
		if (WorldManager.instance.IsTutorial)
		{
			return;
		}
		this.mobileScale();
	}

	private void OnDisable()
	{
		this.SaveCameraScale();
	}

	private void SaveCameraScale()
	{
		// The cast truncates toward zero, so -8.7 is saved as -8.
		int value = (int)base.transform.position.z;
		SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.CameraPosition, value);
	}

	/// <summary>
	/// These are the starting z limits; ScaleSettings may narrow maxZ.
	/// </summary>
	private const float minCameraZPos = -7f;

	private const float maxCameraZPos = -12f;

	private float _fixedScale;

	private Transform cameraTransform;

	private float minZ = -7f;

	private float maxZ = -12f;

	public CameraControl cameraControl;

	public float zoomSpeed = 1f;

	public delegate void cameraDelegate(float scale);
}
