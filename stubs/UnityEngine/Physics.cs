// Stand-in for the Unity engine's physics and navigation (not a physics engine): colliders as plain
// convex shapes (sphere, capsule, box, turned with their object), queries by layer mask, trigger
// contact sending OnTriggerEnter, Rigidbody velocity and gravity, CharacterController.Move and a
// NavMeshAgent that steers straight toward its destination. Motion stops at the level's static
// colliders (those without a Rigidbody that are not characters); characters step over low ones.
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
		internal bool Intersects(Bounds o, float margin = 0f)
		{
			return min.x <= o.max.x + margin && o.min.x <= max.x + margin && min.y <= o.max.y + margin && o.min.y <= max.y + margin && min.z <= o.max.z + margin && o.min.z <= max.z + margin;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		/// <summary>The Rigidbody's transform when the collider belongs to one, as in the engine.</summary>
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : collider?.transform; } }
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
		/// <summary>The point of the shape nearest to p (p itself inside).</summary>
		internal abstract Vector3 Closest(Vector3 p);
		internal float Distance(Vector3 p) { return Vector3.Distance(p, Closest(p)); }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
		protected Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		protected float Scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	/// <summary>A box turned with its object.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Physics.BoxBounds(WorldCenter, transform.rotation, Vector3.Scale(size, transform.lossyScale) / 2f); } }
		internal override Vector3 Closest(Vector3 p) { return Physics.BoxClosest(WorldCenter, transform.rotation, Vector3.Scale(size, transform.lossyScale) / 2f, p); }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override Bounds bounds { get { float r = radius * Scale; Vector3 c = WorldCenter; return new Bounds { min = c - Vector3.one * r, max = c + Vector3.one * r }; } }
		internal override Vector3 Closest(Vector3 p) { return Physics.Round(WorldCenter, radius * Scale, p); }
	}

	/// <summary>A capsule along its object's up axis.</summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		internal float Radius { get { return radius * Scale; } }
		Vector3 Half { get { return transform.rotation * Vector3.up * Math.Max(0f, height * Scale / 2f - Radius); } }
		public override Bounds bounds
		{
			get
			{
				Vector3 a = WorldCenter - Half, b = WorldCenter + Half, r = Vector3.one * Radius;
				return new Bounds { min = Vector3.Min(a, b) - r, max = Vector3.Max(a, b) + r };
			}
		}
		internal override Vector3 Closest(Vector3 p) { return Physics.Round(Physics.SegmentClosest(WorldCenter - Half, WorldCenter + Half, p), Radius, p); }
	}

	/// <summary>A capsule that moves only through Move, stopping at the level's static colliders.</summary>
	public class CharacterController : CapsuleCollider
	{
		public float stepOffset = 0.3f;

		public CharacterController() { height = 1.8f; radius = 0.4f; }

		public void Move(Vector3 motion)
		{
			if (Live) transform.position = Physics.Reach(gameObject, transform.position, motion, stepOffset);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		/// <summary>Stopped by the level; it stays put until given a velocity.</summary>
		[NonSerialized] internal bool resting;
	}

	/// <summary>
	/// Steers its velocity toward its destination at speed (or toward rest without one) by its
	/// acceleration, and moves its object by that velocity; a velocity set from outside thus carries
	/// the object on and dies away, as the engine's agent does.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8f;
		public Vector3 velocity;
		Vector3 destination;
		bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		internal void Step(float dt)
		{
			Vector3 p = transform.position, desired = Vector3.zero;
			Vector3 flat = new Vector3(destination.x - p.x, 0f, destination.z - p.z);
			if (hasPath && flat.magnitude <= 0.05f) hasPath = false;
			if (hasPath && speed > 0f) desired = flat.normalized * speed;
			velocity = Vector3.MoveTowards(velocity, desired, acceleration * dt);
			if (velocity == Vector3.zero) { velocity = Vector3.zero; return; }
			Vector3 step = velocity * dt;
			if (desired != Vector3.zero)
			{
				if (step.magnitude > flat.magnitude) step = flat;
				transform.rotation = Quaternion.LookRotation(flat);
			}
			transform.position = Physics.Reach(gameObject, p, step, 0.3f);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~0;
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static Physics() { Engine.PhysicsStep += Step; }

		// --- shapes ---
		internal static Vector3 Round(Vector3 c, float r, Vector3 p)
		{
			Vector3 d = p - c;
			float m = d.magnitude;
			return m <= r ? p : c + d / m * r;
		}

		internal static Vector3 SegmentClosest(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		internal static Vector3 BoxClosest(Vector3 c, Quaternion rot, Vector3 half, Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rot) * (p - c);
			Vector3 h = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			return c + rot * Vector3.Max(-h, Vector3.Min(h, l));
		}

		internal static Bounds BoxBounds(Vector3 c, Quaternion rot, Vector3 half)
		{
			Vector3 ex = rot * new Vector3(half.x, 0, 0), ey = rot * new Vector3(0, half.y, 0), ez = rot * new Vector3(0, 0, half.z);
			Vector3 h = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
			return new Bounds { min = c - h, max = c + h };
		}

		/// <summary>Distance between two convex shapes given by their nearest-point maps (alternating projection).</summary>
		static float Gap(Func<Vector3, Vector3> a, Vector3 start, Func<Vector3, Vector3> b)
		{
			Vector3 p = start, q = b(p);
			for (int i = 0; i < 12; i++)
			{
				p = a(q);
				Vector3 next = b(p);
				if ((next - q).sqrMagnitude < 1e-8f) { q = next; break; }
				q = next;
			}
			return Vector3.Distance(p, q);
		}

		static bool Overlap(Collider a, Collider b)
		{
			return a.bounds.Intersects(b.bounds) && Gap(a.Closest, a.bounds.center, b.Closest) <= 1e-3f;
		}

		// --- queries ---
		/// <summary>The active objects, found from the scene's roots down through active children only.</summary>
		static List<GameObject> Active()
		{
			List<GameObject> found = new List<GameObject>();
			Stack<Transform> open = new Stack<Transform>(Engine.objects.Where(g => g.transform.parentT == null && g.activeSelfFlag && !g.isPrefab && !g.destroyed).Select(g => g.transform));
			while (open.Count > 0)
			{
				Transform t = open.Pop();
				found.Add(t.gameObject);
				foreach (Transform c in t.children) if (c.gameObject.activeSelfFlag) open.Push(c);
			}
			return found;
		}

		static IEnumerable<Collider> All(int mask, QueryTriggerInteraction q)
		{
			return Active().Where(g => (mask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			return All(layerMask, q).Where(c => c.Distance(position) <= radius).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			Bounds line = new Bounds { min = Vector3.Min(start, end), max = Vector3.Max(start, end) };
			return All(layerMask, q).Any(c => c.bounds.Intersects(line) && Gap(p => SegmentClosest(start, end, p), start, c.Closest) <= 1e-3f);
		}

		/// <summary>Sweeps a box (half extents, turned by orientation) along the direction in steps of 0.1; one hit for each collider, nearest first.</summary>
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 dir = direction.normalized;
			float reach = Math.Min(maxDistance, 500f);
			Bounds start = BoxBounds(center, orientation, halfExtents), end = BoxBounds(center + dir * reach, orientation, halfExtents);
			Bounds swept = new Bounds { min = Vector3.Min(start.min, end.min), max = Vector3.Max(start.max, end.max) };
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in All(layerMask, q).Where(c => c.bounds.Intersects(swept)))
			{
				for (float d = 0f; d <= reach; d += 0.1f)
				{
					Vector3 at = center + dir * d;
					Func<Vector3, Vector3> box = p => BoxClosest(at, orientation, halfExtents, p);
					if (Gap(box, at, c.Closest) > 0.05f) continue;
					hits.Add(new RaycastHit { collider = c, distance = d });
					break;
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// --- motion ---
		/// <summary>Level geometry: colliders with no Rigidbody that are not characters.</summary>
		static bool IsStatic(Collider c)
		{
			return !c.isTrigger && !(c is CharacterController) && c.GetComponent<NavMeshAgent>() == null && c.attachedRigidbody == null;
		}

		static List<Collider> levelSolids;
		static int levelSolidsFrame = -1;
		/// <summary>The level geometry of this frame.</summary>
		static List<Collider> Solids()
		{
			if (levelSolidsFrame != Time.frameCount) { levelSolids = All(~0, QueryTriggerInteraction.Ignore).Where(IsStatic).ToList(); levelSolidsFrame = Time.frameCount; }
			return levelSolids;
		}

		/// <summary>Whether the mover's own solid colliders meet static geometry higher than its feet plus the step (every piece for a step of -infinity).</summary>
		static bool Blocked(GameObject mover, float step, List<Collider> solids)
		{
			float feet = mover.transform.position.y + step;
			foreach (Collider own in mover.GetComponents<Collider>())
			{
				if (!own.Live || own.isTrigger) continue;
				foreach (Collider s in solids) if (s.gameObject != mover && s.bounds.max.y > feet && Overlap(own, s)) return true;
			}
			return false;
		}

		/// <summary>Where a motion from start ends: whole if free, else as far as it goes along each axis in turn (sliding along walls).</summary>
		internal static Vector3 Reach(GameObject mover, Vector3 start, Vector3 motion, float step)
		{
			List<Collider> solids = Solids();
			Transform t = mover.transform;
			t.position = start;
			if (Blocked(mover, step, solids)) return start + motion;
			t.position = start + motion;
			if (!Blocked(mover, step, solids)) return start + motion;
			Vector3 p = start;
			foreach (Vector3 axis in new[] { new Vector3(motion.x, 0, 0), new Vector3(0, motion.y, 0), new Vector3(0, 0, motion.z) })
			{
				if (axis == Vector3.zero) continue;
				float lo = 0f, hi = 1f;
				t.position = p + axis;
				if (!Blocked(mover, step, solids)) lo = 1f;
				else for (int i = 0; i < 6; i++)
				{
					float mid = (lo + hi) / 2f;
					t.position = p + axis * mid;
					if (Blocked(mover, step, solids)) hi = mid; else lo = mid;
				}
				p += axis * lo;
			}
			t.position = start;
			return p;
		}

		/// <summary>Each frame: moves bodies and agents, then sends OnTriggerEnter for each new trigger contact.</summary>
		static void Step()
		{
			float dt = Time.deltaTime;
			foreach (GameObject g in Active())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb != null && !rb.isKinematic && !(rb.resting && rb.velocity == Vector3.zero))
				{
					rb.resting = false;
					if (rb.useGravity) rb.velocity += gravity * dt;
					Vector3 from = g.transform.position;
					g.transform.position = from + rb.velocity * dt;
					// A solid body stops and rests where it meets the level (a ragdoll limb on the floor).
					if (rb.detectCollisions && g.GetComponents<Collider>().Any(c => c.Live && !c.isTrigger) && Blocked(g, float.NegativeInfinity, Solids()))
					{
						g.transform.position = from;
						rb.velocity = Vector3.zero;
						rb.resting = true;
					}
				}
				NavMeshAgent agent = g.GetComponent<NavMeshAgent>();
				if (agent != null && agent.enabled) agent.Step(dt);
			}
			List<Collider> live = All(~0, QueryTriggerInteraction.Collide).ToList();
			Dictionary<Collider, Bounds> box = live.ToDictionary(c => c, c => c.bounds);
			Dictionary<Collider, Rigidbody> body = live.ToDictionary(c => c, c => c.attachedRigidbody);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> order = new List<(Collider, Collider)>();
			foreach (Collider t in live.Where(c => c.isTrigger))
				foreach (Collider o in live)
				{
					if (o == t || o.gameObject == t.gameObject || (body[t] != null && body[t] == body[o])) continue;
					if (box[t].Intersects(box[o]) && Gap(t.Closest, box[t].center, o.Closest) <= 1e-3f && now.Add((t, o))) order.Add((t, o));
				}
			foreach ((Collider t, Collider o) in order)
			{
				if (contacts.Contains((t, o)) || !t.Live || !o.Live) continue;
				Send(t, o);
				if (!(o.isTrigger && now.Contains((o, t))) && t.Live && o.Live) Send(o, t);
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
