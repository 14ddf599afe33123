// Stands in for Unity's UnityEngine.Physics (Unity 4 API), written for this project's scripts and the host.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Queries test the enabled colliders of active objects whose layer bit is in the mask. Triggers are hit (as
	// Unity 4 does by default); the default mask leaves out layer 2 ("Ignore Raycast"). Spheres are exact, every
	// other shape is its world axis-aligned box. A ray that starts inside a collider or on its surface does not hit it,
	// and a ray running along a face does not hit it. Physics.IgnoreCollision does not affect queries (as in Unity).
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		static Vector3 _gravity = DefaultGravity;

		// ---- Raycast ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask, out hitInfo);
		}

		// ---- Linecast ----

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Cast(start, d, 0f, PhysicsMath.Length(d), layerMask, out hitInfo);
		}

		// ---- Overlap ----

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				if (c.OverlapsSphere(position, radius)) result.Add(c);
			}
			return result.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				if (c.OverlapsSphere(position, radius)) return true;
			}
			return false;
		}

		// ---- Ignore pairs (remembered until Host.Reset; they never trigger nor collide) ----

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if ((object)collider1 == null || (object)collider2 == null) return;
			Pair p = new Pair(collider1, collider2);
			if (ignore) ignoredPairs.Add(p);
			else ignoredPairs.Remove(p);
		}

		internal static bool IsIgnored(Collider a, Collider b)
		{
			return ignoredPairs.Count > 0 && ignoredPairs.Contains(new Pair(a, b));
		}

		// ---- engine side ----

		// Unordered pair of colliders compared by reference.
		internal struct Pair : IEquatable<Pair>
		{
			internal readonly Collider A;
			internal readonly Collider B;

			internal Pair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(Pair o)
			{
				return ((object)A == (object)o.A && (object)B == (object)o.B) || ((object)A == (object)o.B && (object)B == (object)o.A);
			}

			public override bool Equals(object obj)
			{
				return obj is Pair && Equals((Pair)obj);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}

		static readonly HashSet<Pair> ignoredPairs = new HashSet<Pair>();
		static HashSet<Pair> triggerContacts = new HashSet<Pair>();
		static HashSet<Pair> collisionContacts = new HashSet<Pair>();

		internal static void ResetState()
		{
			ignoredPairs.Clear();
			triggerContacts.Clear();
			collisionContacts.Clear();
			_gravity = DefaultGravity;
		}

		// Enabled colliders of active, live objects.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			if (found == null) return result;
			foreach (Object o in found)
			{
				Collider c = o as Collider;
				if ((object)c != null && c.IsLive) result.Add(c);
			}
			return result;
		}

		static bool InMask(Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
		}

		static List<RaycastHit> CastCore(Vector3 origin, Vector3 direction, float radius, float distance, int layerMask, bool all)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = PhysicsMath.Normalized(direction);
			if (PhysicsMath.Length(dir) < 0.5f || distance < 0f || float.IsNaN(distance)) return hits;
			RaycastHit best = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				float t;
				Vector3 n;
				if (!c.RayShape(origin, dir, radius, out t, out n) || t > distance) continue;
				Vector3 point = origin + dir * t - n * radius;
				RaycastHit hit = RaycastHit.Make(c, point, n, t);
				if (all) hits.Add(hit);
				else if (!found || t < best.distance)
				{
					best = hit;
					found = true;
				}
			}
			if (all) hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			else if (found) hits.Add(best);
			return hits;
		}

		static bool Cast(Vector3 origin, Vector3 direction, float radius, float distance, int layerMask, out RaycastHit hitInfo)
		{
			List<RaycastHit> hits = CastCore(origin, direction, radius, distance, layerMask, false);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		static bool InHierarchyOf(Transform t, Transform root)
		{
			while (t != null)
			{
				if ((object)t == (object)root) return true;
				t = t.parent;
			}
			return false;
		}

		// CharacterController ground probe: the top of the nearest solid collider hit by a ray straight down from
		// `origin` within `reach`, leaving out the controller's own hierarchy and pairs ignored with it.
		internal static bool GroundBelow(CharacterController controller, Vector3 origin, float reach, out float groundY)
		{
			groundY = 0f;
			Vector3 down = new Vector3(0f, -1f, 0f);
			Transform root = controller.transform;
			bool found = false;
			float best = float.PositiveInfinity;
			foreach (Collider c in LiveColliders())
			{
				if ((object)c == (object)controller || c.isTrigger) continue;
				if (InHierarchyOf(c.transform, root) || IsIgnored(controller, c)) continue;
				float t;
				Vector3 n;
				if (!c.RayShape(origin, down, 0f, out t, out n) || t > reach || t >= best) continue;
				best = t;
				found = true;
			}
			if (found) groundY = origin.y - best;
			return found;
		}

		// ---- the physics step (called by the Host every fixed step after FixedUpdate) ----

		internal static void Simulate(float dt)
		{
			Integrate(dt);
			List<Collider> live = LiveColliders();
			UpdateTriggers(live);
			UpdateCollisions(live);
		}

		static int Depth(Transform t)
		{
			int d = 0;
			for (Transform p = t.parent; p != null; p = p.parent) d++;
			return d;
		}

		// Gravity, forces, drag, then position += velocity * dt and rotation by the angular velocity. Targets are
		// computed from the positions before the step and written parents first, so a body under another moving
		// body ends where its own velocity takes it.
		static void Integrate(float dt)
		{
			if (dt <= 0f) return;
			Object[] found = Object.FindObjectsOfType(typeof(Rigidbody));
			if (found == null || found.Length == 0) return;
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in found)
			{
				Rigidbody rb = o as Rigidbody;
				if ((object)rb != null && !rb.IsDestroyed && rb.gameObject.activeInHierarchy && rb.Simulated) bodies.Add(rb);
			}
			if (bodies.Count == 0) return;
			int n = bodies.Count;
			Vector3[] positions = new Vector3[n];
			Quaternion[] rotations = new Quaternion[n];
			int[] depths = new int[n];
			for (int i = 0; i < n; i++)
			{
				Rigidbody rb = bodies[i];
				Transform t = rb.transform;
				rb.IntegrateVelocity(dt, _gravity);
				positions[i] = t.position + rb.velocity * dt;
				Quaternion rot = t.rotation;
				Vector3 w = rb.AngularVelocityRaw;
				float speed = PhysicsMath.Length(w);
				if (speed > PhysicsMath.Epsilon)
					rot = PhysicsMath.Normalize(PhysicsMath.Multiply(PhysicsMath.AxisAngle(w / speed, speed * dt), rot));
				rotations[i] = rot;
				depths[i] = Depth(t);
			}
			int[] order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			Array.Sort(order, (a, b) => depths[a] != depths[b] ? depths[a].CompareTo(depths[b]) : a.CompareTo(b));
			foreach (int i in order)
			{
				Transform t = bodies[i].transform;
				t.position = positions[i];
				if (PhysicsMath.Length(bodies[i].AngularVelocityRaw) > PhysicsMath.Epsilon) t.rotation = rotations[i];
			}
		}

		// Does this collider take part in contacts this step?
		static bool DetectsContacts(Collider c)
		{
			Rigidbody rb = c.attachedRigidbody;
			return (object)rb == null || rb.detectCollisions;
		}

		static bool SameBody(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
		{
			if ((object)a.gameObject == (object)b.gameObject) return true;
			return (object)ra != null && (object)ra == (object)rb;
		}

		// Trigger pairs: a trigger and another collider whose boxes overlap, one side having a Rigidbody or being a
		// CharacterController. OnTriggerEnter on the first step, OnTriggerStay while it lasts, OnTriggerExit when the
		// boxes separate (as in Unity, none when a side is disabled, deactivated or destroyed).
		static void UpdateTriggers(List<Collider> live)
		{
			int n = live.Count;
			Vector3[] mins = new Vector3[n];
			Vector3[] maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			bool[] active = new bool[n];
			for (int i = 0; i < n; i++)
			{
				live[i].GetWorldBox(out mins[i], out maxs[i]);
				bodies[i] = live[i].attachedRigidbody;
				active[i] = DetectsContacts(live[i]);
			}
			HashSet<Pair> current = new HashSet<Pair>();
			List<Pair> ordered = new List<Pair>();
			for (int i = 0; i < n; i++)
			{
				if (!active[i]) continue;
				Collider a = live[i];
				bool aMover = (object)bodies[i] != null || a is CharacterController;
				for (int j = i + 1; j < n; j++)
				{
					if (!active[j]) continue;
					Collider b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					bool bMover = (object)bodies[j] != null || b is CharacterController;
					if (!aMover && !bMover) continue;
					if (SameBody(a, b, bodies[i], bodies[j])) continue;
					if (!PhysicsMath.BoxesOverlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
					if (IsIgnored(a, b)) continue;
					Pair p = a.isTrigger ? new Pair(a, b) : new Pair(b, a);
					if (current.Add(p)) ordered.Add(p);
				}
			}

			List<Pair> exits = new List<Pair>();
			foreach (Pair p in triggerContacts)
				if (!current.Contains(p)) exits.Add(p);
			HashSet<Pair> previous = triggerContacts;
			triggerContacts = current;

			HashSet<Collider> present = new HashSet<Collider>();
			for (int i = 0; i < n; i++)
				if (active[i]) present.Add(live[i]);
			foreach (Pair p in exits)
				if (present.Contains(p.A) && present.Contains(p.B)) SendPair(p, "OnTriggerExit");
			foreach (Pair p in ordered)
				SendPair(p, previous.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
		}

		// Each side gets the message with the other collider; sent to the collider's object and, when different,
		// to its Rigidbody's object. Sides that are destroyed or inactive get nothing.
		static void SendPair(Pair p, string message)
		{
			SendTo(p.A, message, p.B);
			SendTo(p.B, message, p.A);
		}

		static void SendTo(Collider receiver, string message, object argument)
		{
			if ((object)receiver == null || receiver.IsDestroyed) return;
			GameObject go = receiver.gameObject;
			if (go == null || !go.activeInHierarchy) return;
			go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = receiver.attachedRigidbody;
			if (rb != null && (object)rb.gameObject != (object)go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		// Collision pairs: a solid collider of a non-kinematic Rigidbody whose box newly overlaps another solid
		// collider's box gets OnCollisionEnter on both sides, once per new contact (the contact is remembered until
		// the boxes separate).
		static void UpdateCollisions(List<Collider> live)
		{
			int n = live.Count;
			List<int> solid = new List<int>();
			Vector3[] mins = new Vector3[n];
			Vector3[] maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				Collider c = live[i];
				if (c.isTrigger || !DetectsContacts(c)) continue;
				c.GetWorldBox(out mins[i], out maxs[i]);
				bodies[i] = c.attachedRigidbody;
				solid.Add(i);
			}
			HashSet<Pair> current = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>();
			foreach (int i in solid)
			{
				Rigidbody ri = bodies[i];
				if ((object)ri == null || ri.isKinematic) continue;
				foreach (int j in solid)
				{
					if (i == j) continue;
					Collider a = live[i], b = live[j];
					if (SameBody(a, b, ri, bodies[j])) continue;
					if (!PhysicsMath.BoxesOverlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
					if (IsIgnored(a, b)) continue;
					Pair p = new Pair(a, b);
					if (!current.Add(p)) continue;
					if (!collisionContacts.Contains(p)) entered.Add(p);
				}
			}
			collisionContacts = current;
			foreach (Pair p in entered)
			{
				Collider a = p.A, b = p.B;
				if (a.IsDestroyed || b.IsDestroyed) continue;
				Vector3 aMin, aMax, bMin, bMax;
				a.GetWorldBox(out aMin, out aMax);
				b.GetWorldBox(out bMin, out bMax);
				Vector3 point, normalIntoA;
				ContactOf(aMin, aMax, bMin, bMax, out point, out normalIntoA);
				Vector3 va = VelocityOf(a), vb = VelocityOf(b);
				Collision forA = new Collision(b, vb - va, new ContactPoint[] { new ContactPoint(point, normalIntoA, a, b) });
				Collision forB = new Collision(a, va - vb, new ContactPoint[] { new ContactPoint(point, normalIntoA * -1f, b, a) });
				SendTo(a, "OnCollisionEnter", forA);
				SendTo(b, "OnCollisionEnter", forB);
			}
		}

		static Vector3 VelocityOf(Collider c)
		{
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null) return rb.velocity;
			CharacterController cc = c as CharacterController;
			if ((object)cc != null) return cc.velocity;
			return new Vector3(0f, 0f, 0f);
		}

		// Contact between two overlapping boxes: the middle of their overlap, and the normal along the axis of least
		// penetration, pointing from B toward A (out of B's surface).
		static void ContactOf(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, out Vector3 point, out Vector3 normal)
		{
			Vector3 lo = PhysicsMath.Max(aMin, bMin);
			Vector3 hi = PhysicsMath.Min(aMax, bMax);
			point = (lo + hi) * 0.5f;
			Vector3 aCenter = (aMin + aMax) * 0.5f;
			Vector3 bCenter = (bMin + bMax) * 0.5f;
			int axis = 0;
			float least = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float depth = PhysicsMath.Get(hi, k) - PhysicsMath.Get(lo, k);
				if (depth < least)
				{
					least = depth;
					axis = k;
				}
			}
			float sign = PhysicsMath.Get(aCenter, axis) >= PhysicsMath.Get(bCenter, axis) ? 1f : -1f;
			normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
		}
	}
}
