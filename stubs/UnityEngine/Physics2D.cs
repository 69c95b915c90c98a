// Stand-in for Unity's 2D physics (UnityEngine): plain axis-aligned boxes (a circle is its
// square), gravity and velocity on rigidbodies, a moving body pushed out of solid colliders,
// layer collision settings, OnTrigger*2D / OnCollision*2D messages, and ray and line casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		internal abstract Vector2 LocalSize { get; }
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		/// <summary>The box in world space: offset and size scaled by the transform, rotation left out.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = LocalSize;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
		internal bool Live => enabled && gameObject.activeInHierarchy && !destroyed;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 LocalSize => size;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 LocalSize => new Vector2(2 * radius, 2 * radius);
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		/// <summary>A force for one physics step on a body of mass 1: the velocity changes by force x 0.02 s.</summary>
		public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
		public static int NameToLayer(string layerName) => Array.IndexOf(Host.layers, layerName);
	}

	public static class Physics2D
	{
		const float Skin = 0.005f;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static bool[,] ignored = new bool[32, 32];
		static HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

		internal static void Reset()
		{
			ignored = new bool[32, 32];
			ignoredPairs.Clear();
			contacts.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer2 < 0)
				return;
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
			else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
		}

		static List<Collider2D> Colliders() =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

		static bool Overlap(Bounds a, Bounds b, float margin) =>
			a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

		static bool Collides(Collider2D a, Collider2D b) => !ignored[a.gameObject.layer, b.gameObject.layer] && !ignoredPairs.Contains((a, b));

		internal static void Step(float dt)
		{
			List<Collider2D> all = Colliders();
			Dictionary<Collider2D, Rigidbody2D> bodyOf = all.ToDictionary(c => c, c => c.attachedRigidbody);
			var stopped = new List<(Rigidbody2D, Collider2D[], Collider2D[], Vector2)>();
			foreach (Rigidbody2D body in bodyOf.Values.Where(b => b).Distinct().ToArray())
			{
				if (!body.isKinematic)
					body.velocity += gravity * dt;
				Vector2 move = body.velocity * dt;
				if (body.isKinematic)
				{
					body.transform.position += (Vector3)move;
					continue;
				}
				Collider2D[] own = all.Where(c => !c.isTrigger && bodyOf[c] == body).ToArray();
				Collider2D[] solids = all.Where(c => !c.isTrigger && bodyOf[c] != body).ToArray();
				Vector2 rest = new Vector2(MoveAxis(body, own, solids, move.x, 0), MoveAxis(body, own, solids, move.y, 1));
				if (rest != Vector2.zero)
					stopped.Add((body, own, solids, rest));
			}
			// A body stopped by another goes the rest of its way once that one has moved too, so it is
			// left in contact with it.
			foreach (var (body, own, solids, rest) in stopped)
			{
				MoveAxis(body, own, solids, rest.x, 0);
				MoveAxis(body, own, solids, rest.y, 1);
			}
			SendContacts(all, bodyOf);
		}

		/// <summary>Moves the body along one axis and pushes it back out of any solid collider that it
		/// ran into, stopping (or bouncing) its velocity on that axis. Returns the part of the move that
		/// another body stopped without a bounce.</summary>
		static float MoveAxis(Rigidbody2D body, Collider2D[] own, Collider2D[] solids, float delta, int axis)
		{
			if (delta == 0)
				return 0;
			Dictionary<Collider2D, Bounds> before = own.ToDictionary(c => c, c => c.bounds);
			Vector3 step = axis == 0 ? new Vector3(delta, 0, 0) : new Vector3(0, delta, 0);
			body.transform.position += step;
			float push = 0;
			Collider2D hit = null, by = null;
			foreach (Collider2D c in own)
				foreach (Collider2D s in solids)
				{
					if (!Collides(c, s))
						continue;
					Bounds now = c.bounds, was = before[c], other = s.bounds;
					if (!Overlap(now, other, -Skin / 5))
						continue;
					float wasMin = axis == 0 ? was.min.x : was.min.y, wasMax = axis == 0 ? was.max.x : was.max.y;
					float otherMin = axis == 0 ? other.min.x : other.min.y, otherMax = axis == 0 ? other.max.x : other.max.y;
					float otherMid = (otherMin + otherMax) / 2;
					float p = 0;
					// Pushed back only when the move came from outside: from the side on x, from
					// above or below the other box's middle on y (a body half inside a platform
					// that it jumped up through lands on it).
					if (delta > 0 && (axis == 0 ? wasMax <= otherMin + Skin : wasMax <= otherMid))
						p = otherMin - (wasMax + delta);
					else if (delta < 0 && (axis == 0 ? wasMin >= otherMax - Skin : wasMin >= otherMid))
						p = otherMax - (wasMin + delta);
					if (Math.Abs(p) > Math.Abs(push))
					{
						push = p;
						hit = s;
						by = c;
					}
				}
			if (hit == null)
				return 0;
			body.transform.position += axis == 0 ? new Vector3(push, 0, 0) : new Vector3(0, push, 0);
			float bounce = Math.Max(hit.sharedMaterial ? hit.sharedMaterial.bounciness : 0, by.sharedMaterial ? by.sharedMaterial.bounciness : 0);
			if (axis == 0)
				body.velocity.x = -body.velocity.x * bounce;
			else
				body.velocity.y = Math.Abs(body.velocity.y) < 0.5f ? 0 : -body.velocity.y * bounce;
			return bounce == 0 && hit.attachedRigidbody ? -push : 0;
		}

		static void SendContacts(List<Collider2D> all, Dictionary<Collider2D, Rigidbody2D> bodyOf)
		{
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					Rigidbody2D ra = bodyOf[a], rb = bodyOf[b];
					if ((!ra && !rb) || ra == rb || !Collides(a, b) || !Overlap(a.bounds, b.bounds, Skin))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra && !ra.isKinematic) && !(rb && !rb.isKinematic))
						continue;
					now[(a, b)] = trigger;
				}
			foreach (var pair in now)
				Send(pair.Key.Item1, pair.Key.Item2, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (var pair in contacts)
				if (!now.ContainsKey(pair.Key))
					Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
			contacts = now;
		}

		static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			if (!a.destroyed && !b.destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy || phase == "Exit")
			{
				Deliver(a.gameObject, trigger, phase, b);
				Deliver(b.gameObject, trigger, phase, a);
			}
		}

		static void Deliver(GameObject to, bool trigger, string phase, Collider2D other)
		{
			if (to.destroyed)
				return;
			object arg = trigger ? (object)other : new Collision2D { collider = other };
			foreach (MonoBehaviour mb in to.components.OfType<MonoBehaviour>().ToArray())
				Host.Call(mb, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", arg);
		}

		internal static void Forget(GameObject go)
		{
			foreach (var key in contacts.Keys.Where(k => k.Item1.gameObject == go || k.Item2.gameObject == go).ToArray())
				contacts.Remove(key);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return Linecast(origin, origin + direction.normalized * distance, layerMask);
		}

		/// <summary>The first collider in the mask that the segment touches, one it starts inside included.</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 d = end - start;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float t0 = 0, t1 = 1;
				if (!Clip(start.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Clip(start.y, d.y, b.min.y, b.max.y, ref t0, ref t1))
					continue;
				if (t0 < bestT)
				{
					bestT = t0;
					best = new RaycastHit2D { collider = c };
				}
			}
			return best;
		}

		static bool Clip(float p, float d, float min, float max, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-7f)
				return p >= min - 1e-4f && p <= max + 1e-4f;
			float a = (min - p) / d, b = (max - p) / d;
			if (a > b) (a, b) = (b, a);
			t0 = Math.Max(t0, a);
			t1 = Math.Min(t1, b);
			return t0 <= t1 + 1e-4f;
		}
	}
}
