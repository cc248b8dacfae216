// Stand-in for Unity 4's physics (the engine is not available here), plainly: Rigidbody keeps velocity and moves by
// it each fixed step, forces change it, no gravity and no collision response; colliders have world bounds
// (rotation ignored) that raycasts hit. Triggers and collisions are delivered by the host through Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, detectCollisions = true;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		internal Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		/// <summary>
		/// MovePosition and MoveRotation set the transform at once in this stub. Unity instead
		/// applies them during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime, m = mass > 0 ? mass : 1;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / m);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
		public void AddExplosionForce(float force, Vector3 pos, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
		{
			Vector3 c = worldCenterOfMass, near = c;
			var cols = go.GetComponentsInChildren<Collider>().Where(x => x.enabled && x.attachedRigidbody == this).ToArray();
			if (cols.Length > 0) near = cols.Select(x => x.bounds.ClosestPoint(pos)).OrderBy(p => (p - pos).sqrMagnitude).First();
			float dist = (near - pos).magnitude;
			if (radius > 0 && dist > radius) return;
			Vector3 dir = (c - (pos - Vector3.up * upwardsModifier)).normalized;
			if (dir == Vector3.zero) dir = Vector3.up;
			AddForce(dir * (radius > 0 ? force * (1 - dist / radius) : force), mode);
		}

		internal void Step(float dt)
		{
			if (isKinematic || !go.inScene) return;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (velocity != Vector3.zero) transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public Vector3 size { get => extents * 2; set => extents = value / 2; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
		public override string ToString() => $"Center: {center}, Extents: {extents}";
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb) return rb; } return null; } }
		internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);
		public Bounds bounds
		{
			get
			{
				var b = LocalBox; var s = transform.lossyScale;
				var e = Vector3.Scale(b.extents, s);
				return new Bounds { center = transform.position + Vector3.Scale(b.center, s), extents = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z)) };
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			if (!Physics.RayBox(ray, bounds, maxDistance, out float t, out Vector3 n)) return false;
			hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBox => new Bounds(center, size);
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// Raycasts in this stub hit the box around the sphere. A ray passing near a corner of that
		/// box counts as a hit, where Unity's sphere collider would be missed.
		/// </summary>
		internal override Bounds LocalBox => new Bounds(center, Vector3.one * radius * 2);
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 GetPoint(float d) => origin + dir * d;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public class Collision
	{
		public Collider collider { get; }
		public Vector3 relativeVelocity { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		internal Collision(Collider c, Vector3 v) { collider = c; relativeVelocity = v; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out _, distance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default;
			bool got = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out var h, distance) && (!got || h.distance < hit.distance))
				{ hit = h; got = true; }
			return got;
		}

		// slab test: where the ray enters the box (not from inside), with the entered face's normal
		internal static bool RayBox(Ray ray, Bounds b, float maxDistance, out float t, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			normal = Vector3.zero; t = 0;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-9f) { if (o < lo[i] || o > hi[i]) return false; continue; }
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = d > 0 ? -1 : 1; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmin < 0 || tmin > maxDistance) return false;
			t = tmin;
			return true;
		}
	}
}
