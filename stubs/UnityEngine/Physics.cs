// Stand-in for the Unity engine's physics and navigation (not a physics engine): colliders as plain
// shapes (sphere, capsule, axis-aligned box), queries by layer mask, trigger contact sending
// OnTriggerEnter, Rigidbody velocity and gravity, CharacterController.Move and a NavMeshAgent that
// steers straight toward its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct Bounds
	{
		public Vector3 min, max;
		public Vector3 center { get { return (min + max) / 2f; } }
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		/// <summary>Axis-aligned world bounds.</summary>
		public abstract Bounds bounds { get; }
		/// <summary>Distance from the point to the shape, 0 inside.</summary>
		internal virtual float Distance(Vector3 p) { return Vector3.Distance(p, bounds.ClosestPoint(p)); }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
		protected Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		protected float Scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 h = Vector3.Scale(size, transform.lossyScale) / 2f, c = WorldCenter;
				h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
				return new Bounds { min = c - h, max = c + h };
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override Bounds bounds { get { float r = radius * Scale; Vector3 c = WorldCenter; return new Bounds { min = c - Vector3.one * r, max = c + Vector3.one * r }; } }
		internal override float Distance(Vector3 p) { return Math.Max(0f, Vector3.Distance(p, WorldCenter) - radius * Scale); }
	}

	/// <summary>Upright capsules only (the characters').</summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal float Radius { get { return radius * Scale; } }
		internal Vector3 Bottom { get { return WorldCenter - Vector3.up * Math.Max(0f, height * Scale / 2f - Radius); } }
		internal Vector3 Top { get { return WorldCenter + Vector3.up * Math.Max(0f, height * Scale / 2f - Radius); } }
		public override Bounds bounds { get { Vector3 r = Vector3.one * Radius; return new Bounds { min = Bottom - r, max = Top + r }; } }
		internal override float Distance(Vector3 p)
		{
			Vector3 a = Bottom, b = Top;
			float t = a == b ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude);
			return Math.Max(0f, Vector3.Distance(p, a + (b - a) * t) - Radius);
		}
	}

	/// <summary>A collider that moves only through Move, and stops at solid colliders it would enter.</summary>
	public class CharacterController : CapsuleCollider
	{
		public bool isGrounded { get; private set; }

		public CharacterController() { height = 1.8f; radius = 0.4f; }

		public void Move(Vector3 motion)
		{
			if (!Live) return;
			Vector3 start = transform.position;
			transform.position = start + motion;
			if (Physics.Touching(this).Any(c => !c.isTrigger && !(c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic)))
				transform.position = start;
			isGrounded = true;
		}
	}

	public class MeshCollider : BoxCollider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public float mass = 1f;
		public float drag;
		public void AddForce(Vector3 force) { velocity += force / mass; }
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 velocity;
		public float stoppingDistance;
		public Vector3 destination { get; private set; }
		public bool hasPath { get; private set; }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}
		public void Stop() { hasPath = false; }
		public void ResetPath() { hasPath = false; }

		internal void Step(float dt)
		{
			Vector3 p = transform.position;
			if (velocity != Vector3.zero)
			{
				transform.position = p + velocity * dt;
				return;
			}
			if (!hasPath || speed <= 0f) return;
			Vector3 flat = new Vector3(destination.x - p.x, 0f, destination.z - p.z);
			if (flat.magnitude <= Math.Max(stoppingDistance, 0.05f)) { hasPath = false; return; }
			transform.position = Vector3.MoveTowards(p, new Vector3(destination.x, p.y, destination.z), speed * dt);
			transform.rotation = Quaternion.LookRotation(flat);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~0;
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static Physics() { Engine.PhysicsStep += Step; }

		static IEnumerable<Collider> All(int mask, QueryTriggerInteraction q)
		{
			return Engine.objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));
		}

		internal static IEnumerable<Collider> Touching(Collider self)
		{
			return All(~0, QueryTriggerInteraction.Collide).Where(c => c != self && !c.transform.IsChildOf(self.transform.root) && Overlap(self, c));
		}

		/// <summary>Whether two shapes overlap: a capsule or sphere as its core segment against the other's distance, else the boxes.</summary>
		static bool Overlap(Collider a, Collider b)
		{
			Bounds x = a.bounds, y = b.bounds;
			if (x.min.x > y.max.x || y.min.x > x.max.x || x.min.y > y.max.y || y.min.y > x.max.y || x.min.z > y.max.z || y.min.z > x.max.z) return false;
			if (a is SphereCollider s) return b.Distance(s.bounds.center) <= (s.bounds.max.x - s.bounds.min.x) / 2f;
			if (b is SphereCollider) return Overlap(b, a);
			if (a is CapsuleCollider c) return Segment(c.Bottom, c.Top, 8).Any(p => b.Distance(p) <= c.Radius);
			if (b is CapsuleCollider) return Overlap(b, a);
			return true;
		}

		static IEnumerable<Vector3> Segment(Vector3 a, Vector3 b, int steps)
		{
			for (int i = 0; i <= steps; i++) yield return Vector3.Lerp(a, b, (float)i / steps);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			return All(layerMask, q).Where(c => c.Distance(position) <= radius).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			int steps = Math.Max(1, (int)(Vector3.Distance(start, end) / 0.05f));
			List<Collider> colliders = All(layerMask, q).ToList();
			return Segment(start, end, steps).Any(p => colliders.Any(c => c.Distance(p) <= 0f));
		}

		/// <summary>Sweeps a box (half extents, turned by orientation) along the direction; one hit for each collider, nearest first.</summary>
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 dir = direction.normalized;
			List<Vector3> offsets = new List<Vector3>();
			for (int i = -1; i <= 1; i++) for (int j = -1; j <= 1; j++) for (int k = -1; k <= 1; k++) offsets.Add(orientation * new Vector3(halfExtents.x * i, halfExtents.y * j, halfExtents.z * k));
			float reach = Math.Min(maxDistance, 200f);
			Dictionary<Collider, RaycastHit> hits = new Dictionary<Collider, RaycastHit>();
			List<Collider> colliders = All(layerMask, q).ToList();
			for (float d = 0f; d <= reach; d += 0.1f)
			{
				foreach (Collider c in colliders)
				{
					if (hits.ContainsKey(c)) continue;
					foreach (Vector3 o in offsets)
					{
						Vector3 p = center + o + dir * d;
						if (c.Distance(p) <= 0.05f) { hits[c] = new RaycastHit { collider = c, point = p, distance = d }; break; }
					}
				}
			}
			return hits.Values.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Each frame: moves bodies and agents, then sends OnTriggerEnter for each new trigger contact.</summary>
		static void Step()
		{
			float dt = Time.deltaTime;
			foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy).ToList())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb != null && !rb.isKinematic)
				{
					if (rb.useGravity) rb.velocity += gravity * dt;
					g.transform.position += rb.velocity * dt;
				}
				NavMeshAgent agent = g.GetComponent<NavMeshAgent>();
				if (agent != null && agent.enabled) agent.Step(dt);
			}
			List<Collider> live = All(~0, QueryTriggerInteraction.Collide).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in live.Where(c => c.isTrigger))
				foreach (Collider o in live)
					if (o != t && o.transform.root != t.transform.root && Overlap(t, o)) now.Add((t, o));
			foreach ((Collider t, Collider o) in now.ToList())
			{
				if (contacts.Contains((t, o)) || !t.Live || !o.Live) continue;
				Send(t, o);
				if (!(o.isTrigger && now.Contains((o, t)))) Send(o, t);
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		/// <summary>OnTriggerEnter(other) reaches the collider's object and, for a child collider, the object holding its Rigidbody.</summary>
		static void Send(Collider self, Collider other)
		{
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject g in targets)
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					if (mb.isActiveAndEnabled && other.Live) Engine.Send(mb, "OnTriggerEnter", new object[] { other });
		}
	}
}
