// Stand-in for Unity's physics queries (not Unity's code): raycasts on Box/Mesh colliders, OverlapSphere, trigger enter/exit by bounds, Rigidbody velocity bookkeeping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> s_overlaps = new HashSet<(Collider, Collider)>();

		static Physics() { Engine.ResetHooks += () => { s_overlaps.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }; }

		internal static List<Collider> Colliders()
		{
			var l = new List<Collider>();
			foreach (var go in GameObject.s_all)
				if (go != null && go.activeInHierarchy)
					foreach (var c in go.m_components)
						if (c is Collider k && k != null && k.enabled) l.Add(k);
			return l;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool any = false;
			foreach (var c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Test(ray.origin, ray.direction.normalized, maxDistance, out RaycastHit h))
				{
					hitInfo = h; maxDistance = h.distance; any = true;
				}
			return any;
		}

		/// <summary>
		/// Tests the sphere against each collider's axis-aligned world bounds, not against its real
		/// shape as Unity does, so a rotated box or a mesh can report an overlap that Unity would
		/// not.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var l = new List<Collider>();
			foreach (var c in Colliders())
			{
				Bounds b = c.bounds;
				Vector3 mn = b.min, mx = b.max;
				Vector3 q = new Vector3(Math.Clamp(position.x, mn.x, mx.x), Math.Clamp(position.y, mn.y, mx.y), Math.Clamp(position.z, mn.z, mx.z));
				if ((q - position).sqrMagnitude <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}

		static bool Live(Collider c) => c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;

		/// <summary>
		/// Judges pairs by overlapping bounds, not by shape, and sends only OnTriggerEnter and
		/// OnTriggerExit, unlike Unity, which also sends OnTriggerStay on each step.
		/// </summary>
		internal static void InternalFixedStep()
		{
			var all = Colliders();
			int n = all.Count;
			var bs = new Bounds[n];
			var rb = new bool[n];
			for (int i = 0; i < n; i++) { bs[i] = all[i].bounds; rb[i] = all[i].attachedRigidbody != null; }
			var cur = new HashSet<(Collider, Collider)>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider a = all[i], b = all[j];
					// as in Unity: a trigger and at least one Rigidbody (on the object or a parent) in the pair
					if ((!a.isTrigger && !b.isTrigger) || (!rb[i] && !rb[j]) || !Overlap(bs[i], bs[j])) continue;
					var p = (a, b);
					if (!s_overlaps.Contains(p) && s_overlaps.Contains((b, a))) p = (b, a);
					cur.Add(p);
					if (!s_overlaps.Contains(p)) enter.Add(p);
				}
			var exit = new List<(Collider, Collider)>();
			foreach (var p in s_overlaps)
				if (!cur.Contains(p) && Live(p.Item1) && Live(p.Item2)) exit.Add(p);
			s_overlaps = cur;
			foreach (var p in enter) Send("OnTriggerEnter", p);
			foreach (var p in exit) Send("OnTriggerExit", p);
		}

		static void Send(string m, (Collider a, Collider b) p)
		{
			if (Live(p.a) && Live(p.b)) p.a.gameObject.SendMessage(m, p.b, SendMessageOptions.DontRequireReceiver);
			if (Live(p.a) && Live(p.b)) p.b.gameObject.SendMessage(m, p.a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				float M = float.MaxValue;
				Vector3 mn = new Vector3(M, M, M), mx = new Vector3(-M, -M, -M);
				foreach (var p in WorldPoints())
				{
					mn = new Vector3(Math.Min(mn.x, p.x), Math.Min(mn.y, p.y), Math.Min(mn.z, p.z));
					mx = new Vector3(Math.Max(mx.x, p.x), Math.Max(mx.y, p.y), Math.Max(mx.z, p.z));
				}
				return mn.x > mx.x ? new Bounds(transform.position, Vector3.zero) : new Bounds((mn + mx) * 0.5f, mx - mn);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return enabled && gameObject.activeInHierarchy && Test(ray.origin, ray.direction.normalized, maxDistance, out hitInfo);
		}

		internal abstract IEnumerable<Vector3> WorldPoints();
		// dir normalized; hit only if 0 <= distance <= maxDistance and the origin is outside
		internal abstract bool Test(Vector3 o, Vector3 dir, float maxDistance, out RaycastHit hit);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		static float G(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;
		static Vector3 Axis(int k) => new Vector3(k == 0 ? 1f : 0f, k == 1 ? 1f : 0f, k == 2 ? 1f : 0f);
		Vector3 Corner(int i) => center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z);

		internal override IEnumerable<Vector3> WorldPoints()
		{
			for (int i = 0; i < 8; i++) yield return transform.TransformPoint(Corner(i));
		}

		internal override bool Test(Vector3 o, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + dir) - lo;
			float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
			int axis = -1;
			for (int k = 0; k < 3; k++)
			{
				float c = G(center, k), e = Math.Abs(G(size, k)) * 0.5f, oo = G(lo, k), d = G(ld, k);
				if (float.IsNaN(oo) || float.IsNaN(d)) return false;
				if (Math.Abs(d) < 1e-12f) { if (oo < c - e || oo > c + e) return false; continue; }
				float t1 = (c - e - oo) / d, t2 = (c + e - oo) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tn) { tn = t1; axis = k; }
				if (t2 < tf) tf = t2;
				if (tn > tf) return false;
			}
			if (axis < 0 || tn < 0f || tn > maxDistance) return false;
			Vector3 ej = Axis((axis + 1) % 3), ek = Axis((axis + 2) % 3);
			Vector3 w0 = transform.TransformPoint(center);
			Vector3 n = Vector3.Cross(transform.TransformPoint(center + ej) - w0, transform.TransformPoint(center + ek) - w0).normalized;
			if (Vector3.Dot(n, dir) > 0f) n = -n;
			hit = new RaycastHit { point = o + dir * tn, normal = n, distance = tn, collider = this };
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override IEnumerable<Vector3> WorldPoints()
		{
			if (sharedMesh == null) yield break;
			foreach (var v in sharedMesh.vertices) yield return transform.TransformPoint(v);
		}

		internal override bool Test(Vector3 o, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			if (sharedMesh == null) return false;
			Vector3[] vs = sharedMesh.vertices;
			int[] tr = sharedMesh.triangles;
			Vector2[] uv = sharedMesh.uv;
			var w = new Vector3[vs.Length];
			for (int i = 0; i < vs.Length; i++) w[i] = transform.TransformPoint(vs[i]);
			bool any = false;
			for (int i = 0; i + 2 < tr.Length; i += 3)
			{
				Vector3 p0 = w[tr[i]], e1 = w[tr[i + 1]] - p0, e2 = w[tr[i + 2]] - p0;
				Vector3 pv = Vector3.Cross(dir, e2);
				float det = Vector3.Dot(e1, pv); // = -dot(dir, normal): back faces are not hit, as in Unity
				if (det <= 1e-12f) continue;
				float inv = 1f / det;
				Vector3 tv = o - p0;
				float u = Vector3.Dot(tv, pv) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 qv = Vector3.Cross(tv, e1);
				float v = Vector3.Dot(dir, qv) * inv;
				if (v < 0f || u + v > 1f) continue;
				float t = Vector3.Dot(e2, qv) * inv;
				if (t < 0f || t > maxDistance) continue;
				Vector2 tc = uv != null && uv.Length == vs.Length ? uv[tr[i]] * (1f - u - v) + uv[tr[i + 1]] * u + uv[tr[i + 2]] * v : Vector2.zero;
				hit = new RaycastHit { point = o + dir * t, normal = Vector3.Cross(e1, e2).normalized, distance = t, textureCoord = tc, collider = this };
				maxDistance = t; any = true;
			}
			return any;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1f;

		/// <summary>
		/// Changes velocity at once, unlike Unity, which applies added forces during the next
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			velocity += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt : mode == ForceMode.Impulse ? force / mass : force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		// linear part only: no inertia tensor, so no torque
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 p = transform.position;
			float d = (p - explosionPosition).magnitude;
			if (explosionRadius > 0f && d > explosionRadius) return;
			float f = explosionRadius > 0f ? explosionForce * (1f - d / explosionRadius) : explosionForce;
			AddForce((p - (explosionPosition - Vector3.up * upwardsModifier)).normalized * f, mode);
		}

		/// <summary>
		/// This and MoveRotation set the transform at once, unlike Unity, which applies the move
		/// during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		/// <summary>
		/// Keeps no sleep state, so this does nothing, unlike Unity, which wakes a sleeping body.
		/// </summary>
		public void WakeUp() { }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collision() { }
		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts) { this.collider = collider; this.relativeVelocity = relativeVelocity; this.contacts = contacts; }
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}
}
