// Stand-in for UnityEngine.Camera: perspective projection between the world, the viewport and the screen, from the camera's transform.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Behaviour b in EngineLoop.behaviours)
				{
					if (b is Camera camera && camera.live && !camera.isDestroyed && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float aspect => Screen.width / (float)Screen.height;

		public int pixelWidth => Screen.width;

		public int pixelHeight => Screen.height;

		// Half the view's height and width at one unit in front of the camera.
		float HalfHeight => (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);

		float HalfWidth => HalfHeight * aspect;

		/// <summary>Viewport x and y (0..1 across the view) and the depth in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float nx = local.x / (local.z * HalfWidth);
			float ny = local.y / (local.z * HalfHeight);
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		/// <summary>The world point at viewport x, y and at the depth z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Vector3 local = new Vector3(nx * HalfWidth * position.z, ny * HalfHeight * position.z, position.z);
			Transform t = transform;
			return t.position + t.rotation * local;
		}

		/// <summary>The ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			return new Ray(origin, origin - transform.position);
		}
	}
}
