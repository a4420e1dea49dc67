// Stand-in for Unity's physics, plain: rigidbodies move by velocity (and gravity), rest on static colliders,
// colliders are axis-aligned bounds, raycasts hit non-trigger colliders, overlaps with a trigger send trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		internal override string Shows() { return "at " + transform.position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		internal virtual Vector3 Extents { get { return Vector3.zero; } }

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			var c = transform.TransformPoint(center);
			var s = transform.lossyScale;
			var e = Vector3.Scale(Extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			min = c - e;
			max = c + e;
		}

		internal Rigidbody Body()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var b = t.gameObject.GetComponent<Rigidbody>();
				if (b != null) return b;
			}
			return null;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents { get { return size / 2; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 Extents { get { return new Vector3(radius, radius, radius); } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		internal override Vector3 Extents { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		const float Gravity = 9.81f;

		static IEnumerable<Collider> Colliders(IEnumerable<Component> all)
		{
			return all.OfType<Collider>().Where(c => c.enabled && Host.Alive(c));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance);
		}

		// Nearest non-trigger collider whose bounds the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			// A ray that starts inside a box hits it at distance 0, and triggers are skipped;
			// Unity's Raycast ignores colliders that contain the origin and by default also hits
			// triggers.
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (var c in Colliders(Host.Components()).Where(c => !c.isTrigger))
			{
				Vector3 min, max;
				c.Bounds(out min, out max);
				float near = 0, far = maxDistance;
				if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
					&& Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
					&& Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far) && near < hit.distance)
					hit = new RaycastHit { collider = c, distance = near };
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return near <= far;
		}

		// A sphere against the other's bounds; else the two bounds.
		static bool Overlap(Collider a, Collider b)
		{
			if (b is SphereCollider) { var t = a; a = b; b = t; }
			Vector3 amin, amax, bmin, bmax;
			a.Bounds(out amin, out amax);
			b.Bounds(out bmin, out bmax);
			if (a is SphereCollider)
			{
				var c = (amin + amax) / 2;
				var q = new Vector3(Mathf.Clamp(c.x, bmin.x, bmax.x), Mathf.Clamp(c.y, bmin.y, bmax.y), Mathf.Clamp(c.z, bmin.z, bmax.z));
				return Vector3.Distance(c, q) < (amax.x - amin.x) / 2;
			}
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		// One fixed step: move the bodies, then send OnTriggerEnter, Stay and Exit.
		internal static void Step(List<Component> all)
		{
			// No OnCollisionEnter, Stay or Exit is sent, unlike Unity; a body is only lifted onto
			// the top of a static collider, with no sideways push, mass or drag.
			var dt = Time.fixedDeltaTime;
			var colliders = Colliders(all).ToList();
			var bodies = colliders.Select(c => c.Body()).ToList();
			var statics = colliders.Where((c, i) => !c.isTrigger && bodies[i] == null).ToList();
			foreach (var b in all.OfType<Rigidbody>().Where(b => Host.Alive(b)))
			{
				if (b.useGravity) b.velocity.y -= Gravity * dt;
				b.transform.position += b.velocity * dt;
				foreach (var own in b.gameObject.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
					foreach (var s in statics.Where(s => Overlap(own, s)))
					{
						Vector3 min, max, smin, smax;
						own.Bounds(out min, out max);
						s.Bounds(out smin, out smax);
						if (smax.y - min.y > max.y - min.y) continue;
						b.transform.position += new Vector3(0, smax.y - min.y, 0);
						if (b.velocity.y < 0) b.velocity.y = 0;
					}
			}
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], c = colliders[j];
					if (!a.isTrigger && !c.isTrigger) continue;
					if (bodies[i] == bodies[j] || !Overlap(a, c)) continue;
					now.Add((a, c));
					Message(a, c, touching.Contains((a, c)) ? "OnTriggerStay" : "OnTriggerEnter");
				}
			foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1.enabled && p.Item2.enabled && Host.Alive(p.Item1) && Host.Alive(p.Item2)))
				Message(p.Item1, p.Item2, "OnTriggerExit");
			touching = now;
		}

		static void Message(Collider a, Collider b, string message)
		{
			foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (Host.Alive(m)) Host.Call(m, message, b);
			foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (Host.Alive(m)) Host.Call(m, message, a);
		}
	}
}
