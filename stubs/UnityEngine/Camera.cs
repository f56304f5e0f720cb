// Stand-in for Unity's Camera (not Unity's code): projection maths for rays/points, Camera.main, targetTexture cleared at end of frame.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool orthographic;
		public Color backgroundColor = new Color(49 / 255f, 77 / 255f, 121 / 255f, 0f);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.s_all)
					if (go != null && go.activeInHierarchy && go.CompareTag("MainCamera"))
						foreach (var c in go.m_components)
							if (c is Camera cam && cam != null && cam.enabled) return cam;
				return null;
			}
		}

		float W => targetTexture != null ? targetTexture.width : Screen.width;
		float H => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => W / H;

		// half extents of the view at depth z (camera space)
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			return new Vector2(h * aspect, h);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			Quaternion r = transform.rotation;
			return transform.position + r * new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 d = p - transform.position;
			float z = Vector3.Dot(d, r * Vector3.forward);
			Vector2 h = Half(z);
			return new Vector3(Vector3.Dot(d, r * Vector3.right) / h.x * 0.5f + 0.5f, Vector3.Dot(d, r * Vector3.up) / h.y * 0.5f + 0.5f, z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / W, s.y / H, s.z);
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			v.z = nearClipPlane;
			Vector3 o = ViewportToWorldPoint(v);
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : (o - transform.position).normalized);
		}

		/// <summary>
		/// Nothing is drawn in this stub: at each frame's end an active camera's target texture is
		/// only filled with its background colour, where Unity renders the scene into it.
		/// </summary>
		internal static void InternalEndOfFrame()
		{
			foreach (var go in GameObject.s_all.ToArray())
				if (go != null && go.activeInHierarchy)
					foreach (var c in go.m_components)
						if (c is Camera cam && cam != null && cam.enabled && cam.targetTexture != null && cam.targetTexture.pixels != null)
							Array.Fill(cam.targetTexture.pixels, cam.backgroundColor);
		}
	}
}
