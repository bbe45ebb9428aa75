// Plain stand-in of the Unity 4 scripting API: box colliders, rigidbodies, raycasts, and contact messages from overlapping boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _origin, _direction;

		public Ray(Vector3 origin, Vector3 direction) { _origin = origin; _direction = direction.normalized; }

		public Vector3 origin { get { return _origin; } set { _origin = value; } }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return _origin + _direction * distance; }
		public override string ToString() { return "Origin: " + _origin + ", Dir: " + _direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		public Transform transform
		{
			get
			{
				Rigidbody rb = rigidbody;
				if (rb != null) return rb.transform;
				return collider != null ? collider.transform : null;
			}
		}
	}

	public struct Bounds
	{
		Vector3 _center, _extents;

		public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 extents { get { return _extents; } set { _extents = value; } }
		public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
		public Vector3 min { get { return _center - _extents; } }
		public Vector3 max { get { return _center + _extents; } }

		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		public void Encapsulate(Vector3 p)
		{
			Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p);
			_center = (a + b) * 0.5f;
			_extents = (b - a) * 0.5f;
		}

		// The axis-aligned box around a box of the given size, turned by rot around its centre.
		internal static Bounds FromOrientedBox(Vector3 center, Quaternion rot, Vector3 size)
		{
			Vector3 ax = rot * new Vector3(size.x * 0.5f, 0f, 0f);
			Vector3 ay = rot * new Vector3(0f, size.y * 0.5f, 0f);
			Vector3 az = rot * new Vector3(0f, 0f, size.z * 0.5f);
			Bounds b = new Bounds();
			b._center = center;
			b._extents = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return b;
		}

		public override string ToString() { return "Center: " + _center + ", Extents: " + _extents; }
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112,
		FreezeAll = 126
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;

		public PhysicMaterial() { name = "Default"; }
		public PhysicMaterial(string name) { this.name = name; }
	}

	// Every collider is a box on its transform: a plain Collider is a unit box at the origin,
	// a BoxCollider has its own centre and size; both are scaled and turned by the transform.
	public class Collider : Component
	{
		bool _enabled = true;
		PhysicMaterial _material;

		public bool isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public PhysicMaterial material
		{
			// Once a material is set or made, this getter returns that same object, so material
			// and sharedMaterial are one. Unity's material getter gives a copy when the material
			// is shared, whereas edits here reach every user of it.
			get { if (_material == null) _material = new PhysicMaterial(); return _material; }
			set { _material = value; }
		}

		public PhysicMaterial sharedMaterial { get { return _material; } set { _material = value; } }

		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }

		// The nearest Rigidbody on this object or a parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				return Bounds.FromOrientedBox(t.TransformPoint(BoxCenter), t.rotation, Vector3.Scale(BoxSize, t.lossyScale));
			}
		}

		// Only this collider is tested; a disabled one or one on an inactive object is never hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return enabled && gameObject.activeInHierarchy && Physics.RaycastBox(this, ray, distance, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return size; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;

		// Forces (per unit mass per second) and velocity changes gathered until the next step.
		internal Vector3 accel, deltaV, angAccel, deltaW;
		internal bool hasMovePosition, hasMoveRotation;
		internal Vector3 movePosition;
		internal Quaternion moveRotation;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += force / Math.Max(mass, 1E-07f); break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: deltaV += force / Math.Max(mass, 1E-07f); break;
				case ForceMode.VelocityChange: deltaV += force; break;
			}
		}

		// Torque turns the body as if its inertia were its mass about every axis.
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: angAccel += torque / Math.Max(mass, 1E-07f); break;
				case ForceMode.Acceleration: angAccel += torque; break;
				case ForceMode.Impulse: deltaW += torque / Math.Max(mass, 1E-07f); break;
				case ForceMode.VelocityChange: deltaW += torque; break;
			}
		}

		public void MovePosition(Vector3 position) { movePosition = position; hasMovePosition = true; }
		public void MoveRotation(Quaternion rot) { moveRotation = rot; hasMoveRotation = true; }

		internal bool Frozen(int axis) { return ((int)constraints & (2 << axis)) != 0; }
		internal bool FrozenRotation(int axis) { return ((int)constraints & (16 << axis)) != 0; }

		internal void Integrate(float dt)
		{
			Transform t = transform;
			if (hasMovePosition) { t.position = movePosition; hasMovePosition = false; }
			if (hasMoveRotation) { t.rotation = moveRotation; hasMoveRotation = false; }
			if (isKinematic)
			{
				accel = deltaV = angAccel = deltaW = Vector3.zero;
				return;
			}
			Vector3 v = velocity + accel * dt + deltaV;
			if (useGravity) v += Physics.gravity * dt;
			v *= Math.Max(0f, 1f - drag * dt);
			Vector3 w = angularVelocity + angAccel * dt + deltaW;
			w *= Math.Max(0f, 1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			accel = deltaV = angAccel = deltaW = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Frozen(i)) v[i] = 0f;
				if (FrozenRotation(i)) w[i] = 0f;
			}
			velocity = v;
			angularVelocity = w;
			if (v != Vector3.zero) t.position = t.position + v * dt;
			float speed = w.magnitude;
			if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
		}
	}

	// What a collision message carries about the other side.
	public class Collision
	{
		readonly Collider _collider;
		readonly Rigidbody _rigidbody;
		readonly Vector3 _relativeVelocity;

		internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity)
		{
			_collider = other;
			_rigidbody = otherBody;
			_relativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return _collider; } }
		public Rigidbody rigidbody { get { return _rigidbody; } }
		public Vector3 relativeVelocity { get { return _relativeVelocity; } }
		public Transform transform { get { return _rigidbody != null ? _rigidbody.transform : _collider.transform; } }
		public GameObject gameObject { get { return _rigidbody != null ? _rigidbody.gameObject : _collider.gameObject; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static int solverIterationCount = 6;

		// Boxes closer than this still count as touching, so a body resting on another stays in contact.
		const float ContactSkin = 0.01f;
		const float StepTolerance = 0.1f;

		// ---- raycasts ----

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }

		// The nearest enabled collider on an active object, within the mask, that the ray enters.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c == null || !c.enabled) continue;
				GameObject g = c.gameObject;
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				RaycastHit h;
				if (RaycastBox(c, ray, distance, out h) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		// Slab test in the box's own frame; a ray starting inside the box does not hit it.
		internal static bool RaycastBox(Collider c, Ray ray, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Transform t = c.transform;
			Quaternion rot = t.rotation, inv = Quaternion.Inverse(rot);
			Vector3 half = Vector3.Scale(c.BoxSize, t.lossyScale) * 0.5f;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			Vector3 o = inv * (ray.origin - t.TransformPoint(c.BoxCenter));
			Vector3 d = inv * ray.direction;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f || tmin > distance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hit.collider = c;
			hit.distance = tmin;
			hit.point = ray.GetPoint(tmin);
			hit.normal = rot * n;
			return true;
		}

		// ---- the fixed step ----

		struct Box
		{
			public Collider c;
			public Rigidbody rb;
			public Vector3 min, max;
		}

		sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider, Collider>>
		{
			public bool Equals(KeyValuePair<Collider, Collider> a, KeyValuePair<Collider, Collider> b)
			{
				return (ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value))
					|| (ReferenceEquals(a.Key, b.Value) && ReferenceEquals(a.Value, b.Key));
			}

			public int GetHashCode(KeyValuePair<Collider, Collider> p)
			{
				return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value);
			}
		}

		// Pairs in contact after the last step, and whether each is a trigger pair.
		static Dictionary<KeyValuePair<Collider, Collider>, bool> contacts = new Dictionary<KeyValuePair<Collider, Collider>, bool>(new PairComparer());

		struct Message
		{
			public Collider to, about;
			public string name;
			public bool trigger;
			public Vector3 relativeVelocity;
		}

		static bool Live(Collider c)
		{
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || rb.detectCollisions;
		}

		static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

		// Called by the player loop once per fixed step after FixedUpdate: moves the rigidbodies, then
		// finds touching boxes, pushes non-trigger bodies apart and sends the contact messages.
		internal static void Step(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody rb = o as Rigidbody;
				if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
			}

			List<Box> boxes = new List<Box>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				Rigidbody rb = c.attachedRigidbody;
				if (rb != null && !rb.detectCollisions) continue;
				// Each collider enters the step as the axis-aligned box around its turned box, so
				// a rotated collider touches and is pushed by that larger box, unlike PhysX, which
				// collides the oriented box itself.
				Bounds b = c.bounds;
				boxes.Add(new Box { c = c, rb = rb, min = b.min, max = b.max });
			}
			boxes.Sort((a, b) => a.min.x.CompareTo(b.min.x));

			Dictionary<KeyValuePair<Collider, Collider>, bool> now = new Dictionary<KeyValuePair<Collider, Collider>, bool>(new PairComparer());
			List<Message> messages = new List<Message>();
			for (int i = 0; i < boxes.Count; i++)
			{
				Box a = boxes[i];
				for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= a.max.x + ContactSkin; j++)
				{
					Box b = boxes[j];
					if (a.rb == null && b.rb == null) continue;
					if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
					Vector3 pen = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
					if (pen.x < -ContactSkin || pen.y < -ContactSkin || pen.z < -ContactSkin) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					bool overlapping = pen.x > 0f && pen.y > 0f && pen.z > 0f;
					if (trigger ? !overlapping : !(Dynamic(a.rb) || Dynamic(b.rb))) continue;
					KeyValuePair<Collider, Collider> key = new KeyValuePair<Collider, Collider>(a.c, b.c);
					now[key] = trigger;
					bool was;
					bool known = contacts.TryGetValue(key, out was) && was == trigger;
					if (trigger)
						Pair(messages, a.c, b.c, known ? "OnTriggerStay" : "OnTriggerEnter", true, Vector3.zero);
					else
					{
						// Collisions send only OnCollisionEnter and, later, OnCollisionExit;
						// unlike Unity, no OnCollisionStay is sent while two bodies keep touching.
						if (!known)
						{
							Vector3 va = a.rb != null ? a.rb.velocity : Vector3.zero, vb = b.rb != null ? b.rb.velocity : Vector3.zero;
							Pair(messages, a.c, b.c, "OnCollisionEnter", false, va - vb);
						}
						if (overlapping) Separate(a, b, pen);
					}
				}
			}
			foreach (KeyValuePair<KeyValuePair<Collider, Collider>, bool> old in contacts)
			{
				if (now.ContainsKey(old.Key)) continue;
				Collider a = old.Key.Key, b = old.Key.Value;
				// A side that was destroyed, disabled or deactivated leaves without a message, as in the engine.
				if (!Live(a) || !Live(b)) continue;
				Pair(messages, a, b, old.Value ? "OnTriggerExit" : "OnCollisionExit", old.Value, Vector3.zero);
			}
			contacts = now;

			foreach (Message m in messages)
			{
				if (m.to == null || m.about == null) continue;
				object arg = m.trigger ? (object)m.about : new Collision(m.about, m.about.attachedRigidbody, m.relativeVelocity);
				GameObject g = m.to.gameObject;
				g.SendMessage(m.name, arg, SendMessageOptions.DontRequireReceiver);
				Rigidbody rb = m.to.attachedRigidbody;
				if (rb != null && rb.gameObject != g && m.to != null) rb.gameObject.SendMessage(m.name, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		static void Pair(List<Message> messages, Collider a, Collider b, string name, bool trigger, Vector3 relVel)
		{
			messages.Add(new Message { to = a, about = b, name = name, trigger = trigger, relativeVelocity = relVel });
			messages.Add(new Message { to = b, about = a, name = name, trigger = trigger, relativeVelocity = -relVel });
		}

		// Pushes the moving bodies out along the axis of least overlap and stops them moving into each other.
		static void Separate(Box a, Box b, Vector3 pen)
		{
			bool da = Dynamic(a.rb), db = Dynamic(b.rb);
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				bool free = (da && !a.rb.Frozen(i)) || (db && !b.rb.Frozen(i));
				if (free && (axis < 0 || pen[i] < pen[axis])) axis = i;
			}
			if (axis < 0) return;
			// A shallow overlap from above or below is settled upwards/downwards, so a body sliding
			// over the seam between two boxes is lifted rather than stopped.
			if (axis != 1 && pen.y <= StepTolerance && ((da && !a.rb.Frozen(1)) || (db && !b.rb.Frozen(1)))) axis = 1;
			float side = (a.min[axis] + a.max[axis]) >= (b.min[axis] + b.max[axis]) ? 1f : -1f;
			bool ma = da && !a.rb.Frozen(axis), mb = db && !b.rb.Frozen(axis);
			// Two moving bodies share the push, the lighter one moving more.
			float shareA = ma ? (mb ? b.rb.mass / Math.Max(a.rb.mass + b.rb.mass, 1E-07f) : 1f) : 0f;
			// Closing on that axis, the hit is inelastic: both leave at the shared (momentum-weighted)
			// velocity; a body that cannot move there (a static collider: 0) keeps its own.
			float va = a.rb != null ? a.rb.velocity[axis] : 0f, vb = b.rb != null ? b.rb.velocity[axis] : 0f;
			// The bounciness and friction of the colliders' materials play no part: a closing
			// speed always ends at the shared velocity, where PhysX would let a bouncy material
			// rebound.
			float shared = (va - vb) * side < 0f ? va * (1f - shareA) + vb * shareA : float.NaN;
			if (ma) Push(a.rb, axis, side, pen[axis] * shareA, shared);
			if (mb) Push(b.rb, axis, -side, pen[axis] * (1f - shareA), shared);
		}

		static void Push(Rigidbody rb, int axis, float side, float amount, float velocity)
		{
			Vector3 n = Vector3.zero;
			n[axis] = side;
			Transform t = rb.transform;
			t.position = t.position + n * amount;
			if (float.IsNaN(velocity)) return;
			Vector3 v = rb.velocity;
			v[axis] = velocity;
			rb.velocity = v;
		}
	}
}
