// Stand-in of Unity 4's physics for running the game's scripts here: colliders are axis-aligned boxes
// (not turned), raycasts and linecasts against them, triggers, CharacterController on flat ground at y = 0,
// NavMeshAgent moving straight to its destination, Rigidbody moving by its velocity (no gravity, no collisions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(s, Center);
			Vector3 h = Vector3.Scale(s, Size) * 0.5f;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			min = c - h;
			max = c + h;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size
		{
			get
			{
				float d = radius * 2, l = Math.Max(height, d);
				return new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
			}
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return new Vector3(radius * 2, height, radius * 2); } }

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			float bottom = p.y + center.y - height / 2;
			if (bottom < 0) p.y -= bottom;
			transform.position = p;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject g in Runner.Live())
				if (g.active)
					foreach (Component c in g.components)
						if (c is Collider) yield return (Collider)c;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				// Triggers are never hit here, whereas Unity 4 raycasts hit trigger colliders by
				// default.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.Bounds(out min, out max);
				float t;
				if (Slab(origin, d, min, max, out t) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		// Entry distance of the ray into the box; a box that holds the origin is not hit.
		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
					continue;
				}
				float a = (lo[i] - oo[i]) / dd[i], b = (hi[i] - oo[i]) / dd[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (near > far || near < 0) return false;
			t = near;
			return true;
		}

		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Once a frame: agents and bodies move, then triggers enter and exit.
		internal static void Simulate()
		{
			foreach (GameObject g in Runner.Live())
			{
				if (!g.active) continue;
				NavMeshAgent a = g.Get<NavMeshAgent>();
				if (a != null) a.Move();
				Rigidbody r = g.Get<Rigidbody>();
				// Only position follows velocity; angularVelocity never turns the object, unlike a
				// Unity Rigidbody.
				if (r != null && !r.isKinematic) g.transform.position += r.velocity * Time.deltaTime;
				Animation an = g.Get<Animation>();
				if (an != null) an.Advance();
			}
			Collider[] all = Colliders().ToArray();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in all.Where(c => c.isTrigger))
				foreach (Collider o in all)
					if (o.gameObject != t.gameObject && Overlap(t, o)) now.Add(new KeyValuePair<Collider, Collider>(t, o));
			foreach (var p in now.Where(p => !touching.Contains(p)).ToArray())
			{
				// Any overlapping pair sends the messages here, while Unity sends trigger messages
				// only when one of the two has a Rigidbody.
				p.Key.gameObject.Deliver("OnTriggerEnter", p.Value);
				p.Value.gameObject.Deliver("OnTriggerEnter", p.Key);
			}
			foreach (var p in touching.Where(p => !now.Contains(p)).ToArray())
				if (p.Key && p.Value && p.Key.gameObject.active && p.Value.gameObject.active)
				{
					p.Key.gameObject.Deliver("OnTriggerExit", p.Value);
					p.Value.gameObject.Deliver("OnTriggerExit", p.Key);
				}
			touching = now;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 amin, amax, bmin, bmax;
			a.Bounds(out amin, out amax);
			b.Bounds(out bmin, out bmax);
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, radius = 0.5f;
		public Vector3 velocity;
		bool hasDestination, stopped;
		Vector3 destination;

		public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; stopped = false; return true; }
		/// <summary>
		/// stopUpdates is ignored: the agent just stops moving.
		/// </summary>
		public void Stop(bool stopUpdates) { stopped = true; velocity = Vector3.zero; }

		// Straight toward the destination (no path finding), keeping its radius from what stands there.
		internal void Move()
		{
			velocity = Vector3.zero;
			if (!hasDestination || stopped || Time.deltaTime <= 0) return;
			Vector3 p = transform.position, to = destination - p;
			to.y = 0;
			// The agent halts two radii short of the destination, where Unity stops at
			// stoppingDistance, 0 by default. With radius 0.5 and a destination 5 away on the
			// ground plane, dist is 4, so it moves 4 and halts 1 short.
			float dist = to.magnitude - radius * 2;
			if (to.magnitude > 1e-3f) transform.rotation = Quaternion.LookRotation(to);
			if (dist <= 0) return;
			Vector3 step = to.normalized * Math.Min(dist, speed * Time.deltaTime);
			transform.position = p + step;
			velocity = step / Time.deltaTime;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
		public void WakeUp() { }
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
	}
}
