// Stand-in for the Unity engine: plain 2D physics (gravity, box overlaps, enter messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		/// <summary>False holds the body still: no gravity, no movement, no contacts.</summary>
		public bool simulated = true;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		/// <summary>Integrates gravity, then sends the enter message on the first step two colliders overlap.</summary>
		internal static void Step(float dt)
		{
			var live = Host.objects.Where(o => !o.destroyed && o.activeInHierarchy).ToList();
			foreach (var rb in live.Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null && rb.simulated))
			{
				rb.velocity = rb.velocity + gravity * (rb.gravityScale * dt);
				// Bodies pass through one another because contacts only send messages, whereas
				// Unity pushes solid non-trigger colliders apart.
				rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
			}
			var colliders = live.SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if (!Moving(a) && !Moving(b) || !Overlap(a, b)) continue;
					var pair = Tuple.Create<Collider2D, Collider2D>(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					Enter(a, b);
					Enter(b, a);
				}
			touching = now;
		}

		static bool Moving(Collider2D c)
		{
			var rb = c.GetComponent<Rigidbody2D>();
			return rb != null && rb.simulated;
		}

		/// <summary>
		/// Boxes stay axis-aligned whatever the transform's angles, unlike Unity, where a box
		/// collider turns with its object.
		/// </summary>
		static bool Overlap(BoxCollider2D a, BoxCollider2D b)
		{
			Vector2 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
			Vector2 ca = a.transform.position, cb = b.transform.position;
			ca = ca + new Vector2(a.offset.x * sa.x, a.offset.y * sa.y);
			cb = cb + new Vector2(b.offset.x * sb.x, b.offset.y * sb.y);
			return Math.Abs(ca.x - cb.x) * 2 < Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x)
				&& Math.Abs(ca.y - cb.y) * 2 < Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y);
		}

		static void Enter(Collider2D self, Collider2D other)
		{
			var trigger = self.isTrigger || other.isTrigger;
			foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.destroyed).ToList())
			{
				if (trigger) Host.Send(b, "OnTriggerEnter2D", other);
				else Host.Send(b, "OnCollisionEnter2D", new Collision2D { collider = other });
			}
		}
	}
}
