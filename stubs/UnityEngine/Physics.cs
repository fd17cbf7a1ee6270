// Stands in for part of Unity's UnityEngine: Physics queries against the world-space bounds of colliders, the colliders, CharacterController and Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Answers raycasts, linecasts and sphere casts by intersecting the ray with the axis-aligned
	/// world bounds of each enabled collider in the mask. A sphere cast grows those bounds by the
	/// radius and pulls the hit point back along the face normal. Box and character bounds come
	/// from transforming the eight corners of their local box. Rigidbody and CharacterController
	/// only change stored velocity or position.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance) { m_Collider = c; m_Point = point; m_Normal = normal; m_Distance = distance; }

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool raycastsHitTriggers = true;
		/// <summary>
		/// The ignore calls have empty bodies here, whereas in Unity they stop contacts between the
		/// two colliders or layers.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
		public static void IgnoreLayerCollision(int layer1, int layer2) { }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

		// every enabled collider on an active scene object, in the mask
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> r = new List<Collider>();
			foreach (Object o in Engine.Live(typeof(Collider))) {
				Collider col = (Collider)o;
				if ((layerMask & (1 << col.m_GameObject.layer)) != 0 && col.enabled && (raycastsHitTriggers || !col.isTrigger)) r.Add(col);
			}
			return r;
		}

		// all hits along the ray within maxDistance, nearest first; radius > 0 sweeps a sphere
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1E-12f) return hits;
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in Colliders(layerMask)) {
				// Unity tests each collider's real shape, but here every collider is reduced to
				// its axis-aligned world bounds, so a rotated box is hit over a wider area.
				Bounds b = c.bounds;
				if (radius > 0f) b.Expand(radius * 2f);
				if (b.Contains(origin)) continue;
				float d;
				if (!b.IntersectRay(ray, out d) || d > maxDistance) continue;
				Vector3 p = ray.GetPoint(d);
				Vector3 n = FaceNormal(b, p);
				if (radius > 0f) p -= n * radius;
				hits.Add(new RaycastHit(c, p, n, d));
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits;
		}

		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			float best = float.MaxValue;
			Vector3 n = Vector3.up;
			for (int i = 0; i < 3; i++) {
				float dl = Math.Abs(p[i] - lo[i]), dh = Math.Abs(p[i] - hi[i]);
				if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1f; }
				if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1f; }
			}
			return n;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, distance, layerMask).Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, 0f, distance, layerMask), out hitInfo);
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask).Count > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(ray.origin, ray.direction, 0f, distance, layerMask), out hitInfo);
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, distance, layerMask).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, distance, layermask).ToArray();
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, end - start, 0f, (end - start).magnitude, layerMask).Count > 0;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(start, end - start, 0f, (end - start).magnitude, layerMask), out hitInfo);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, radius, distance, layerMask), out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, radius, distance, layerMask).Count > 0;
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(ray.origin, ray.direction, radius, distance, layerMask), out hitInfo);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, radius, distance, layerMask).ToArray();
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, distance, layerMask).ToArray();
		}

		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
			return b;
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public PhysicMaterial sharedMaterial;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody { get { return m_GameObject.GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			Bounds b = bounds;
			float d;
			if (!b.Contains(ray.origin) && b.IntersectRay(ray, out d) && d <= distance) {
				// The normal is always up here, whereas Unity reports the surface normal at the
				// hit.
				hitInfo = new RaycastHit(this, ray.GetPoint(d), Vector3.up, d);
				return true;
			}
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public bool detectCollisions = true;
		Vector3 m_Velocity;
		public Vector3 velocity { get { return m_Velocity; } }
		public override Bounds bounds {
			get { return Physics.WorldBounds(transform, center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}
		// moves without meeting anything
		public CollisionFlags Move(Vector3 motion)
		{
			// Unity stops the motion at colliders and reports the sides touched, but this always
			// returns None.
			transform.position += motion;
			m_Velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}
	}

	// holds what scripts set; forces change the velocity, nothing is simulated
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		bool m_Sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode) {
			// Velocity changes at once here, whereas Unity applies the force during the next
			// physics step.
			case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
			m_Sleeping = false;
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Unity scales torque by the inertia tensor rather than the mass.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime : torque; }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
			// Unity applies upwardsModifier by moving the explosion point down, but here it is
			// added to the push direction.
			AddForce((d.normalized + Vector3.up * upwardsModifier).normalized * f, mode);
		}
		public void Sleep() { m_Sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }
	}
}
