// Stands in for the Unity engine: physics (rigidbodies, colliders, rays, queries). No physics engine: bodies take their wheels' drive and move by their velocity, queries and triggers test world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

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
		public float distance { get; set; }
		/// <summary>
		/// Always the collider's own transform, unlike Unity, whose RaycastHit.transform gives the
		/// Rigidbody's transform when the collider belongs to one.
		/// </summary>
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

	// Built by whoever reports a contact (OnCollisionEnter); the engine itself never collides anything (no collision response).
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
		/// <summary>
		/// AddForce, AddTorque and AddExplosionForce do nothing in this stub, unlike Unity, where
		/// they change the body's velocity or spin.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Always misses and gives a default hit, unlike Unity's Collider.Raycast, which tests the
		/// ray against this collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// The box is scaled but not rotated, unlike Unity, whose bounds are the world box around
		/// the rotated collider.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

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
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;   // the axis the height lies along: 0 x, 1 y, 2 z
		public override Bounds bounds
		{
			get
			{
				float h = System.Math.Max(height, 2f * radius), d = 2f * radius;
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d), transform.lossyScale));
			}
		}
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
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => First(Cast(origin, 0, direction, maxDistance, layerMask), out hitInfo);
		/// <summary>
		/// Overloads without a layer mask take every layer, Ignore Raycast included, unlike Unity,
		/// whose default mask leaves that layer out.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => First(Cast(ray.origin, 0, ray.direction, maxDistance, ~0), out hitInfo);
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, 0, direction, maxDistance, layerMask);
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) => First(Cast(ray.origin, radius, ray.direction, maxDistance, ~0), out hitInfo);
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) => Cast(origin, radius, direction, maxDistance, ~0);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
			Colliders(layerMask).Where(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();

		static bool First(RaycastHit[] hits, out RaycastHit hitInfo) { hitInfo = hits.FirstOrDefault(); return hits.Length > 0; }
		static IEnumerable<Collider> Colliders(int layerMask) =>
			Host.objects.Where(g => (layerMask & 1 << g.layer) != 0 && g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled).ToArray();

		// A sphere (radius 0: a ray) swept from origin: the colliders whose world bounds it enters within maxDistance, nearest first.
		// One it already overlaps at the origin is not hit, as Unity's casts have it.
		static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			Vector3 d = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 lo = b.min - Vector3.one * radius, hi = b.max + Vector3.one * radius;
				float enter = float.NegativeInfinity, exit = maxDistance;
				foreach (var (o, v, l, h) in new[] { (origin.x, d.x, lo.x, hi.x), (origin.y, d.y, lo.y, hi.y), (origin.z, d.z, lo.z, hi.z) })
				{
					if (v == 0) { if (o < l || o > h) exit = -1; continue; }
					float t1 = (l - o) / v, t2 = (h - o) / v;
					enter = Math.Max(enter, Math.Min(t1, t2)); exit = Math.Min(exit, Math.Max(t1, t2));
				}
				// The hit normal is the reverse of the cast direction, unlike Unity, which gives
				// the surface normal at the hit point.
				if (enter > 0 && enter <= exit) hits.Add(new RaycastHit { collider = c, point = c.ClosestPointOnBounds(origin + d * enter), normal = -d, distance = enter });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// One fixed step, after the FixedUpdate calls: each free body gains its wheels' drive along its forward and moves by its
		// velocity; then OnTriggerEnter / OnTriggerExit go to both objects where a body's collider begins or ends to overlap a trigger.
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
		internal static void Simulate(float dt)
		{
			foreach (var rb in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Rigidbody>()).ToArray())
			{
				if (rb.isKinematic || rb.constraints == RigidbodyConstraints.FreezeAll) continue;
				float drive = rb.GetComponentsInChildren<WheelCollider>().Sum(w => w.motorTorque / w.radius);
				rb.velocity += rb.transform.forward * (drive / rb.mass * dt);
				rb.position += rb.velocity * dt;
			}
			var bodies = Colliders(~0).ToDictionary(c => c, c => c.GetComponentInParent<Rigidbody>());   // each collider's body, once a step
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in bodies.Keys)
				if (bodies[a] != null)
					foreach (var b in bodies.Keys)
						if ((a.isTrigger || b.isTrigger) && bodies[b] != bodies[a] && !now.Contains((b, a)) && a.bounds.Intersects(b.bounds)) now.Add((a, b));
			foreach (var p in now) if (!_touching.Contains(p) && !_touching.Contains((p.Item2, p.Item1))) Message(p, "OnTriggerEnter");
			foreach (var p in _touching) if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && bodies.ContainsKey(p.Item1) && bodies.ContainsKey(p.Item2)) Message(p, "OnTriggerExit");
			_touching = now;
		}
		static void Message((Collider a, Collider b) p, string name)
		{
			Host.Send(new[] { p.a.gameObject }, name, p.b, SendMessageOptions.DontRequireReceiver);
			Host.Send(new[] { p.b.gameObject }, name, p.a, SendMessageOptions.DontRequireReceiver);
		}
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
		/// <summary>
		/// Never hits anything, unlike Unity's Physics2D.RaycastAll, which returns the 2D colliders
		/// along the ray.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }
	}
}
