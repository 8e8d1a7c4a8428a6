// Part of the Unity engine stand-in: plain physics (Rigidbody, sphere/box colliders, raycasts, trigger and collision messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints;

		[NonSerialized] internal Vector3 force, torque, deltaV, deltaW;
		[NonSerialized] internal bool sleeping;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode) { Accumulate(f, mode, ref force, ref deltaV); }
		// Torque uses a unit inertia per unit mass: plain, enough to make a body spin.
		public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode)
		{
			AddForce(f, mode);
			Accumulate(Vector3.Cross(position - transform.position, f), mode, ref torque, ref deltaW);
		}
		/// <summary>Force and Acceleration act over the next step, Impulse and VelocityChange at once; Force and Impulse per unit mass.</summary>
		void Accumulate(Vector3 v, ForceMode mode, ref Vector3 continuous, ref Vector3 instant)
		{
			// A force or torque added to a sleeping body is dropped here, and the body stays
			// asleep; in Unity, adding a force wakes the Rigidbody and then applies the force.
			if (isKinematic || sleeping) return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) v /= Mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) continuous += v;
			else instant += v;
		}

		public void Sleep() { sleeping = true; force = torque = deltaV = deltaW = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		float Mass { get { return mass > 0f ? mass : 1f; } }
		/// <summary>
		/// A sleeping body gets zero inverse mass, so Resolve pushes only the other body and never
		/// wakes this one. In Unity, a sleeping Rigidbody is woken when it is hit and then moves.
		/// </summary>
		internal float InverseMass { get { return isKinematic || sleeping ? 0f : 1f / Mass; } }

		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping) { force = torque = deltaV = deltaW = Vector3.zero; return; }
			Vector3 a = force + (useGravity ? Physics.gravity : Vector3.zero);
			velocity += a * dt + deltaV;
			velocity *= 1f / (1f + drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			transform.position += velocity * dt;

			angularVelocity += torque * dt + deltaW;
			angularVelocity *= 1f / (1f + angularDrag * dt);
			if (angularVelocity.sqrMagnitude > maxAngularVelocity * maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			// Angular velocity is cleared only when all three FreezeRotation flags are set. A
			// single FreezeRotationX, Y or Z flag has no effect here, unlike Unity, which locks
			// each flagged axis on its own.
			if (freezeRotation) angularVelocity = Vector3.zero;
			float speed = angularVelocity.magnitude;
			if (speed > 1e-6f)
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
			force = torque = deltaV = deltaW = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Solid { get { return false; } }
		internal bool Live { get { return !destroyed && enabled && go != null && !go.destroyed && !go.isAsset && go.activeInHierarchy; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override bool Solid { get { return true; } }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Solid { get { return true; } }
		/// <summary>
		/// Rotation is ignored here: the box becomes the axis-aligned box of its scaled size around
		/// the transformed center. Contacts and raycasts use that box, unlike Unity, where a
		/// BoxCollider turns with its transform.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	/// <summary>
	/// The body is empty and Solid stays false, so this collider is never collected into shapes. It
	/// takes part in no contact, trigger, raycast or overlap query, unlike Unity, where a
	/// MeshCollider collides and can be hit.
	/// </summary>
	public class MeshCollider : Collider { }

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		const float ContactOffset = 0.01f;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		struct PairKey : IEquatable<PairKey>
		{
			public Collider a, b;
			public bool trigger;
			public bool Equals(PairKey o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) && trigger == o.trigger; }
			public override bool Equals(object o) { return o is PairKey && Equals((PairKey)o); }
			public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID() ^ (trigger ? 1 : 0); }
		}
		struct Contact
		{
			public PairKey key;
			public Vector3 normal;   // points from b toward a
			public Vector3 point;
			public float depth;
			public Vector3 relativeVelocity; // velocity of a relative to b
		}
		struct Shape
		{
			public Collider c;
			public Rigidbody rb;
			public bool sphere;
			public Vector3 center;
			public float radius;
			public Vector3 min, max;
		}

		static Dictionary<PairKey, bool> pairs = new Dictionary<PairKey, bool>();

		public static void Reset()
		{
			pairs = new Dictionary<PairKey, bool>();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		public static void Forget(Component c)
		{
			if (!(c is Collider)) return;
			foreach (PairKey k in pairs.Keys.ToArray())
				if (ReferenceEquals(k.a, c) || ReferenceEquals(k.b, c)) pairs.Remove(k);
		}

		// ---------------------------------------------------------------- the step
		public static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<GameObject> objects = EngineHost.SceneObjects();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Rigidbody rb = c as Rigidbody;
					if (rb != null && !rb.destroyed) rb.Integrate(dt);
				}
			}

			List<Shape> shapes = Shapes(objects);
			shapes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
			List<Contact> current = new List<Contact>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= shapes[i].max.x + ContactOffset; j++)
				{
					Shape a = shapes[i], b = shapes[j];
					if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (trigger)
					{
						if (a.rb == null && b.rb == null) continue;
					}
					else
					{
						if (!Dynamic(a.rb) && !Dynamic(b.rb)) continue;
						if ((a.rb != null && !a.rb.detectCollisions) || (b.rb != null && !b.rb.detectCollisions)) continue;
					}
					if (a.c.GetInstanceID() > b.c.GetInstanceID()) { Shape t = a; a = b; b = t; }
					// Measured where the pushes before this contact left the bodies.
					a = MakeShape(a.c);
					b = MakeShape(b.c);
					Contact ct;
					if (!Overlap(a, b, trigger ? 0f : ContactOffset, out ct)) continue;
					ct.key = new PairKey { a = a.c, b = b.c, trigger = trigger };
					ct.relativeVelocity = Velocity(a.rb) - Velocity(b.rb);
					current.Add(ct);
					if (!trigger && ct.depth > 0f) Resolve(a.rb, b.rb, ct);
				}

			Dictionary<PairKey, bool> previous = pairs;
			pairs = new Dictionary<PairKey, bool>();
			foreach (Contact ct in current) pairs[ct.key] = true;
			foreach (Contact ct in current)
			{
				bool stay = previous.ContainsKey(ct.key);
				if (ct.key.trigger) SendTrigger(ct.key, stay ? "OnTriggerStay" : "OnTriggerEnter");
				else SendCollision(ct, stay ? "OnCollisionStay" : "OnCollisionEnter");
			}
			foreach (PairKey k in previous.Keys)
			{
				if (pairs.ContainsKey(k) || !k.a.Live || !k.b.Live) continue;
				if (k.trigger) SendTrigger(k, "OnTriggerExit");
				else SendCollision(new Contact { key = k }, "OnCollisionExit");
			}
		}

		static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }
		static Vector3 Velocity(Rigidbody rb) { return rb != null && !rb.isKinematic ? rb.velocity : Vector3.zero; }

		static List<Shape> Shapes(List<GameObject> objects)
		{
			List<Shape> shapes = new List<Shape>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component comp in go.components)
				{
					Collider c = comp as Collider;
					if (c == null || !c.Solid || !c.Live) continue;
					shapes.Add(MakeShape(c));
				}
			}
			return shapes;
		}
		static Shape MakeShape(Collider c)
		{
			Shape s = new Shape { c = c, rb = c.attachedRigidbody };
			SphereCollider sc = c as SphereCollider;
			if (sc != null)
			{
				s.sphere = true;
				s.center = sc.WorldCenter;
				s.radius = sc.WorldRadius;
				Vector3 r = new Vector3(s.radius, s.radius, s.radius);
				s.min = s.center - r;
				s.max = s.center + r;
			}
			else
			{
				Bounds b = c.bounds;
				s.center = b.center;
				s.min = b.min;
				s.max = b.max;
			}
			return s;
		}

		static bool Overlap(Shape a, Shape b, float tolerance, out Contact ct)
		{
			ct = new Contact();
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.center - b.center;
				float dist = d.magnitude;
				ct.depth = a.radius + b.radius - dist;
				if (ct.depth <= -tolerance) return false;
				ct.normal = dist > 1e-6f ? d / dist : Vector3.up;
				ct.point = b.center + ct.normal * (b.radius - ct.depth * 0.5f);
				return true;
			}
			if (a.sphere || b.sphere)
			{
				Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
				if (!SphereBox(s.center, s.radius, box.min, box.max, tolerance, out ct)) return false;
				if (!a.sphere) ct.normal = -ct.normal;
				return true;
			}
			float best = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = Mathf.Min(a.max[i], b.max[i]) - Mathf.Max(a.min[i], b.min[i]);
				if (o <= -tolerance) return false;
				if (o < best) { best = o; axis = i; }
			}
			ct.depth = best;
			Vector3 n = Vector3.zero;
			n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			ct.normal = n;
			ct.point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
			return true;
		}
		// Normal points from the box toward the sphere.
		static bool SphereBox(Vector3 c, float r, Vector3 min, Vector3 max, float tolerance, out Contact ct)
		{
			ct = new Contact();
			Vector3 q = Vector3.Max(min, Vector3.Min(max, c));
			Vector3 d = c - q;
			float dist = d.magnitude;
			if (dist > 1e-6f)
			{
				ct.depth = r - dist;
				if (ct.depth <= -tolerance) return false;
				ct.normal = d / dist;
				ct.point = q;
				return true;
			}
			float best = float.PositiveInfinity;
			Vector3 n = Vector3.up;
			for (int i = 0; i < 3; i++)
			{
				float toMax = max[i] - c[i], toMin = c[i] - min[i];
				if (toMax < best) { best = toMax; n = Vector3.zero; n[i] = 1f; }
				if (toMin < best) { best = toMin; n = Vector3.zero; n[i] = -1f; }
			}
			ct.depth = r + best;
			ct.normal = n;
			ct.point = c + n * best;
			return true;
		}

		// Pushes the movable bodies apart and removes the approaching part of their relative velocity.
		static void Resolve(Rigidbody ra, Rigidbody rb, Contact ct)
		{
			float ia = ra != null ? ra.InverseMass : 0f, ib = rb != null ? rb.InverseMass : 0f;
			float sum = ia + ib;
			if (sum <= 0f) return;
			Vector3 n = ct.normal;
			if (ia > 0f) ra.transform.position += n * (ct.depth * ia / sum);
			if (ib > 0f) rb.transform.position -= n * (ct.depth * ib / sum);
			Vector3 va = ia > 0f ? ra.velocity : Vector3.zero, vb = ib > 0f ? rb.velocity : Vector3.zero;
			float vn = Vector3.Dot(va - vb, n);
			if (vn >= 0f) return;
			// Only the approaching part of the normal velocity is removed, with no bounce and no
			// friction along the surface. Unity applies the friction and bounciness of the physics
			// material, and its default material has friction.
			float j = -vn / sum;
			if (ia > 0f) ra.velocity += n * (j * ia);
			if (ib > 0f) rb.velocity -= n * (j * ib);
		}

		// ---------------------------------------------------------------- messages
		static void SendTrigger(PairKey k, string message)
		{
			SendTo(k.a, message, k.b);
			SendTo(k.b, message, k.a);
		}
		static void SendCollision(Contact ct, string message)
		{
			Collider a = ct.key.a, b = ct.key.b;
			bool exit = message == "OnCollisionExit";
			SendTo(a, message, MakeCollision(a, b, ct.normal, ct.point, ct.relativeVelocity, exit));
			SendTo(b, message, MakeCollision(b, a, -ct.normal, ct.point, -ct.relativeVelocity, exit));
		}
		static Collision MakeCollision(Collider self, Collider other, Vector3 normal, Vector3 point, Vector3 relVel, bool exit)
		{
			Collision c = new Collision { collider = other, rigidbody = other.attachedRigidbody, relativeVelocity = relVel };
			if (!exit) c.contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } };
			return c;
		}
		// To every MonoBehaviour of the collider's object, and of its Rigidbody's object if that is another one.
		static void SendTo(Collider receiver, string message, object arg)
		{
			if (receiver.destroyed) return;
			GameObject own = receiver.gameObject;
			Deliver(own, message, arg);
			Rigidbody rb = receiver.attachedRigidbody;
			if (rb != null && rb.gameObject != own) Deliver(rb.gameObject, message, arg);
		}
		static void Deliver(GameObject go, string message, object arg)
		{
			if (go == null || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.awoken || !go.activeInHierarchy) continue;
				EngineHost.CallMessage(mb, message, arg);
			}
		}

		// ---------------------------------------------------------------- queries
		internal static bool RayTest(Collider c, Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			SphereCollider sc = c as SphereCollider;
			if (sc != null)
			{
				Vector3 center = sc.WorldCenter;
				float r = sc.WorldRadius;
				Vector3 oc = origin - center;
				float cc = Vector3.Dot(oc, oc) - r * r;
				if (cc <= 0f) return false; // starts inside: not hit, as in Unity
				float bq = Vector3.Dot(oc, dir);
				float disc = bq * bq - cc;
				if (bq > 0f || disc < 0f) return false;
				float t = -bq - Mathf.Sqrt(disc);
				if (t < 0f || t > maxDistance) return false;
				hit.point = origin + dir * t;
				hit.normal = (hit.point - center).normalized;
				hit.distance = t;
				hit.collider = c;
				return true;
			}
			if (c is BoxCollider)
			{
				Bounds b = c.bounds;
				if (b.Contains(origin)) return false;
				float t;
				if (!b.IntersectRay(new Ray(origin, dir), out t) || t > maxDistance) return false;
				hit.point = origin + dir * t;
				Vector3 local = hit.point - b.center, ext = b.extents;
				int axis = 0;
				float best = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float gap = Mathf.Abs(ext[i] - Mathf.Abs(local[i]));
					if (gap < best) { best = gap; axis = i; }
				}
				Vector3 n = Vector3.zero;
				n[axis] = local[axis] >= 0f ? 1f : -1f;
				hit.normal = n;
				hit.distance = t;
				hit.collider = c;
				return true;
			}
			return false;
		}

		static List<RaycastHit> RayAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude < 0.5f || maxDistance < 0f) return hits;
			foreach (Shape s in Shapes(EngineHost.SceneObjects()))
			{
				if ((layerMask & (1 << s.c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (RayTest(s.c, origin, dir, maxDistance, out h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToList();
		}
		static bool RayFirst(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			List<RaycastHit> hits = RayAll(origin, direction, maxDistance, layerMask);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return RayFirst(origin, direction, distance, DefaultRaycastLayers, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return RayFirst(ray.origin, ray.direction, distance, layerMask, out hitInfo); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return RayFirst(start, d, d.magnitude, layerMask, out hitInfo);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<KeyValuePair<Collider, float>> found = new List<KeyValuePair<Collider, float>>();
			foreach (Shape s in Shapes(EngineHost.SceneObjects()))
			{
				if ((layerMask & (1 << s.c.gameObject.layer)) == 0) continue;
				float gap = s.sphere
					? (position - s.center).magnitude - s.radius
					: (Vector3.Max(s.min, Vector3.Min(s.max, position)) - position).magnitude;
				if (gap <= radius) found.Add(new KeyValuePair<Collider, float>(s.c, gap));
			}
			return found.OrderBy(p => p.Value).Select(p => p.Key).ToArray();
		}
	}
}
