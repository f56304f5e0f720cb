/*
 * Drives each kind of pressable 3D button frame by frame and checks its feedback. The bounce
 * scales a 2-unit button to a peak between 2.2 and 2.31 and then back to exactly 2. Other checks
 * cover the sounds recorded on the shared audio source and the per-button material taken on the
 * first frame. They also cover the colour and grey fades, the texture toggle, the show and hide
 * animation with its collider, and the periodic grow.
 */
using System.Linq;
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	public class ButtonTests
	{
		/// <summary>
		/// Each button is a quad scaled to 2, the base that the bounce ranges below are checked
		/// against; set is handed to Small.Make to configure the new component.
		/// </summary>
		static T Button<T>(string name, System.Action<T> set = null) where T : MonoBehaviour
		{
			var go = Scenes.Quad(name);
			go.transform.localScale = Vector3.one * 2f;
			return Small.Make(go, set);
		}

		// runs the frames of a press and gives the largest scale seen
		static float Peak(Transform t, float seconds)
		{
			float peak = 0f;
			// The loop runs about seconds / DeltaTime frames and reads the scale after each frame,
			// so the highest scale reached during the press is kept.
			for (float s = 0f; s < seconds; s += Engine.DeltaTime) { Engine.Frame(); peak = Mathf.Max(peak, t.localScale.x); }
			return peak;
		}

		[Fact]
		public void Action_button_bounces_with_its_sound_once_even_when_pressed_twice()
		{
			Host.Fresh();
			var audio = Small.Audio();
			var clip = Small.Clip("clic");
			var b = Button<SC_action_button>("Action", x => x._AC_sound = clip);
			// The material before the first frame is replaced by a different one after it,
			// carrying the Custom/Button_feedback shader and black.
			var shared = b.GetComponent<Renderer>().sharedMaterial;
			Engine.Frame();
			var mat = b.GetComponent<Renderer>().sharedMaterial;
			Assert.NotSame(shared, mat);
			Assert.Equal("Custom/Button_feedback", mat.shader.name);
			Assert.True(mat.color == Color.black);

			b.Call_button_pressed();
			// The second press while the first bounce runs changes nothing: audio.played holds a
			// single clip and the scale still ends at exactly 2.
			b.Call_button_pressed();
			Assert.True(b._b_pressed);
			Assert.InRange(Peak(b.transform, 0.5f), 2.2f, 2.31f);
			Assert.Equal(new[] { clip }, audio.played);
			Assert.Equal(Vector3.one * 2f, b.transform.localScale);
			Assert.False(b._b_pressed);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Color_button_bounces_and_fades_to_a_new_colour()
		{
			Host.Fresh();
			var audio = Small.Audio();
			var blue = new Color(0f, 0f, 1f);
			var b = Button<SC_color_button>("Colour", x => { x._C_current = blue; x._AC_sound = Small.Clip("clic"); });
			var shared = b.GetComponent<Renderer>().sharedMaterial;
			Engine.Frame();
			var mat = b.GetComponent<Renderer>().sharedMaterial;
			Assert.NotSame(shared, mat);
			Assert.True(mat.color == blue);

			b.StartCoroutine(b.Button_pressed());
			Assert.InRange(Peak(b.transform, 0.4f), 2.2f, 2.31f);
			Assert.Single(audio.played);
			Assert.Equal(Vector3.one * 2f, b.transform.localScale);

			var red = new Color(1f, 0f, 0f);
			b.Change_color(red);
			Assert.True(b._C_current == red);
			// Six frames into the fade both red and blue are mid-way (0.2 to 0.8); another 0.2 s
			// brings the colour exactly to red.
			Engine.Frames(6);
			Assert.InRange(mat.color.r, 0.2f, 0.8f);
			Assert.InRange(mat.color.b, 0.2f, 0.8f);
			Engine.Seconds(0.2f);
			Assert.True(mat.color == red);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Grey_button_flashes_sample_button_bounces_and_switch_button_toggles_its_texture()
		{
			Host.Fresh();
			var audio = Small.Audio();
			AudioClip g = Small.Clip("grey"), s = Small.Clip("sample"), w = Small.Clip("switch");
			var grey = Button<SC_grey_button>("Grey", x => x._AC_sound = g);
			var sample = Button<SC_sample_button>("Sample", x => { x._AC_sound = s; x._Shader = Shader.Find("Custom/Sample"); });
			var tex = new Texture2D(2, 2);
			var pressed = new Texture2D(2, 2);
			var sw = Button<SC_switch_button>("Switch", x => { x._AC_sound = w; x._T2D_pressed = pressed; x.GetComponent<Renderer>().sharedMaterial.mainTexture = tex; });
			var sampleMat = sample.GetComponent<Renderer>().sharedMaterial;
			Assert.Equal("Custom/Sample", sampleMat.shader.name);
			Assert.True(sampleMat.GetColor("clic_color") == Color.black);
			Engine.Frame();
			var greyMat = grey.GetComponent<Renderer>().sharedMaterial;
			Assert.Equal("Custom/Greyscale_lerp", greyMat.shader.name);

			// _EffectAmount drops to 0 on the press and is back at 1 within 0.15 s, when
			// _b_pressed clears.
			grey.StartCoroutine(grey.Button_pressed());
			Assert.Equal(0f, greyMat.GetFloat("_EffectAmount"));
			Assert.True(grey._b_pressed);
			Engine.Seconds(0.15f);
			Assert.Equal(1f, greyMat.GetFloat("_EffectAmount"));
			Assert.False(grey._b_pressed);

			sample.StartCoroutine(sample.Button_pressed());
			Assert.InRange(Peak(sample.transform, 0.4f), 2.2f, 2.31f);
			Assert.Equal(Vector3.one * 2f, sample.transform.localScale);
			Assert.False(sample._b_pressed);

			var swr = sw.GetComponent<Renderer>();
			sw.StartCoroutine(sw.Button_pressed());
			Assert.Same(pressed, swr.sharedMaterial.mainTexture);
			Assert.True(sw._b_pressed);
			// The second press puts the original texture back and clears _b_pressed; each press
			// plays the switch sound, so w appears twice in the expected list.
			sw.StartCoroutine(sw.Button_pressed());
			Assert.Same(tex, swr.sharedMaterial.mainTexture);
			Assert.False(sw._b_pressed);
			Assert.Equal(new[] { g, s, w, w }, audio.played);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Scaling_button_shows_and_hides_with_its_collider_off_while_animating()
		{
			Host.Fresh();
			var go = Scenes.Quad("Scaling");
			go.AddComponent<BoxCollider>();
			go.transform.localScale = Vector3.one * 2f;
			go.SetActive(false);
			// A linear curve, so the scale is proportional to animation time and nine frames land
			// mid-way.
			var linear = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
			var b = Small.Make<SC_scaling_button>(go, x => { x._AC_anim_show = linear; x._AC_anim_hide = linear; });
			var col = go.GetComponent<Collider>();

			b.Show();
			Assert.True(go.activeSelf);
			// Nine frames into the show the scale is between 0.5 and 1.5 of the 2 target, and the
			// collider stays off until the animation ends.
			Engine.Frames(9);
			Assert.InRange(go.transform.localScale.x, 0.5f, 1.5f);
			Assert.False(col.enabled);
			Engine.Seconds(0.2f);
			Assert.Equal(Vector3.one * 2f, go.transform.localScale);
			Assert.True(col.enabled);

			// Hiding turns the collider off at once, but the object is deactivated only when the
			// shrink ends.
			b.Hide();
			Assert.False(col.enabled);
			Engine.Frames(9);
			Assert.InRange(go.transform.localScale.x, 0.5f, 1.5f);
			Assert.True(go.activeSelf);
			Engine.Seconds(0.2f);
			Assert.False(go.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Grow_button_grows_and_comes_back_every_two_seconds()
		{
			Host.Fresh();
			// the shrink curve goes from 1 down to 0
			var down = new AnimationCurve(new Keyframe(0f, 1f, -1f, -1f), new Keyframe(1f, 0f, -1f, -1f));
			var b = Small.Make<SC_grow_button>(new GameObject("Grow"), x => { x._AC_grow = Scenes.Bounce(); x._AC_shrink = down; });
			// Samples (time, x scale) after each of 240 frames, so the maxima below are taken over
			// time windows.
			var seen = Enumerable.Range(1, 240).Select(i => { Engine.Frame(); return (t: Time.time, s: b.transform.localScale.x); }).ToArray();
			float Max(float from, float to) => seen.Where(p => p.t >= from && p.t < to).Max(p => p.s);
			// Scale stays 1 before the first grow, then peaks between 1.632 and 1.6512 (1.28 +
			// 0.32 × 1.1 to 1.16). It rests at 1.28 between grows, and the grow starting at 3 s
			// peaks between 1.6 and 1.7.
			Assert.Equal(1f, Max(0f, 0.98f));
			Assert.InRange(Max(1f, 1.7f), 1.28f + 0.32f * 1.1f, 1.28f + 0.32f * 1.16f);
			// no jump: from its peak the button comes back down step by step
			var back = seen.SkipWhile(p => p.s < Max(1f, 1.7f)).TakeWhile(p => p.t < 1.7f).Select(p => p.s).ToArray();
			// Consecutive samples after the peak only fall, each by at most 0.05.
			Assert.All(back.Zip(back.Skip(1), (x, y) => x - y), d => Assert.InRange(d, 0f, 0.05f));
			Assert.Equal(1.28f, Max(1.7f, 2.98f), 3);
			Assert.InRange(Max(3f, 3.7f), 1.6f, 1.7f);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
