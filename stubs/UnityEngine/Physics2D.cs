// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Shapes are axis-aligned boxes
// (a circle counts as its bounding box, except between two circles); dynamic bodies fall, move by
// their velocity, stop on colliders that have no body (the ground) and push each other apart.
// Contacts send OnCollisionEnter2D and OnTriggerEnter2D/Stay2D/Exit2D to the scripts of both
// objects; a contact keeps the kind (trigger or collision) it began with until the two part.
// Queries (OverlapPoint, OverlapCircle, Linecast) skip triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		public bool isKinematic;
		/// <summary>
		/// fixedAngle is never read in this stub and no body ever rotates, whereas Unity turns a
		/// dynamic body unless its rotation is frozen.
		/// </summary>
		public bool fixedAngle;
		[NonSerialized] internal Vector2 force;

		public void AddForce (Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += f / Mathf.Max (mass, 0.0001f);
			else
				force += f;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		[NonSerialized] internal Rigidbody2D body;

		/// <summary>The body it moves with: its own object's, else the nearest parent's.</summary>
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					var rb = t.GetComponent<Rigidbody2D> ();
					if (rb)
						return rb;
				}
				return null;
			}
		}

		/// <summary>World bounds; false for a collider with no area.</summary>
		internal virtual bool Bounds (out Vector2 min, out Vector2 max)
		{
			Vector2 half = HalfSize (), centre = transform.TransformPoint (offset);
			min = centre - half;
			max = centre + half;
			return true;
		}

		internal virtual Vector2 HalfSize () { return Vector2.zero; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 HalfSize ()
		{
			Vector3 s = transform.lossyScale;
			return new Vector2 (Mathf.Abs (s.x) * size.x, Mathf.Abs (s.y) * size.y) / 2;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 HalfSize ()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max (Mathf.Abs (s.x), Mathf.Abs (s.y));
			return new Vector2 (r, r);
		}
	}

	/// <summary>Holds its points only; it takes no part in contacts or queries.</summary>
	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2 (-0.5f, 0), new Vector2 (0.5f, 0) };

		public int pointCount { get { return points.Length; } }

		internal override bool Bounds (out Vector2 min, out Vector2 max)
		{
			min = max = Vector2.zero;
			return false;
		}
	}

	public struct JointAngleLimits2D
	{
		public float min, max;
	}

	/// <summary>Holds its body at the anchor on the connected body.</summary>
	public class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 connectedAnchor;
		public JointAngleLimits2D limits;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;

		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float fraction;

		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// Friction here is one fixed value, used only for a body resting on top of a collider that
		/// has no body; Unity takes friction from the colliders' physics materials.
		/// </summary>
		const float Touch = 0.01f, Friction = 0.4f;

		public static Vector2 gravity = new Vector2 (0, -9.81f);

		static readonly bool[,] ignored = new bool[32, 32];
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool> ();

		internal static void Reset ()
		{
			Array.Clear (ignored, 0, ignored.Length);
			contacts.Clear ();
			gravity = new Vector2 (0, -9.81f);
		}

		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			ignored [layer1, layer2] = ignored [layer2, layer1] = ignore;
		}

		static bool InMask (Collider2D c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		static IEnumerable<Collider2D> Colliders ()
		{
			foreach (GameObject go in Host.Objects ().ToArray ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D col && col.enabled && !col.destroyed && col.Bounds (out _, out _))
							yield return col;
		}

		/// <summary>
		/// Unity's queries hit triggers by default (Physics2D.queriesHitTriggers), but these never
		/// do.
		/// </summary>
		static IEnumerable<Collider2D> Queried (int mask) { return Colliders ().Where (c => !c.isTrigger && InMask (c, mask)); }

		public static Collider2D OverlapPoint (Vector2 point, int layerMask = -1)
		{
			return OverlapCircle (point, 0, layerMask);
		}

		public static Collider2D OverlapCircle (Vector2 point, float radius, int layerMask = -1)
		{
			foreach (Collider2D c in Queried (layerMask)) {
				c.Bounds (out Vector2 min, out Vector2 max);
				var nearest = new Vector2 (Mathf.Clamp (point.x, min.x, max.x), Mathf.Clamp (point.y, min.y, max.y));
				if ((nearest - point).sqrMagnitude <= radius * radius)
					return c;
			}
			return null;
		}

		/// <summary>The nearest collider on the segment from start to end, a collider around start included.</summary>
		public static RaycastHit2D Linecast (Vector2 start, Vector2 end, int layerMask = -1)
		{
			var best = new RaycastHit2D { fraction = float.MaxValue };
			Vector2 d = end - start;
			foreach (Collider2D c in Queried (layerMask)) {
				c.Bounds (out Vector2 min, out Vector2 max);
				float enter = 0, leave = 1;
				if (Slab (start.x, d.x, min.x, max.x, ref enter, ref leave) && Slab (start.y, d.y, min.y, max.y, ref enter, ref leave)
				    && enter < best.fraction)
					best = new RaycastHit2D { collider = c, fraction = enter, point = start + d * enter };
			}
			return best;
		}

		static bool Slab (float from, float delta, float min, float max, ref float enter, ref float leave)
		{
			if (Math.Abs (delta) < 1e-7f)
				return from >= min && from <= max;
			float t1 = (min - from) / delta, t2 = (max - from) / delta;
			enter = Math.Max (enter, Math.Min (t1, t2));
			leave = Math.Min (leave, Math.Max (t1, t2));
			return enter <= leave;
		}

		static bool Overlap (Collider2D a, Collider2D b, float margin)
		{
			a.Bounds (out Vector2 amin, out Vector2 amax);
			b.Bounds (out Vector2 bmin, out Vector2 bmax);
			return amin.x < bmax.x + margin && bmin.x < amax.x + margin && amin.y < bmax.y + margin && bmin.y < amax.y + margin;
		}

		static bool Collide (Collider2D a, Collider2D b) { return !ignored [a.gameObject.layer, b.gameObject.layer]; }

		internal static void Step (float dt)
		{
			List<Collider2D> all = Colliders ().ToList ();
			foreach (Collider2D c in all)
				c.body = c.attachedRigidbody;
			List<Collider2D> ground = all.Where (c => !c.isTrigger && c.body == null).ToList ();
			foreach (Rigidbody2D rb in all.Select (c => c.body).Where (b => b != null && !b.isKinematic).Distinct ())
				Move (rb, all.Where (c => c.body == rb && !c.isTrigger).ToList (), ground, dt);
			Separate (all.Where (c => !c.isTrigger && c.body != null && !c.body.isKinematic).ToList ());
			Contacts (all);
		}

		/// <summary>
		/// Pushes overlapping dynamic bodies apart, the lighter one further: two circles along the line
		/// between their centres (so one slides off the other), other shapes along the shorter overlap.
		/// </summary>
		static void Separate (List<Collider2D> dynamic)
		{
			for (int i = 0; i < dynamic.Count; i++)
				for (int j = i + 1; j < dynamic.Count; j++) {
					Collider2D a = dynamic [i], b = dynamic [j];
					if (a.body == b.body || !Collide (a, b))
						continue;
					a.Bounds (out Vector2 amin, out Vector2 amax);
					b.Bounds (out Vector2 bmin, out Vector2 bmax);
					var overlap = new Vector2 (Math.Min (amax.x, bmax.x) - Math.Max (amin.x, bmin.x), Math.Min (amax.y, bmax.y) - Math.Max (amin.y, bmin.y));
					if (overlap.x <= 0 || overlap.y <= 0)
						continue;
					Vector2 normal, apart = (amin + amax - bmin - bmax) / 2;
					float depth;
					if (a is CircleCollider2D && b is CircleCollider2D) {
						depth = (amax.x - amin.x + bmax.x - bmin.x) / 2 - apart.magnitude;
						normal = apart.sqrMagnitude > 1e-8f ? apart.normalized : Vector2.right;
					} else {
						int axis = overlap.x < overlap.y ? 0 : 1;
						depth = overlap [axis];
						normal = new Vector2 ();
						normal [axis] = apart [axis] < 0 ? -1 : 1;
					}
					if (depth <= 0)
						continue;
					float ma = Mathf.Max (a.body.mass, 0.0001f), mb = Mathf.Max (b.body.mass, 0.0001f);
					a.body.transform.position += (Vector3)(normal * depth * (mb / (ma + mb)));
					b.body.transform.position -= (Vector3)(normal * depth * (ma / (ma + mb)));
					Vector2 va = a.body.velocity, vb = b.body.velocity;
					float closing = Vector3.Dot (va - vb, normal);
					if (closing < 0) {
						a.body.velocity = va - normal * closing * (mb / (ma + mb));
						b.body.velocity = vb + normal * closing * (ma / (ma + mb));
					}
				}
		}

		static void Move (Rigidbody2D rb, List<Collider2D> own, List<Collider2D> ground, float dt)
		{
			// A hinge here puts the body on the connected body's anchor and copies that body's
			// velocity, and it never reads limits; Unity's hinge lets the body swing around the
			// anchor, and applies limits only when useLimits is set.
			HingeJoint2D joint = rb.GetComponent<HingeJoint2D> ();
			if (joint && joint.enabled && joint.connectedBody) {
				Vector3 held = joint.connectedBody.transform.TransformPoint (joint.connectedAnchor);
				rb.transform.position = new Vector3 (held.x, held.y, rb.transform.position.z);
				rb.velocity = joint.connectedBody.velocity;
				return;
			}
			rb.velocity += (gravity * rb.gravityScale + rb.force / Mathf.Max (rb.mass, 0.0001f)) * dt;
			rb.force = Vector2.zero;
			for (int axis = 0; axis < 2; axis++) {
				Vector3 p = rb.transform.position;
				float v = axis == 0 ? rb.velocity.x : rb.velocity.y;
				p [axis] += v * dt;
				rb.transform.position = p;
				foreach (Collider2D c in own)
					foreach (Collider2D g in ground)
						if (Collide (c, g) && Overlap (c, g, -0.001f))
							PushOut (rb, c, g, dt);
			}
		}

		/// <summary>Moves the body out along the shallower overlap: off a wall's side or onto a floor.</summary>
		static void PushOut (Rigidbody2D rb, Collider2D c, Collider2D g, float dt)
		{
			c.Bounds (out Vector2 cmin, out Vector2 cmax);
			g.Bounds (out Vector2 gmin, out Vector2 gmax);
			float ox = Math.Min (cmax.x, gmax.x) - Math.Max (cmin.x, gmin.x), oy = Math.Min (cmax.y, gmax.y) - Math.Max (cmin.y, gmin.y);
			Vector3 p = rb.transform.position;
			Vector2 v = rb.velocity;
			if (ox < oy) {
				p.x += cmin.x + cmax.x < gmin.x + gmax.x ? -ox : ox;
				v.x = 0;
			} else if (cmin.y + cmax.y > gmin.y + gmax.y) {
				p.y += oy;
				v.x = Mathf.Sign (v.x) * Mathf.Max (0, Mathf.Abs (v.x) - Friction * -gravity.y * dt);
				v.y = Mathf.Max (v.y, 0);
			} else {
				p.y -= oy;
				v.y = Mathf.Min (v.y, 0);
			}
			rb.transform.position = p;
			rb.velocity = v;
		}

		static void Contacts (List<Collider2D> all)
		{
			var now = new Dictionary<(Collider2D, Collider2D), bool> ();
			var messages = new List<Action> ();
			foreach (Collider2D a in all.Where (c => c.body != null))
				foreach (Collider2D b in all) {
					if (b.body == a.body || b.body != null && b.id < a.id || !Collide (a, b) || !Overlap (a, b, Touch))
						continue;
					var key = a.id < b.id ? (a, b) : (b, a);
					// Once a collision contact has begun, nothing more is sent for it, neither
					// while it lasts nor when it ends; Unity also sends OnCollisionStay2D on each
					// step and OnCollisionExit2D when the two part.
					if (contacts.TryGetValue (key, out bool trigger)) {
						now [key] = trigger;
						if (trigger)
							messages.Add (() => Both (a, b, "OnTriggerStay2D"));
						continue;
					}
					trigger = a.isTrigger || b.isTrigger;
					if (!trigger && a.body.isKinematic && (b.body == null || b.body.isKinematic))
						continue;
					now [key] = trigger;
					if (trigger)
						messages.Add (() => Both (a, b, "OnTriggerEnter2D"));
					else
						messages.Add (() => {
							Vector2 point = Centre (a, b);
							Send (a, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = new [] { new ContactPoint2D { point = point } } });
							Send (b, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = new [] { new ContactPoint2D { point = point } } });
						});
				}
			foreach (var pair in contacts)
				if (pair.Value && !now.ContainsKey (pair.Key) && pair.Key.Item1 && pair.Key.Item2)
					messages.Add (() => Both (pair.Key.Item1, pair.Key.Item2, "OnTriggerExit2D"));
			contacts = now;
			foreach (Action m in messages)
				m ();
		}

		static Vector2 Centre (Collider2D a, Collider2D b)
		{
			a.Bounds (out Vector2 amin, out Vector2 amax);
			b.Bounds (out Vector2 bmin, out Vector2 bmax);
			return new Vector2 (Math.Max (amin.x, bmin.x) + Math.Min (amax.x, bmax.x), Math.Max (amin.y, bmin.y) + Math.Min (amax.y, bmax.y)) / 2;
		}

		static void Both (Collider2D a, Collider2D b, string message)
		{
			Send (a, message, b);
			Send (b, message, a);
		}

		static void Send (Collider2D to, string message, object arg)
		{
			if (to)
				foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour> ().ToArray ())
					m.Send (message, arg);
		}
	}
}
