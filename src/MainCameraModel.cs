/*
 * Single shared instance giving cached access to the main camera's CameraControl, RaycastThrow and
 * CameraScale components, plus clamping of coordinates to CameraControl's unit edges.
 */
using UnityEngine;

public class MainCameraModel
{
	public static MainCameraModel Instance
	{
		get
		{
			return MainCameraModel.instance;
		}
	}

	public CameraControl cc
	{
		get
		{
			// The lookup repeats after the cached component is destroyed, because Unity's == null
			// is true for destroyed objects.
			if (this._cc == null)
			{
				this._cc = Camera.main.GetComponent<CameraControl>();
			}
			return this._cc;
		}
	}

	public RaycastThrow rt
	{
		get
		{
			if (this._rt == null)
			{
				this._rt = Camera.main.GetComponent<RaycastThrow>();
			}
			return this._rt;
		}
	}

	public CameraScale cs
	{
		get
		{
			if (this._cs == null)
			{
				this._cs = Camera.main.GetComponent<CameraScale>();
			}
			return this._cs;
		}
	}

	public Vector3 CheckMaxCoords(Vector3 coords)
	{
		// Each axis is clamped independently and z passes through unchanged, e.g. x 15 with
		// EdgeXmax 12 becomes 12.
		float x = coords.x;
		float y = coords.y;
		if (coords.x > this.cc.unitEdge.EdgeXmax)
		{
			x = this.cc.unitEdge.EdgeXmax;
		}
		else if (coords.x < this.cc.unitEdge.EdgeXmin)
		{
			x = this.cc.unitEdge.EdgeXmin;
		}
		if (coords.y > this.cc.unitEdge.EdgeYmax)
		{
			y = this.cc.unitEdge.EdgeYmax;
		}
		else if (coords.y < this.cc.unitEdge.EdgeYmin)
		{
			y = this.cc.unitEdge.EdgeYmin;
		}
		return new Vector3(x, y, coords.z);
	}

	static MainCameraModel()
	{
	}

	private MainCameraModel()
	{
	}

	/// <summary>
	/// Built once by the static initializer; the private constructor blocks other instances.
	/// </summary>
	private static readonly MainCameraModel instance = new MainCameraModel();

	private CameraControl _cc;

	private RaycastThrow _rt;

	private CameraScale _cs;
}
