// Stand-in for the Unity engine's 2D physics, not the engine: box and circle colliders, OverlapCircle and the
// enter events of overlapping pairs, checked after FixedUpdate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size => extents * 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public abstract Bounds bounds { get; }
		internal abstract bool Overlaps(Vector2 point, float radius);
		internal Vector2 Center => (Vector2)transform.position + offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		/// <summary>
		/// Unlike Unity, the box ignores the transform's rotation here: its bounds, and so its
		/// overlaps, always stay axis-aligned.
		/// </summary>
		public override Bounds bounds => new Bounds(Center, new Vector3(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y), 0));
		internal override bool Overlaps(Vector2 p, float r)
		{
			Bounds b = bounds;
			float dx = Math.Max(Math.Abs(p.x - b.center.x) - b.extents.x, 0), dy = Math.Max(Math.Abs(p.y - b.center.y) - b.extents.y, 0);
			return dx * dx + dy * dy <= r * r;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		float Radius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
		public override Bounds bounds => new Bounds(Center, new Vector3(Radius * 2, Radius * 2, 0));
		internal override bool Overlaps(Vector2 p, float r) => Vector2.SqrMagnitude(p - Center) <= (r + Radius) * (r + Radius);
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Live() => Engine.LiveBehaviours().OfType<Collider2D>().ToList();

		/// <summary>
		/// The default mask of -1 takes in every layer, while Unity's default leaves out the Ignore
		/// Raycast layer.
		/// </summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
			Live().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius));

		static bool Touch(Collider2D a, Collider2D b)
		{
			if (b is CircleCollider2D) (a, b) = (b, a);
			if (a is CircleCollider2D ca) return b.Overlaps(ca.Center, ca.bounds.extents.x);
			Bounds x = a.bounds, y = b.bounds;
			return Math.Abs(x.center.x - y.center.x) <= x.extents.x + y.extents.x && Math.Abs(x.center.y - y.center.y) <= x.extents.y + y.extents.y;
		}

		/// <summary>Pairs that start to overlap get OnTriggerEnter2D (either is a trigger) or OnCollisionEnter2D.</summary>
		internal static void Step()
		{
			// Only enter events are sent, and neither collider needs a Rigidbody2D for them; Unity
			// also sends Stay and Exit events and needs a Rigidbody2D on at least one side.
			List<Collider2D> all = Live();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !Touch(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (var (self, other) in new[] { (a, b), (b, a) })
						foreach (MonoBehaviour m in self.gameObject.GetComponents<MonoBehaviour>())
							if (a.isTrigger || b.isTrigger) Engine.Call(m, "OnTriggerEnter2D", other);
							else Engine.Call(m, "OnCollisionEnter2D", new Collision2D { collider = other });
				}
			touching = now;
		}
	}
}
