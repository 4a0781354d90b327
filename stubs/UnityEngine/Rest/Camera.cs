// Stands in for UnityEngine.Camera. Nothing is rendered; the camera holds its settings and maps points with a
// plain orthographic projection in its own transform's frame (view height 2 * orthographicSize world units,
// full-screen viewport of Screen.width x Screen.height pixels, looking along its local +z).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float m_Aspect = -1f;
		private float m_NearClipPlane = 0.3f;
		private int m_CullingMask = -1;

		// Half the view height in world units (Unity's default size); no game code reads it.
		internal float orthographicSize = 5f;

		// The first enabled, active camera tagged "MainCamera"; failing that one named so, then any enabled,
		// active camera.
		public static Camera main
		{
			get
			{
				Camera named = null, any = null;
				foreach (Camera camera in Resources.FindObjectsOfTypeAll<Camera>())
				{
					// Scene cameras on active objects only (not prefabs or asset copies).
					if (!IsFindable(camera) || !camera.enabled)
						continue;
					if (camera.gameObject.tag == "MainCamera")
						return camera;
					string name = camera.gameObject.name;
					if (named == null && (name == "Main Camera" || name == "MainCamera"))
						named = camera;
					if (any == null)
						any = camera;
				}
				return named != null ? named : any;
			}
		}

		// Follows the screen's shape until set, as in Unity.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f); }
			set { m_Aspect = value; }
		}

		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return transform.TransformPoint(new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			return ViewportPointToRay(ScreenToViewport(pos));
		}

		// Starts on the near plane and runs along the camera's view direction.
		public Ray ViewportPointToRay(Vector3 pos)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(origin, transform.rotation * new Vector3(0f, 0f, 1f));
		}

		private static Vector3 ScreenToViewport(Vector3 position)
		{
			float width = Screen.width > 0 ? Screen.width : 1;
			float height = Screen.height > 0 ? Screen.height : 1;
			return new Vector3(position.x / width, position.y / height, position.z);
		}
	}
}
