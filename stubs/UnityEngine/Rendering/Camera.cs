// Stands in for the Unity engine: Camera (main/allCameras lookup and screen/world projection math; renders nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float? _aspect;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get { return _aspect ?? (float)Screen.width / Screen.height; } set { _aspect = value; } }
		public RenderTexture targetTexture { get; set; }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		// The enabled cameras of active objects; main is the first of them tagged "MainCamera".
		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				return list.ToArray();
			}
		}
		public static Camera main
		{
			get { foreach (var c in allCameras) if (c.gameObject.tag == "MainCamera") return c; return null; }
		}

		float TanHalf { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); } }

		// Perspective projection from the transform, fieldOfView and aspect; screen z is the distance along forward.
		Vector3 ScreenDirection(Vector3 p)
		{
			Transform t = transform;
			float nx = (2f * p.x / Screen.width - 1f) * TanHalf * aspect, ny = (2f * p.y / Screen.height - 1f) * TanHalf;
			return t.right * nx + t.up * ny + t.forward;
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, ScreenDirection(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float lx = Vector3.Dot(d, t.right), ly = Vector3.Dot(d, t.up), lz = Vector3.Dot(d, t.forward);
			return new Vector3((lx / (lz * TanHalf * aspect) + 1f) * 0.5f * Screen.width, (ly / (lz * TanHalf) + 1f) * 0.5f * Screen.height, lz);
		}
	}
}
