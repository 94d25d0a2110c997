// Plain stand-in for Unity's physics queries: rays against the box colliders of active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center - size / 2), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f))));
				return b;
			}
		}

		// The ray taken into the box's own space, where the box is axis-aligned.
		internal bool Hit(Ray ray, out RaycastHit hit)
		{
			hit = default;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			if (!new Bounds(center, size).IntersectRay(new Ray(o, d), out float t)) return false;
			Vector3 p = transform.TransformPoint(o + d.normalized * t);
			hit = new RaycastHit { collider = this, point = p, distance = Vector3.Distance(ray.origin, p) };
			return true;
		}
	}

	public class BoxCollider : Collider { }

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// The colliders and their world boxes, taken once a frame: as in Unity, queries see the
		// transforms as they were when the physics scene was last synced.
		static List<(Collider collider, Bounds bounds)> scene;
		internal static void Sync() { scene = null; }

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			scene ??= Engine.Objects().SelectMany(g => g.components.OfType<Collider>()).Select(c => (c, c.bounds)).ToList();
			hit = default;
			bool found = false;
			foreach (var (c, b) in scene)
			{
				if (c.destroyed || !c.enabled || ((1 << c.go.layer) & layerMask) == 0 || !c.go.activeInHierarchy || !b.IntersectRay(ray, out _)) continue;
				if (c.Hit(ray, out RaycastHit h) && h.distance <= maxDistance && (!found || h.distance < hit.distance))
				{
					hit = h;
					found = true;
				}
			}
			return found;
		}
	}
}
