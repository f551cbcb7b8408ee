// Stand-in for Unity's 2D physics (UnityEngine), plain: bodies move by their velocity each frame; circles and boxes
// (boxes axis-aligned, polygons as boxes) that overlap get trigger or collision messages; a body stops against a solid
// collider that has no Rigidbody2D, and a bouncy one (bounciness, in place of a physics material) bounces off what it hits.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) {
			if (isKinematic) {
				return;
			}
			// In Force mode the velocity changes at once by force / mass times the frame's
			// deltaTime in this stub, unlike Unity, which collects the force and applies it at the
			// next physics step over the fixed time step.
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
		}
		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
		public void AddTorque(float torque, ForceMode2D mode) {
			if (!isKinematic) {
				// Torque is divided by mass in this stub, unlike Unity, which divides it by the
				// body's rotational inertia.
				angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
			}
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public float bounciness;

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		internal Vector2 Center {
			get {
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			}
		}
		internal virtual float Radius { get { return -1f; } }
		internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
		internal bool Active { get { return enabled && !destroyed && gameObject.live && gameObject.activeInHierarchy; } }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override float Radius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 HalfSize {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2);
			}
		}
	}

	public class PolygonCollider2D : BoxCollider2D { }

	public class Collision2D {
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static bool[,] ignoredLayers = new bool[32, 32];
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() {
			ignored.Clear();
			touching.Clear();
			ignoredLayers = new bool[32, 32];
		}

		internal static void Forget(GameObject go) {
			touching.RemoveWhere(p => p.Item1.gameObject == go || p.Item2.gameObject == go);
		}

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) {
			if (ignore) {
				ignored.Add((a, b));
				ignored.Add((b, a));
			} else {
				ignored.Remove((a, b));
				ignored.Remove((b, a));
			}
		}

		// The project's layer collision matrix, which the host sets as the Unity project would.
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) {
			ignoredLayers[a, b] = ignore;
			ignoredLayers[b, a] = ignore;
		}

		static List<Collider2D> cached = new List<Collider2D>();
		static int cachedVersion = -1;

		// The enabled colliders of active objects; the list of all of them is kept until the hierarchy changes.
		static List<Collider2D> Colliders() {
			if (cachedVersion != Engine.version) {
				cachedVersion = Engine.version;
				cached.Clear();
				foreach (GameObject go in Engine.AllObjects()) {
					cached.AddRange(go.GetComponents<Collider2D>());
				}
			}
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in cached) {
				if (c.Active) {
					list.Add(c);
				}
			}
			return list;
		}

		// Moves the bodies in steps short enough that a fast one meets a thin collider, resolving contacts at each step;
		// each pair gets its messages once a frame.
		internal static void Simulate(float dt) {
			List<Rigidbody2D> moving = new List<Rigidbody2D>();
			float fastest = 0;
			foreach (GameObject go in Engine.ActiveObjects()) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body != null) {
					if (!body.isKinematic) {
						body.velocity += gravity * body.gravityScale * dt;
					}
					moving.Add(body);
					fastest = Mathf.Max(fastest, body.velocity.magnitude);
				}
			}
			int steps = Mathf.Clamp(Mathf.CeilToInt(fastest * dt / 0.2f), 1, 20);
			List<Collider2D> all = Colliders();
			Rigidbody2D[] bodies = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<Action> messages = new List<Action>();
			for (int step = 0; step < steps; step++) {
				foreach (Rigidbody2D body in moving) {
					body.transform.position += (Vector3)(body.velocity * dt / steps);
					if (body.angularVelocity != 0) {
						body.transform.Rotate(0, 0, body.angularVelocity * dt / steps);
					}
				}
				for (int i = 0; i < all.Count; i++) {
					for (int j = i + 1; j < all.Count; j++) {
						Contact(all[i], all[j], bodies[i], bodies[j], now, messages);
					}
				}
			}
			foreach ((Collider2D a, Collider2D b) in touching) {
				if (!now.Contains((a, b)) && !now.Contains((b, a))) {
					string message = a.isTrigger || b.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
					messages.Add(() => { Deliver(a, message, b); Deliver(b, message, a); });
				}
			}
			touching = now;
			foreach (Action m in messages) {
				m();
			}
		}

		static void Contact(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb, HashSet<(Collider2D, Collider2D)> now, List<Action> messages) {
			if ((object)ra == rb || ignoredLayers[a.gameObject.layer, b.gameObject.layer] || ignored.Contains((a, b))) {
				return;
			}
			if (!Overlap(a, b, out Vector2 normal, out float depth)) {
				return;
			}
			bool first = now.Add((a, b));
			bool entered = first && !touching.Contains((a, b)) && !touching.Contains((b, a));
			if (a.isTrigger || b.isTrigger) {
				if (first) {
					string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
					messages.Add(() => { Deliver(a, message, b); Deliver(b, message, a); });
				}
				return;
			}
			Resolve(a, ra, rb, normal, depth);
			Resolve(b, rb, ra, -normal, depth);
			// Only the first frame of a solid contact sends a message in this stub; Unity also
			// sends OnCollisionStay2D on each later frame while the pair keeps touching.
			if (entered) {
				Collision2D toA = new Collision2D { collider = b, rigidbody = rb };
				Collision2D toB = new Collision2D { collider = a, rigidbody = ra };
				messages.Add(() => { Deliver(a, "OnCollisionEnter2D", toA); Deliver(b, "OnCollisionEnter2D", toB); });
			}
		}

		// Moves a body out of a solid collider that has no body, and stops or bounces its velocity into what it hit.
		// The normal points from this collider towards the other.
		static void Resolve(Collider2D self, Rigidbody2D body, Rigidbody2D otherBody, Vector2 normal, float depth) {
			if (body == null || body.isKinematic) {
				return;
			}
			float into = Vector2.Dot(body.velocity, normal);
			if (otherBody == null) {
				body.transform.position -= (Vector3)(normal * depth);
			}
			if (into > 0) {
				body.velocity -= normal * into * (1 + self.bounciness);
			}
		}

		static void Deliver(Collider2D to, string message, object arg) {
			if (to.destroyed || !to.gameObject.live) {
				return;
			}
			List<GameObject> targets = new List<GameObject> { to.gameObject };
			Rigidbody2D body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) {
				targets.Add(body.gameObject);
			}
			foreach (GameObject go in targets) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) {
						Engine.Send(c, message, arg);
					}
				}
			}
		}

		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth) {
			if (a.Radius >= 0 && b.Radius >= 0) {
				Vector2 d = b.Center - a.Center;
				float dist = d.magnitude;
				depth = a.Radius + b.Radius - dist;
				normal = dist > 0 ? d / dist : Vector2.up;
				return depth > 0;
			}
			if (a.Radius >= 0) {
				bool hit = CircleBox(a.Center, a.Radius, b, out normal, out depth);
				normal = -normal;
				return hit;
			}
			if (b.Radius >= 0) {
				return CircleBox(b.Center, b.Radius, a, out normal, out depth);
			}
			Vector2 delta = b.Center - a.Center;
			Vector2 ha = a.HalfSize, hb = b.HalfSize;
			float ox = ha.x + hb.x - Mathf.Abs(delta.x);
			float oy = ha.y + hb.y - Mathf.Abs(delta.y);
			if (ox < oy) {
				normal = new Vector2(delta.x >= 0 ? 1 : -1, 0);
				depth = ox;
			} else {
				normal = new Vector2(0, delta.y >= 0 ? 1 : -1);
				depth = oy;
			}
			return ox > 0 && oy > 0;
		}

		// Overlap of a circle and a box; the normal points from the box towards the circle.
		static bool CircleBox(Vector2 center, float radius, Collider2D box, out Vector2 normal, out float depth) {
			Vector2 c = box.Center, h = box.HalfSize;
			Vector2 closest = new Vector2(Mathf.Clamp(center.x, c.x - h.x, c.x + h.x), Mathf.Clamp(center.y, c.y - h.y, c.y + h.y));
			Vector2 d = center - closest;
			float dist = d.magnitude;
			if (dist > 0) {
				normal = d / dist;
				depth = radius - dist;
				return depth > 0;
			}
			float dx = h.x - Mathf.Abs(center.x - c.x), dy = h.y - Mathf.Abs(center.y - c.y);
			if (dx < dy) {
				normal = new Vector2(center.x >= c.x ? 1 : -1, 0);
				depth = dx + radius;
			} else {
				normal = new Vector2(0, center.y >= c.y ? 1 : -1);
				depth = dy + radius;
			}
			return true;
		}

		static bool InMask(Collider2D c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
			Collider2D[] found = OverlapCircleAll(point, radius, layerMask);
			return found.Length > 0 ? found[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Colliders()) {
				if (!InMask(c, layerMask)) {
					continue;
				}
				bool hit = c.Radius >= 0 ? (c.Center - point).magnitude < c.Radius + radius : CircleBox(point, radius, c, out _, out _);
				if (hit) {
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		// The nearest collider along the ray; one that the ray starts inside is hit at distance 0.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
			foreach (Collider2D c in Colliders()) {
				if (!InMask(c, layerMask)) {
					continue;
				}
				float t = c.Radius >= 0 ? RayCircle(origin, dir, c.Center, c.Radius) : RayBox(origin, dir, c.Center, c.HalfSize);
				if (t >= 0 && t <= distance && t < best.distance) {
					best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
				}
			}
			return best.collider != null ? best : new RaycastHit2D();
		}

		static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r) {
			Vector2 m = o - c;
			if (m.magnitude <= r) {
				return 0;
			}
			float b = Vector2.Dot(m, d);
			float disc = b * b - (m.sqrMagnitude - r * r);
			if (disc < 0) {
				return -1;
			}
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0 ? t : -1;
		}

		static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h) {
			float tMin = 0, tMax = float.MaxValue;
			for (int axis = 0; axis < 2; axis++) {
				float origin = axis == 0 ? o.x : o.y, dir = axis == 0 ? d.x : d.y;
				float lo = (axis == 0 ? c.x - h.x : c.y - h.y), hi = (axis == 0 ? c.x + h.x : c.y + h.y);
				if (Mathf.Abs(dir) < 1e-8f) {
					if (origin < lo || origin > hi) {
						return -1;
					}
					continue;
				}
				float t1 = (lo - origin) / dir, t2 = (hi - origin) / dir;
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if (tMin > tMax) {
					return -1;
				}
			}
			return tMin;
		}
	}
}
