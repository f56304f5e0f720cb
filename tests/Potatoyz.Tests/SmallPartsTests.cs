using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	// Scene builders of the small parts' tests (also used by ButtonTests and HelperTests): the objects each component needs, as its scene has them.
	public static class Small
	{
		// a serialized field, set as the scene file sets it (private ones too)
		public static void Set(object o, string field, object v) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v); }

		// adds T to go while inactive, sets its fields, then activates go (Awake and OnEnable see the fields)
		public static T Make<T>(GameObject go, Action<T> set = null) where T : MonoBehaviour
		{
			// The old state is kept so go ends as it was; if it was inactive, Awake waits until
			// something activates it.
			bool was = go.activeSelf;
			go.SetActive(false);
			var c = go.AddComponent<T>();
			set?.Invoke(c);
			go.SetActive(was);
			return c;
		}

		// the boot scene's audio source, and the bounce curve SC_potatoy_main_manager.Start hands to SC_Maths
		public static AudioSource Audio()
		{
			SC_Maths._AC_bounce = Scenes.Bounce();
			var a = Scenes.Add<AudioSource>("Audio_source");
			a.tag = "Audio_source";
			return a;
		}

		public static AudioClip Clip(string name) { return new AudioClip { name = name, length = 0.1f }; }

		public static Camera Cam(Vector3 pos, Vector3 euler, bool ortho = false, bool main = true)
		{
			var c = Scenes.Add<Camera>("Camera");
			c.orthographic = ortho;
			c.transform.position = pos;
			c.transform.eulerAngles = euler;
			// Left untagged when main is false, so Camera.main does not pick it.
			if (main) c.tag = "MainCamera";
			return c;
		}

		// a clickable object: a box collider of the given size
		public static Transform Box(string name, Vector3 pos, float size = 0.4f)
		{
			var b = Scenes.Add<BoxCollider>(name);
			b.size = Vector3.one * size;
			b.transform.position = pos;
			return b.transform;
		}

		public static void Near(Vector3 expected, Vector3 actual, float tol = 1e-3f)
		{
			Assert.True((expected - actual).magnitude < tol, "expected " + expected + " got " + actual);
		}

		// the editor's Bezier: an orthographic camera looking down, three points with their tangents, the mode switch
		public static SC_Bezier_curve Bezier()
		{
			Cam(new Vector3(0f, 10f, 0f), new Vector3(90f, 0f, 0f), true);
			var pts = new List<SC_Bezier_curve.Point>();
			for (int i = 0; i < 3; i++)
			{
				// Points at x = -4, 0 and 4; tangents sit 1.5 along x and 1 along z from them,
				// with none before the first point or after the last.
				var p = new Vector3(4f * (i - 1), 0f, 0f);
				pts.Add(new SC_Bezier_curve.Point {
					Pt = Box("Pt" + i, p),
					Tangent_previous = i > 0 ? Box("Prev" + i, p + new Vector3(-1.5f, 0f, -1f)) : null,
					Tangent_next = i < 2 ? Box("Next" + i, p + new Vector3(1.5f, 0f, 1f)) : null });
			}
			var sw = Box("Switch", new Vector3(0f, 0f, 3f));
			return Make<SC_Bezier_curve>(new GameObject("Bezier", typeof(MeshFilter), typeof(MeshRenderer)), b => {
				// Mask 1 selects layer 0 only.
				b._LP_pts = pts; b._meshFilter = b.GetComponent<MeshFilter>(); b._T_switch = sw; b._LM_clickable = 1; });
		}

		public static SC_test_framerate Framerate(out GameObject shown)
		{
			var go = shown = new GameObject("Shown_after_delay");
			// Starts inactive, so the test can see the delay switch it on.
			go.SetActive(false);
			return Make<SC_test_framerate>(new GameObject("Test_framerate"), f => Set(f, "_GO", go));
		}
	}

	public class SmallPartsTests
	{
		static void Drag(Vector3 from, Vector3 to) { Host.Drag(Host.ScreenOf(from), Host.ScreenOf(to)); }

		[Fact]
		public void Bezier_builds_its_mesh_drags_points_and_tangents_and_toggles_its_mode()
		{
			Host.Fresh();
			var bz = Small.Bezier();
			var P = bz._LP_pts;
			Engine.Frame();
			Mesh first = bz._meshFilter.sharedMesh;
			// The mesh spans the end points at ±4, plus up to 0.2 of width.
			Assert.InRange(first.vertices.Max(v => v.x), 4f, 4.2f);
			Assert.InRange(first.vertices.Min(v => v.x), -4.2f, -4f);

			Drag(new Vector3(4f, 0f, 0f), new Vector3(5f, 0f, 2f));
			Small.Near(new Vector3(5f, 0f, 2f), P[2].Pt.position);
			// The mesh is rebuilt on the drag and the old one destroyed, so it reads as false.
			Assert.False(first);
			Assert.InRange(bz._meshFilter.sharedMesh.vertices.Max(v => v.x), 5f, 5.2f);

			// FREE_SMOOTH: the middle point's other tangent mirrors; the first point's has no other one
			Drag(new Vector3(1.5f, 0f, 1f), new Vector3(2f, 0f, -1f));
			// Point 1 is at the origin; its next tangent moved to (2, 0, -1), so the mirrored one
			// lands at (-2, 0, 1).
			Small.Near(new Vector3(-2f, 0f, 1f), P[1].Tangent_previous.position);
			// Point 0's next tangent starts at -4 + 1.5 = -2.5.
			Drag(new Vector3(-2.5f, 0f, 1f), new Vector3(-3f, 0f, 2f));
			Small.Near(new Vector3(-3f, 0f, 2f), P[0].Tangent_next.position);

			Host.Tap(Host.ScreenOf(new Vector3(0f, 0f, 3f)));
			Assert.Equal(SC_Bezier_curve._e_type.BROKEN, bz._et_state);
			Drag(new Vector3(2f, 0f, -1f), new Vector3(1f, 0f, 2f));
			Small.Near(new Vector3(1f, 0f, 2f), P[1].Tangent_next.position);
			// In BROKEN mode the other tangent stays where smooth mode left it.
			Small.Near(new Vector3(-2f, 0f, 1f), P[1].Tangent_previous.position);
			Host.Tap(Host.ScreenOf(new Vector3(0f, 0f, 3f)));
			Assert.Equal(SC_Bezier_curve._e_type.FREE_SMOOTH, bz._et_state);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Framerate_check_lowers_quality_under_35_fps_and_keeps_it_when_fast()
		{
			Host.Fresh();
			var main = Host.Boot();
			Small.Framerate(out var shown);
			// Off at 0.6 s and on by 2.1 s: the delay falls in between.
			Engine.Seconds(0.6f);
			Assert.False(shown.activeSelf);
			Engine.Seconds(1.5f);
			Assert.True(shown.activeSelf);
			Assert.False(main._b_video_low);
			Assert.Equal(5, QualitySettings.GetQualityLevel());

			// 20 frames per second is under the 35 limit, so the second check lowers quality.
			Engine.DeltaTime = 1f / 20f;
			Small.Framerate(out shown);
			Engine.Seconds(2f);
			Assert.True(main._b_video_low);
			Assert.Equal(4, QualitySettings.GetQualityLevel());
			Assert.Contains(Engine.Logs, l => l.StartsWith("Decrease_quality : 2"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Random_values_lie_in_0_1_and_follow_the_recurrence_and_test_random_logs_them()
		{
			Host.Fresh();
			Scenes.Add<SC_test_random>("Test_random");
			Engine.Frames(8);
			// The first two logs must parse as integers, or int.Parse throws.
			int.Parse(Engine.Logs[0]); int.Parse(Engine.Logs[1]);
			var v = Engine.Logs.Skip(2).Select(double.Parse).ToArray();
			Assert.Equal(8, v.Length);
			for (int i = 0; i < v.Length; i++)
			{
				Assert.InRange(v[i], 0.0, 0.9999999);
				if (i == 0) continue;
				// x' = (69069 x + 1) mod 2^32, seen through the float value x / 2^32
				double f = v[i - 1] * 69069.0, d = Math.Abs(f - Math.Floor(f) - v[i]);
				Assert.True(Math.Min(d, 1.0 - d) < 0.005, "step " + i + ": " + v[i - 1] + " -> " + v[i]);
			}
			Assert.Empty(Engine.Exceptions);
		}
	}
}
