// Stands in for the Unity 4 engine (UnityEngine): colliders, Rigidbody, Collision and the Physics queries.
// No simulation: queries test the world bounding boxes of enabled colliders on active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Acceleration mode (5) is not defined here.
	/// </summary>
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }
	/// <summary>
	/// Only two of Unity's constraint flags exist here; FreezePositionY and the rotation flags are
	/// missing.
	/// </summary>
	[Flags] public enum RigidbodyConstraints { FreezePositionX = 2, FreezePositionZ = 8 }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}

	public class Collider : Component
	{
		internal bool isOn = true;
		public bool enabled { get { return isOn; } set { isOn = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return Bounds.Around(transform, Vector3.zero, Vector3.one); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() { return Bounds.Around(transform, center, size); }
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// Unity exposes center as a public property; here it is internal, so game code cannot
		/// offset the sphere.
		/// </summary>
		internal Vector3 center = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The capsule always runs along local Y; Unity's direction property for choosing another
		/// axis is missing.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			float d = 2f * radius;
			return Bounds.Around(transform, center, new Vector3(d, Math.Max(height, d), d));
		}
	}

	public class Rigidbody : Component
	{
		internal float mass = 1f, density = 1f;
		internal Vector3 angularVelocity;
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float drag { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.VelocityChange: velocity = velocity + force; break;
				case ForceMode.Impulse: velocity = velocity + force * (1f / mass); break;
				default: velocity = velocity + force * (Time.fixedDeltaTime / mass); break;
			}
			// A frozen axis keeps no velocity.
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity = new Vector3(0f, velocity.y, velocity.z);
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity = new Vector3(velocity.x, velocity.y, 0f);
		}
		public void AddTorque(Vector3 torque)
		{
			// Torque is divided by mass here; Unity divides by the inertia tensor, so the
			// resulting spin differs from Unity's.
			if (!isKinematic) angularVelocity = angularVelocity + torque * (Time.fixedDeltaTime / mass);
		}
		/// <summary>
		/// Unity recomputes mass from the colliders' volume; here density is only stored and mass
		/// stays as it was.
		/// </summary>
		public void SetDensity(float density) { this.density = density; }
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
	}

	/// <summary>
	/// Unity's RaycastHit also gives the surface normal; this one has none.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider col;
		internal Vector3 hitPoint;
		internal float dist;
		public Transform transform { get { return col == null ? null : col.transform; } }
		public Collider collider { get { return col; } }
		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return dist; } }
	}

	public struct ContactPoint
	{
		internal Vector3 p, n;
		internal Collider self, other;
		public Vector3 point { get { return p; } }
		public Vector3 normal { get { return n; } }
		public Collider thisCollider { get { return self; } }
		public Collider otherCollider { get { return other; } }
	}

	// What the host passes with OnCollisionEnter/Exit: the other collider, its velocity and contacts. As in Unity,
	// gameObject and transform are those of the other's Rigidbody (on its object or a parent), else of the collider.
	public class Collision
	{
		internal Collider other;
		internal Vector3 relVel;
		internal ContactPoint[] points;
		public GameObject gameObject { get { return other == null ? null : transform.gameObject; } }
		public Transform transform
		{
			get
			{
				if (other == null) return null;
				for (Transform t = other.transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return t;
				return other.transform;
			}
		}
		public Collider collider { get { return other; } }
		public Vector3 relativeVelocity { get { return relVel; } }
		public ContactPoint[] contacts { get { return points; } }
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders(int mask)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.Dead || (mask & (1 << g.layer)) == 0 || g.InPrefab || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					Collider col = c as Collider;
					if (!ReferenceEquals(col, null) && col.isOn && !col.destroyed) yield return col;
				}
			}
		}

		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude < 0.5f) return false;
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders(mask))
			{
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				// A ray that starts inside a collider does not hit it.
				if (origin.x > lo.x && origin.x < hi.x && origin.y > lo.y && origin.y < hi.y && origin.z > lo.z && origin.z < hi.z) continue;
				float tmin = 0f, tmax = maxDistance;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = a == 0 ? origin.x : a == 1 ? origin.y : origin.z;
					float v = a == 0 ? d.x : a == 1 ? d.y : d.z;
					float mn = a == 0 ? lo.x : a == 1 ? lo.y : lo.z;
					float mx = a == 0 ? hi.x : a == 1 ? hi.y : hi.z;
					if (Math.Abs(v) < 1e-8f) { if (o < mn || o > mx) miss = true; continue; }
					float t1 = (mn - o) / v, t2 = (mx - o) / v;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					tmin = Math.Max(tmin, t1);
					tmax = Math.Min(tmax, t2);
					if (tmin > tmax) miss = true;
				}
				if (miss || tmin >= best) continue;
				best = tmin;
				hit.col = c; hit.dist = tmin; hit.hitPoint = origin + d * tmin;
			}
			return hit.col != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit h; return Cast(origin, direction, distance, layerMask, out h);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit h; return Cast(origin, direction, distance, DefaultRaycastLayers, out h);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, out hitInfo);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			Vector3 d = end - start;
			RaycastHit h;
			return Cast(start, d, d.magnitude, layerMask, out h);
		}

		static float Distance(Vector3 p, Bounds b)
		{
			Vector3 q = Vector3.Max(b.min, Vector3.Min(b.max, p));
			return (p - q).magnitude;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
				if (Distance(position, c.bounds) <= radius) return true;
			return false;
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				// The distance from the segment to the box is convex along the segment: ternary search.
				float lo = 0f, hi = 1f;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					if (Distance(start + (end - start) * m1, b) <= Distance(start + (end - start) * m2, b)) hi = m2; else lo = m1;
				}
				if (Distance(start + (end - start) * lo, b) <= radius) return true;
			}
			return false;
		}
	}
}
