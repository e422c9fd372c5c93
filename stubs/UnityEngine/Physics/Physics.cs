// Stands in for the Unity engine: physics (rigidbodies, colliders, rays, queries). No physics engine: bodies keep their values, queries hit nothing.
namespace UnityEngine
{
	public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeAll = 126 }

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; set; }
	}

	// Built by whoever reports a contact (OnCollisionEnter); the engine itself never collides anything.
	public class Collision
	{
		public GameObject gameObject { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}

	public struct LayerMask
	{
		static readonly string[] _builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		int _mask;
		public static implicit operator int(LayerMask mask) { return mask._mask; }
		// Only the built-in layers are named here (the project's layer table is not present), others give no bit.
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { int i = System.Array.IndexOf(_builtin, n); if (i >= 0) mask |= 1 << i; }
			return mask;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
		}
	}

	public class BoxCollider : Collider { }

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public float motorTorque { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) { return new Collider[0]; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { float d = 2f * radius * transform.lossyScale.x; Vector3 p = transform.position; return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z), new Vector3(d, d, 0f)); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public static class Physics2D
	{
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }
	}
}
