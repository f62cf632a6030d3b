// Stand-in for Unity's physics (UnityEngine): rigidbodies integrated on the fixed step, box/sphere/mesh colliders
// as world boxes, collision and trigger messages for overlapping pairs, raycasts, linecasts and sphere overlaps.
// No contact solver: overlapping bodies are reported, not pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Simulate steps each rigidbody, then tests every pair of enabled colliders by their world
	/// boxes and compares the pairs with the last step's to send Enter, Stay and Exit messages.
	/// Unlike Unity, every shape but the sphere is handled as a box, and contact points and normals
	/// come from the overlap of those boxes.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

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
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component
	{
		const float MaxAngularVelocity = 7f;
		Vector3 vel, angVel, accel, dv, angAccel, dw;
		bool sleeping;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 centerOfMass;

		public Vector3 velocity { get { return vel; } set { vel = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angVel; } set { angVel = value; sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		float Mass { get { return Math.Max(mass, 1e-7f); } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Push(force, mode, false); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { Push(transform.TransformDirection(force), mode, false); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Push(torque, mode, true); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Push(transform.TransformDirection(torque), mode, true); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			Push(force, mode, false);
			Push(Vector3.Cross(position - worldCenterOfMass, force), mode, true);
		}

		// Pushes away from the explosion (moved down by upwardsModifier), falling off linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 c = worldCenterOfMass;
			float dist = (c - explosionPosition).magnitude;
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			Vector3 dir = c - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.magnitude > 1e-6f ? dir / dir.magnitude : Vector3.up;
			Push(dir * (explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f)), mode, false);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return vel + Vector3.Cross(angVel, worldPoint - worldCenterOfMass); }
		/// <summary>
		/// Unity applies MovePosition during the next physics step; this stub sets the transform at
		/// once.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { sleeping = true; vel = angVel = Vector3.zero; }

		// Forces and impulses become velocity changes: linear ones over the mass, torques over the box inertia.
		void Push(Vector3 v, ForceMode mode, bool angular)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse)
				v = angular ? InvInertia(v) : v / Mass;
			bool perSecond = mode == ForceMode.Force || mode == ForceMode.Acceleration;
			if (angular) { if (perSecond) angAccel += v; else dw += v; }
			else { if (perSecond) accel += v; else dv += v; }
			sleeping = false;
		}

		// Inertia of a solid box the size of the object's collider (scalar mass when it has none), in body axes.
		Vector3 InvInertia(Vector3 torque)
		{
			Collider c = GetComponent<Collider>();
			Vector3 s = c != null ? c.ScaledSize() : Vector3.zero;
			float m = Mass;
			Vector3 l = transform.InverseTransformDirection(torque);
			if (s.x * s.x + s.y * s.y + s.z * s.z < 1e-12f)
				return torque / m;
			float k = m / 12f, min = m * 1e-4f;
			l = new Vector3(l.x / Math.Max(k * (s.y * s.y + s.z * s.z), min), l.y / Math.Max(k * (s.x * s.x + s.z * s.z), min), l.z / Math.Max(k * (s.x * s.x + s.y * s.y), min));
			return transform.TransformDirection(l);
		}

		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping) {
				accel = dv = angAccel = dw = Vector3.zero;
				return;
			}
			vel += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + dv;
			vel *= Clamp01(1f - drag * dt);
			angVel += angAccel * dt + dw;
			angVel *= Clamp01(1f - angularDrag * dt);
			if (angVel.magnitude > MaxAngularVelocity)
				angVel = angVel * (MaxAngularVelocity / angVel.magnitude);
			accel = dv = angAccel = dw = Vector3.zero;
			transform.position = transform.position + vel * dt;
			float w = angVel.magnitude;
			if (w > 1e-9f) {
				Vector3 com = worldCenterOfMass;
				Quaternion q = Quaternion.AngleAxis(w * dt * 57.29578f, angVel / w);
				Quaternion r = q * transform.rotation;
				float n = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
				transform.rotation = new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n);
				transform.position = com + q * (transform.position - com);
			}
		}

		static float Clamp01(float f) { return f < 0f ? 0f : f > 1f ? 1f : f; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get {
				Vector3 min, max;
				World(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 n, dir = Physics.Unit(ray.direction);
			if (dir.magnitude == 0f || !Cast(ray.origin, dir, maxDistance, out d, out n))
				return false;
			hitInfo = new RaycastHit { point = ray.origin + dir * d, normal = n, distance = d, collider = this };
			return true;
		}

		// The collider's box in its transform's local space (spheres answer through Sphere instead).
		internal abstract void LocalBox(out Vector3 center, out Vector3 size);

		internal virtual bool Sphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0f; return false; }

		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

		internal Vector3 ScaledSize()
		{
			Vector3 c, s, l = transform.lossyScale;
			LocalBox(out c, out s);
			return new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), Math.Abs(s.z * l.z));
		}

		// Axis-aligned world box around the collider under its transform.
		internal void World(out Vector3 min, out Vector3 max)
		{
			Vector3 c, s;
			float r;
			if (Sphere(out c, out r)) {
				min = c - new Vector3(r, r, r);
				max = c + new Vector3(r, r, r);
				return;
			}
			LocalBox(out c, out s);
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) != 0 ? s.x : -s.x, (i & 2) != 0 ? s.y : -s.y, (i & 4) != 0 ? s.z : -s.z) * 0.5f);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}

		// Entry distance of a unit-direction ray; a ray starting inside the collider does not hit it, as in Unity.
		internal bool Cast(Vector3 o, Vector3 d, float maxDistance, out float dist, out Vector3 normal)
		{
			dist = 0f;
			normal = Vector3.zero;
			Vector3 c, s;
			float r;
			if (Sphere(out c, out r)) {
				Vector3 oc = o - c;
				float b = Physics.Dot(oc, d), q = Physics.Dot(oc, oc) - r * r, disc = b * b - q;
				if (q <= 0f || disc < 0f)
					return false;
				dist = -b - (float)Math.Sqrt(disc);
				if (dist < 0f || dist > maxDistance)
					return false;
				normal = Physics.Unit(o + d * dist - c);
				return true;
			}
			// Oriented box: the ray goes into local space, where the parameter along it stays the world distance.
			LocalBox(out c, out s);
			Vector3 lo = transform.InverseTransformPoint(o) - c, ld = transform.InverseTransformPoint(o + d) - c - lo;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z, h = (i == 0 ? s.x : i == 1 ? s.y : s.z) * 0.5f;
				if (Math.Abs(di) < 1e-12f) {
					if (oi < -h || oi > h)
						return false;
					continue;
				}
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
			}
			if (axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDistance)
				return false;
			dist = tmin;
			float sign = (axis == 0 ? ld.x : axis == 1 ? ld.y : ld.z) > 0f ? -1f : 1f;
			normal = Physics.Unit(transform.TransformDirection(new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f)));
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = size; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = new Vector3(2f * radius, 2f * radius, 2f * radius); }
		internal override bool Sphere(out Vector3 c, out float r)
		{
			c = transform.position;
			r = radius * MaxAbs(transform.lossyScale);
			return true;
		}
	}

	// The mesh is the object's MeshFilter mesh; it counts as its local bounds (a unit box without one).
	public class MeshCollider : Collider
	{
		public bool convex;

		/// <summary>
		/// Unity collides against the mesh's triangles, or against its convex hull when convex is
		/// set; here the mesh gives only a box, and convex changes nothing.
		/// </summary>
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = mf != null ? mf.mesh : null;
			Vector3[] v = m != null ? m.vertices : null;
			if (v == null || v.Length == 0) {
				c = Vector3.zero;
				s = new Vector3(1f, 1f, 1f);
				return;
			}
			Vector3 min = v[0], max = v[0];
			foreach (Vector3 p in v) {
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			c = (min + max) * 0.5f;
			s = max - min;
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;

		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = Vector3.zero; s = new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius); }

		/// <summary>
		/// Unity's Move collides, slides along what it meets and reports the touched sides; here
		/// the full motion is applied and the result is always None.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}
	}

	// Where each playing particle system last met a collider; ParticleSystem.GetCollisionEvents reports it.
	internal static class ParticleHits
	{
		public static Dictionary<ParticleSystem, Vector3> Points = new Dictionary<ParticleSystem, Vector3>();
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity = DefaultGravity;

		enum Kind { None, Collision, Trigger }

		class Contact { public Collider a, b; public Kind kind; public Vector3 point, normal; }

		class Shape
		{
			public Collider c;
			public Vector3 min, max, sc;
			public float sr;
			public bool sphere, body, dynamic;
			public Rigidbody rb;
			public ParticleSystem ps;
		}

		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		static Physics() { Engine.Resetting += Reset; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 d = Unit(direction);
			if (d.magnitude == 0f)
				return false;
			bool found = false;
			foreach (Collider c in Engine.Active<Collider>().ToArray()) {
				float dist;
				Vector3 n;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Cast(origin, d, maxDistance, out dist, out n))
					continue;
				if (!found || dist < hitInfo.distance)
					hitInfo = new RaycastHit { point = origin + d * dist, normal = n, distance = dist, collider = c };
				found = true;
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (Collider c in Engine.Active<Collider>().ToArray())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Touches(Describe(c), position, radius))
					list.Add(c);
			return list.ToArray();
		}

		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		internal static Vector3 Unit(Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-9f ? v / m : Vector3.zero;
		}

		// The engine calls Simulate after each FixedUpdate pass; Reset runs when the engine forgets everything.
		internal static void Reset()
		{
			gravity = DefaultGravity;
			contacts.Clear();
			ParticleHits.Points.Clear();
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Engine.Active<Rigidbody>().ToArray())
				rb.Integrate(dt);
			Shape[] shapes = Engine.Active<Collider>().Where(c => c.enabled).Select(Describe).ToArray();
			var now = new Dictionary<long, Contact>();
			for (int i = 0; i < shapes.Length; i++)
				for (int j = i + 1; j < shapes.Length; j++) {
					Shape a = shapes[i], b = shapes[j];
					if (a.c.GetInstanceID() > b.c.GetInstanceID()) { Shape t = a; a = b; b = t; }
					if ((a.rb != null && a.rb == b.rb) || !(a.body || b.body || a.ps != null || b.ps != null) || !Overlap(a, b))
						continue;
					var k = new Contact { a = a.c, b = b.c };
					// Any rigidbody counts as dynamic here. Unlike Unity, a kinematic body
					// touching a collider that has no rigidbody therefore gets collision messages.
					k.kind = a.c.isTrigger || b.c.isTrigger ? (a.body || b.body ? Kind.Trigger : Kind.None) : (a.dynamic || b.dynamic ? Kind.Collision : Kind.None);
					Vector3 lo = new Vector3(Math.Max(a.min.x, b.min.x), Math.Max(a.min.y, b.min.y), Math.Max(a.min.z, b.min.z));
					Vector3 hi = new Vector3(Math.Min(a.max.x, b.max.x), Math.Min(a.max.y, b.max.y), Math.Min(a.max.z, b.max.z));
					// Unity reports the real contact points. Here one point is used, the centre of
					// the two world boxes' overlap, with its normal on the axis where that overlap
					// is thinnest.
					k.point = (lo + hi) * 0.5f;
					Vector3 ext = hi - lo, away = (a.min + a.max) - (b.min + b.max);
					k.normal = ext.x <= ext.y && ext.x <= ext.z ? new Vector3(away.x < 0f ? -1f : 1f, 0f, 0f)
						: ext.y <= ext.z ? new Vector3(0f, away.y < 0f ? -1f : 1f, 0f) : new Vector3(0f, 0f, away.z < 0f ? -1f : 1f);
					long key = ((long)a.c.GetInstanceID() << 32) ^ (uint)b.c.GetInstanceID();
					now[key] = k;
					// No particles are simulated. OnParticleCollision is sent once, when a playing
					// system's own collider starts to overlap another; Unity sends it when emitted
					// particles hit colliders.
					if (!contacts.ContainsKey(key)) {
						ParticleHit(a, b, k.point);
						ParticleHit(b, a, k.point);
					}
				}
			var before = contacts;
			contacts = now;
			foreach (var e in now) {
				Contact old;
				if (before.TryGetValue(e.Key, out old) && old.kind == e.Value.kind)
					Send(e.Value, "Stay");
				else {
					if (old != null)
						Send(old, "Exit");
					Send(e.Value, "Enter");
				}
			}
			foreach (var e in before)
				if (!now.ContainsKey(e.Key))
					Send(e.Value, "Exit");
		}

		static Shape Describe(Collider c)
		{
			var s = new Shape { c = c, rb = c.attachedRigidbody };
			c.World(out s.min, out s.max);
			s.sphere = c.Sphere(out s.sc, out s.sr);
			s.body = s.rb != null || c is CharacterController;
			s.dynamic = s.rb != null;
			ParticleSystem ps = c.GetComponent<ParticleSystem>();
			s.ps = ps != null && ps.isPlaying ? ps : null;
			return s;
		}

		static bool Touches(Shape s, Vector3 p, float r)
		{
			if (s.sphere)
				return (p - s.sc).magnitude <= r + s.sr;
			Vector3 q = new Vector3(Math.Max(s.min.x, Math.Min(p.x, s.max.x)), Math.Max(s.min.y, Math.Min(p.y, s.max.y)), Math.Max(s.min.z, Math.Min(p.z, s.max.z)));
			return (p - q).magnitude <= r;
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z)
				return false;
			return a.sphere ? Touches(b, a.sc, a.sr) : b.sphere ? Touches(a, b.sc, b.sr) : true;
		}

		static void ParticleHit(Shape self, Shape other, Vector3 point)
		{
			if (self.ps == null || !self.c)
				return;
			ParticleHits.Points[self.ps] = point;
			Engine.Send(self.c.gameObject, "OnParticleCollision", other.c.gameObject);
		}

		static void Send(Contact k, string phase)
		{
			if (k.kind == Kind.None)
				return;
			Deliver(k.a, k.b, k, phase, 1f);
			Deliver(k.b, k.a, k, phase, -1f);
		}

		// Messages go to the collider's object and, when it differs, to its rigidbody's object, as Unity does.
		static void Deliver(Collider self, Collider other, Contact k, string phase, float side)
		{
			if (!self)
				return;
			object arg = other;
			if (k.kind == Kind.Collision) {
				Rigidbody ra = self.attachedRigidbody, rb = other ? other.attachedRigidbody : null;
				arg = new Collision {
					collider = other,
					relativeVelocity = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero),
					contacts = new[] { new ContactPoint { point = k.point, normal = k.normal * side } }
				};
			}
			string msg = (k.kind == Kind.Trigger ? "OnTrigger" : "OnCollision") + phase;
			GameObject go = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			Engine.Send(go, msg, arg);
			if (body != null && body.gameObject != go && body.gameObject)
				Engine.Send(body.gameObject, msg, arg);
		}
	}
}
