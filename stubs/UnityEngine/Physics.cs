// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, Collision2D,
// RaycastHit2D), plain: bodies move by velocity and gravity; box overlaps send trigger and
// collision messages; no bouncing or pushing apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;

		/// <summary>Applied as an impulse on a body of mass 1.</summary>
		public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal virtual Vector2 Size => new Vector2(0, 0);

		public Bounds bounds
		{
			get
			{
				var p = transform.position;
				var s = transform.lossyScale;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
					new Vector3(Size.x * System.Math.Abs(s.x), Size.y * System.Math.Abs(s.y), 0));
			}
		}

		/// <summary>The body on this object or the nearest parent.</summary>
		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var b = t.GetComponent<Rigidbody2D>();
					if (b != null) return b;
				}
				return null;
			}
		}

		internal bool Live => enabled && gameObject.IsLive;

		public bool IsTouching(Collider2D other) => Live && other != null && other.Live
			&& Physics2D.Interact(attachedRigidbody, other.attachedRigidbody) && Physics2D.Overlap(bounds, other.bounds);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		internal override Vector2 Size => size;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform => collider?.transform;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		static HashSet<(int, int)> touching = new();

		/// <summary>Looks along z: the last-made live collider whose box holds the point, on a layer in the mask.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			for (int i = Engine.colliders.Count - 1; i >= 0; i--)
			{
				var c = Engine.colliders[i];
				if (c.destroyed || !c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds;
				if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
					return new RaycastHit2D { collider = c, point = origin };
			}
			return default;
		}

		/// <summary>Colliders meet only when a body moves one of them, and not when one body holds both.</summary>
		internal static bool Interact(Rigidbody2D a, Rigidbody2D b) => (a != null || b != null) && (object)a != b;

		internal static bool Overlap(Bounds a, Bounds b) =>
			a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

		/// <summary>One fixed step: move the bodies, then send the overlap messages.</summary>
		internal static void Simulate(float dt)
		{
			foreach (var b in Engine.bodies.ToArray())
			{
				if (b.destroyed || !b.gameObject.IsLive) continue;
				var v = new Vector2(b.velocity.x, b.velocity.y + b.gravityScale * -9.81f * dt);
				b.velocity = v;
				var p = b.transform.position;
				b.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
			}
			var live = Engine.colliders.Where(c => !c.destroyed && c.Live)
				.Select(c => (c, box: c.bounds, body: c.attachedRigidbody)).ToList();
			var now = new HashSet<(int, int)>();
			var events = new List<(Collider2D a, Collider2D b, bool enter)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					var (a, b) = (live[i], live[j]);
					if (!Interact(a.body, b.body) || !Overlap(a.box, b.box)) continue;
					var key = (a.c.id, b.c.id);
					now.Add(key);
					events.Add((a.c, b.c, !touching.Contains(key)));
				}
			touching = now;
			foreach (var (a, b, enter) in events)
			{
				if (!a.Live || !b.Live) continue;
				if (a.isTrigger || b.isTrigger)
				{
					if (enter)
					{
						Engine.Send(a, Engine.Msg.OnTriggerEnter2D, b);
						Engine.Send(b, Engine.Msg.OnTriggerEnter2D, a);
					}
					Engine.Send(a, Engine.Msg.OnTriggerStay2D, b);
					Engine.Send(b, Engine.Msg.OnTriggerStay2D, a);
				}
				else if (enter)
				{
					Engine.Send(a, Engine.Msg.OnCollisionEnter2D, new Collision2D { collider = b });
					Engine.Send(b, Engine.Msg.OnCollisionEnter2D, new Collision2D { collider = a });
				}
			}
		}
	}
}
