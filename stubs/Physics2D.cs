// Stand-in for the engine's plain 2D physics: bodies, colliders, contacts, triggers and line
// casts. A moved body is pushed out of the colliders it overlaps (a box collides as its bounds)
// and loses the part of its velocity that points into them. Our own code, written from the
// game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1;
		public bool isKinematic;
	}

	// The 3D body, only for the scripts' overloads that take one.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		/// <summary>
		/// The material's friction is never read in this stub, so a body slides along any collider
		/// without losing speed, whereas Unity applies friction at each contact.
		/// </summary>
		public PhysicsMaterial2D sharedMaterial;
		internal Vector2 Center { get { return (Vector2)transform.TransformPoint(offset); } }
		internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
		// How far the shape reaches from its centre along a unit direction.
		internal virtual float Reach(Vector2 dir) { Vector2 h = HalfSize; return h.x * Math.Abs(dir.x) + h.y * Math.Abs(dir.y); }
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return new Bounds(Center, (Vector3)(HalfSize * 2f)); }
		// The shape's segments in world space; boxes and circles have none.
		internal virtual List<Vector2[]> Segments() { return null; }
		internal Vector2 World(Vector2 p) { return transform.TransformPoint(p); }
		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		// Against segments the box keeps its turn; against boxes and circles it is its bounds.
		internal override float Reach(Vector2 dir)
		{
			Vector3 s = transform.lossyScale;
			Quaternion r = transform.rotation;
			Vector2 ax = r * Vector3.right, ay = r * Vector3.up;
			return Math.Abs(size.x * s.x) * 0.5f * Math.Abs(Vector2.Dot(dir, ax)) + Math.Abs(size.y * s.y) * 0.5f * Math.Abs(Vector2.Dot(dir, ay));
		}
		/// <summary>
		/// In this stub a turned box meets other boxes and circles as its axis-aligned bounds, so a
		/// rotated box takes up more room than it does in Unity, which collides the box at its
		/// actual rotation.
		/// </summary>
		internal override Vector2 HalfSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 h = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
				float a = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
				float c = Math.Abs(Mathf.Cos(a)), n = Math.Abs(Mathf.Sin(a));
				return new Vector2(h.x * c + h.y * n, h.x * n + h.y * c);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float Reach(Vector2 dir) { return WorldRadius; }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override Vector2 HalfSize { get { return Vector2.one * WorldRadius; } }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
		internal override List<Vector2[]> Segments()
		{
			var list = new List<Vector2[]>();
			for (int i = 0; i + 1 < points.Length; i++) list.Add(new[] { World(points[i] + offset), World(points[i + 1] + offset) });
			return list;
		}
		internal override Bounds WorldBounds() { return PointBounds(points.Select(p => World(p + offset))); }
		internal static Bounds PointBounds(IEnumerable<Vector2> pts)
		{
			bool first = true; Bounds b = new Bounds();
			foreach (Vector2 p in pts) { if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p); }
			return b;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
		internal override List<Vector2[]> Segments()
		{
			var list = new List<Vector2[]>();
			for (int i = 0; i < points.Length && points.Length > 1; i++)
				list.Add(new[] { World(points[i] + offset), World(points[(i + 1) % points.Length] + offset) });
			return list;
		}
		internal override Bounds WorldBounds() { return EdgeCollider2D.PointBounds(points.Select(p => World(p + offset))); }
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Collider2D otherCollider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
		public float fraction;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<string> contacts = new HashSet<string>();
		static HashSet<string> triggers = new HashSet<string>();

		internal static void Clear() { contacts.Clear(); triggers.Clear(); gravity = new Vector2(0, -9.81f); }

		static List<Collider2D> Colliders()
		{
			var list = new List<Collider2D>();
			foreach (GameObject go in StandIn.SceneObjects())
				if (go.activeInHierarchy) foreach (Collider2D c in go.GetComponents<Collider2D>()) if (c.enabled) list.Add(c);
			return list;
		}

		internal static void Step(float dt)
		{
			List<Collider2D> all = Colliders();
			var touching = new HashSet<string>();
			var overlapping = new HashSet<string>();
			var events = new List<Action>();
			foreach (GameObject go in StandIn.SceneObjects())
			{
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if (rb == null || !go.activeInHierarchy) continue;
				if (!rb.isKinematic)
				{
					rb.velocity += gravity * rb.gravityScale * dt;
					go.transform.position += (Vector3)(rb.velocity * dt);
					if (rb.angularVelocity != 0)
						go.transform.rotation = go.transform.rotation * Quaternion.Euler(0, 0, rb.angularVelocity * dt);
				}
				foreach (Collider2D mine in go.GetComponents<Collider2D>())
				{
					if (!mine.enabled) continue;
					foreach (Collider2D other in all)
					{
						if (other.gameObject == go || !other.Live || !mine.Live) continue;
						string key = Key(mine, other);
						Vector2 push;
						if (mine.isTrigger || other.isTrigger)
						{
							if (!Overlap(mine, other, out push) || !overlapping.Add(key)) continue;
							if (!triggers.Contains(key))
							{
								Collider2D a = mine, b = other;
								events.Add(() => { SendAll(a.gameObject, "OnTriggerEnter2D", b); SendAll(b.gameObject, "OnTriggerEnter2D", a); });
							}
							continue;
						}
						if (!Overlap(mine, other, out push, 0.01f)) continue;
						if (!rb.isKinematic && push.sqrMagnitude > 0)
						{
							// Each dynamic body here moves itself fully out of whatever it
							// overlaps, with no mass or bounciness. Unity's solver instead shares
							// the separation between two dynamic bodies by mass and can make them
							// bounce.
							go.transform.position += (Vector3)push;
							Vector2 n = push.normalized;
							float into = Vector2.Dot(rb.velocity, n);
							if (into < 0) rb.velocity -= n * into;
							// Contact and friction stop the spin of a body resting on a collider.
							rb.angularVelocity = 0;
						}
						// This stub sends only the Enter messages for collisions and triggers.
						// Unity also sends OnCollisionStay2D, OnCollisionExit2D, OnTriggerStay2D
						// and OnTriggerExit2D, and none of them ever reach the game's scripts
						// here.
						if (touching.Add(key) && !contacts.Contains(key))
						{
							Collider2D a = mine, b = other;
							events.Add(() =>
							{
								SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
								SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
							});
						}
					}
				}
			}
			contacts = touching; triggers = overlapping;
			foreach (Action e in events) e();
		}

		static string Key(Collider2D a, Collider2D b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return Math.Min(x, y) + ":" + Math.Max(x, y);
		}

		static void SendAll(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((Behaviour)c).enabled && !c.destroyed) StandIn.Send(c, message, arg);
		}

		// How far a (as its box or circle) must move to leave b; false when they are apart by more
		// than slop.
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 push, float slop = 0f)
		{
			push = Vector2.zero;
			Vector2 c = a.Center, h = a.HalfSize;
			CircleCollider2D ac = a as CircleCollider2D;
			List<Vector2[]> segs = b.Segments();
			if (segs != null)
			{
				bool hit = false;
				foreach (Vector2[] s in segs)
				{
					Vector2 p;
					if (SegmentPush(c + push, a, ac != null, s[0], s[1], out p, slop)) { hit = true; push += p; }
				}
				return hit;
			}
			Vector2 bc = b.Center, bh = b.HalfSize;
			CircleCollider2D bcirc = b as CircleCollider2D;
			if (ac != null && bcirc != null)
			{
				Vector2 d = c - bc; float r = h.x + bh.x, m = d.magnitude;
				if (m > r + slop) return false;
				push = (m < 1e-5f ? Vector2.up : d / m) * Math.Max(0, r - m);
				return true;
			}
			float ox = h.x + bh.x - Math.Abs(c.x - bc.x), oy = h.y + bh.y - Math.Abs(c.y - bc.y);
			if (ox < -slop || oy < -slop) return false;
			if (ox < oy) push = new Vector2(c.x < bc.x ? -Math.Max(0, ox) : Math.Max(0, ox), 0);
			else push = new Vector2(0, c.y < bc.y ? -Math.Max(0, oy) : Math.Max(0, oy));
			return true;
		}

		// Pushes the shape of a, placed at c, out of the segment p0-p1 along the segment's normal,
		// turned toward c.
		static bool SegmentPush(Vector2 c, Collider2D a, bool circle, Vector2 p0, Vector2 p1, out Vector2 push, float slop)
		{
			push = Vector2.zero;
			Vector2 d = p1 - p0; float len = d.magnitude;
			if (len < 1e-6f) return false;
			Vector2 t = d / len, n = new Vector2(-t.y, t.x);
			float dist = Vector2.Dot(c - p0, n);
			if (dist < 0) { n = -n; dist = -dist; }
			float along = Vector2.Dot(c - p0, t);
			float reachN = a.Reach(n);
			float reachT = circle ? 0 : a.Reach(t);
			if (along < -reachT || along > len + reachT) return false;
			if (circle && (along < 0 || along > len))
			{
				Vector2 end = along < 0 ? p0 : p1, away = c - end;
				float m = away.magnitude;
				if (m > reachN + slop) return false;
				push = (m < 1e-5f ? n : away / m) * Math.Max(0, reachN - m);
				return true;
			}
			if (dist > reachN + slop) return false;
			push = n * Math.Max(0, reachN - dist);
			return true;
		}

		/// <summary>
		/// The default mask of -1 here also hits colliders on the Ignore Raycast layer, unlike
		/// Unity's default of Physics2D.DefaultRaycastLayers, which leaves that layer out.
		/// </summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
		{
			RaycastHit2D[] hits = LinecastAll(start, end, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = -1)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 dir = end - start; float len = dir.magnitude;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float f; Vector2 n;
				if (Cast(c, start, end, out f, out n))
					hits.Add(new RaycastHit2D { collider = c, point = start + dir * f, normal = n, fraction = f, distance = len * f });
			}
			return hits.OrderBy(x => x.fraction).ToArray();
		}

		static bool Cast(Collider2D c, Vector2 a, Vector2 b, out float best, out Vector2 normal)
		{
			best = float.MaxValue; normal = Vector2.zero;
			Vector2 d = b - a;
			List<Vector2[]> segs = c.Segments();
			if (segs != null)
			{
				foreach (Vector2[] s in segs)
				{
					Vector2 e = s[1] - s[0];
					float den = d.x * e.y - d.y * e.x;
					if (Math.Abs(den) < 1e-9f) continue;
					Vector2 w = s[0] - a;
					float f = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
					if (f < 0 || f > 1 || u < 0 || u > 1 || f >= best) continue;
					best = f;
					normal = new Vector2(-e.y, e.x).normalized;
					if (Vector2.Dot(normal, d) > 0) normal = -normal;
				}
				return best <= 1;
			}
			Vector2 ctr = c.Center, h = c.HalfSize;
			if (c is CircleCollider2D)
			{
				Vector2 m = a - ctr; float r = h.x;
				if (m.sqrMagnitude <= r * r) { best = 0; normal = -d.normalized; return true; }
				float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(m, d), C = m.sqrMagnitude - r * r, disc = B * B - 4 * A * C;
				if (A < 1e-12f || disc < 0) return false;
				best = (-B - (float)Math.Sqrt(disc)) / (2 * A);
				if (best < 0 || best > 1) return false;
				normal = (a + d * best - ctr).normalized;
				return true;
			}
			Vector2 lo = ctr - h, hi = ctr + h;
			if (a.x >= lo.x && a.x <= hi.x && a.y >= lo.y && a.y <= hi.y) { best = 0; normal = -d.normalized; return true; }
			float tmin = 0, tmax = 1; int axis = -1; float sign = 0;
			for (int i = 0; i < 2; i++)
			{
				float o = i == 0 ? a.x : a.y, v = i == 0 ? d.x : d.y, l = i == 0 ? lo.x : lo.y, u = i == 0 ? hi.x : hi.y;
				if (Math.Abs(v) < 1e-9f) { if (o < l || o > u) return false; continue; }
				float t1 = (l - o) / v, t2 = (u - o) / v, s = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			best = tmin;
			normal = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign);
			return true;
		}
	}
}
