/*
 * Exercises the example game's small helper components. Each test resets the world with
 * Host.Fresh, builds objects and configures helpers through Small.Make initialisers, then advances
 * frames, simulated seconds or touches through Engine and Host. It then checks transforms,
 * materials, active state and played sounds, and ends by asserting that no frame raised an
 * exception.
 */
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	public class HelperTests
	{
		[Fact]
		public void Turning_and_following_helpers_place_their_object()
		{
			Host.Fresh();
			Small.Cam(new Vector3(0f, 1f, -10f), Vector3.zero);
			var body = Scenes.Add<Rigidbody>("Body");
			// At 90 degrees per second, one simulated second should swing the forward axis from +z
			// to about +x, and the driven rigidbody must end with the same rotation.
			var rot = Small.Make<SC_rotate>(new GameObject("Rotate"), x => { x._f_rotate_speed = 90f; x._Rigidbody = body; });
			var target = new GameObject("Target").transform;
			target.position = new Vector3(0f, 0f, 5f);
			// The (0, 180, 0) offset flips the look direction, so once the target moves to (2, 3,
			// 9) the object at the origin should face -(2, 3, 9) normalised.
			var look = Small.Make<SC_look_at_transform>(new GameObject("Look"), x => { x._T_target = target; x._V3_offset = new Vector3(0f, 180f, 0f); });
			var grav = Small.Make<SC_lookat_gravity>(new GameObject("Gravity"));
			var phone = Small.Make<SC_lookat_gravity>(new GameObject("Phone"), x => x._b_iphone = true);
			var parent = new GameObject("Parent").transform;
			parent.position = new Vector3(0f, 1f, 0f);
			// The follower starts at (1, 1, 0) and Set is called while the target is at (0, 0, 5),
			// an x/z offset of (1, -5).
			var follow = Scenes.Add<SC_follow_obj>("Follower", parent);
			follow.transform.position = new Vector3(1f, 1f, 0f);
			follow.Set(target);
			var snapCam = Scenes.Add<Camera>("Snapshot_camera");
			snapCam.transform.position = new Vector3(0f, 0f, 3f);
			// The camera starts 2 units short of the target on z, so it should end at (2, 3, 7),
			// copy the target's rotation and report an orthographic size of 2 once the target is
			// scaled to 4.
			Small.Make<SC_snapshot_follow_texture>(snapCam.gameObject, x => x._T_main_texture = target);
			// The camera at (0, 1, -10) faces +z, so viewport centre (0.5, 0.5) at depth 4 lands
			// at (0, 1, -6).
			var placed = Small.Make<SC_place_object_from_viewport>(new GameObject("Placed"), x => x._V3_pos = new Vector3(0.5f, 0.5f, 4f));

			Engine.Frame();
			Small.Near(new Vector3(0f, 1f, -6f), placed.transform.position);
			// The placing helper is gone after one frame.
			Assert.Null(placed.GetComponent<SC_place_object_from_viewport>());
			target.position = new Vector3(2f, 3f, 9f);
			target.rotation = Quaternion.Euler(0f, 0f, 30f);
			target.localScale = Vector3.one * 4f;
			Engine.Seconds(1f);
			Assert.InRange(Vector3.Angle(Vector3.forward, rot.transform.forward), 87f, 93f);
			Assert.InRange(Vector3.Angle(Vector3.right, rot.transform.forward), 0f, 3f);
			Assert.Equal(rot.transform.rotation, body.transform.rotation);
			Small.Near(-target.position.normalized, look.transform.forward);
			// looks along gravity, then turns by (30, 0, 40); on a phone, along the accelerometer
			Small.Near(Vector3.down, (grav.transform.rotation * Quaternion.Inverse(Quaternion.Euler(30f, 0f, 40f))) * Vector3.forward);
			// The phone variant is checked against an accelerometer direction of (0, -2, -1), with
			// a looser 0.02 tolerance.
			Small.Near(new Vector3(0f, -2f, -1f).normalized, (phone.transform.rotation * Quaternion.Inverse(Quaternion.Euler(30f, 0f, 40f))) * Vector3.forward, 0.02f);
			// Height stays at 1 while x and z keep the offset taken at Set: (2 + 1, 1, 9 - 5).
			Small.Near(new Vector3(3f, 1f, 4f), follow.transform.position);
			Small.Near(new Vector3(2f, 3f, 7f), snapCam.transform.position);
			Assert.Equal(target.rotation, snapCam.transform.rotation);
			Assert.Equal(2f, snapCam.orthographicSize);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Lifetime_and_enabling_helpers_switch_objects()
		{
			Host.Fresh();
			// The default lifetime hides its object after about 3 seconds: it is still active at
			// 2.9 s and inactive by 3.1 s.
			var hide = Small.Make<SC_lifetime>(new GameObject("Hides"));
			// With _b_destroy set through Small.Set, the object is destroyed at that moment
			// instead of hidden.
			var kill = Small.Make<SC_lifetime>(new GameObject("Dies"), x => Small.Set(x, "_b_destroy", true));
			var shown = new GameObject("Shown");
			shown.SetActive(false);
			var activator = Small.Make<SC_activate_object_onenable>(new GameObject("Activator"), x => x._GO_to_activate = shown);
			Material on = new Material(Shader.Find("On")), off = new Material(Shader.Find("Off"));
			var rend = Scenes.Quad("Lamp").GetComponent<Renderer>();
			var changer = Small.Make<SC_change_mat_onenable>(new GameObject("Changer"), x => { Small.Set(x, "_Render", rend); Small.Set(x, "_Mat_on", on); Small.Set(x, "_Mat_off", off); });
			var other = new GameObject("Other");
			var enabler = Small.Make<SC_enabler_disabler>(new GameObject("Enabler"), x => x._GO = other);

			// No frame has run yet, so both switches happen as the helpers are enabled.
			Assert.True(shown.activeSelf);
			Assert.Same(on, rend.sharedMaterial);
			// Disabling the helper objects reverses their effect: the shown object is deactivated
			// and the off material applied, and re-enabling activates it again.
			activator.gameObject.SetActive(false);
			changer.gameObject.SetActive(false);
			Assert.False(shown.activeSelf);
			Assert.Same(off, rend.sharedMaterial);
			activator.gameObject.SetActive(true);
			Assert.True(shown.activeSelf);

			enabler.Disable();
			Assert.False(other.activeSelf);
			enabler.Enable();
			Assert.True(other.activeSelf);
			// Kill destroys the enabler itself, so once frames have run, the destroyed-object
			// comparison makes Assert.False(enabler) pass.
			enabler.Kill();

			Engine.Seconds(2.9f);
			Assert.True(hide.gameObject.activeSelf);
			Assert.True(kill);
			Assert.False(enabler);
			Engine.Seconds(0.2f);
			Assert.False(hide.gameObject.activeSelf);
			Assert.False(kill);
			// Reactivating the hidden object restarts its timer, so it is still active 2.9 s
			// later.
			hide.gameObject.SetActive(true);
			Engine.Seconds(2.9f);
			Assert.True(hide.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Fade_shadow_print_and_start_sound_helpers_set_their_state()
		{
			Host.Fresh();
			var audio = Small.Audio();
			var target = new GameObject("Target").transform;
			// Alpha falls linearly from 1 at distance 1 to 0 at distance 3. At 2 units it is 1 -
			// (2 - 1) / (3 - 1) = 0.5; at 0.5 it clamps to 1 and at 5 it clamps to 0.
			var fade = Small.Make<SC_fade_from_distance>(Scenes.Quad("Fading"), x => { x._f_dist_min = 1f; x._f_dist_max = 3f; x._T_target = target; });
			var shared = fade.GetComponent<Renderer>().sharedMaterial;
			Scenes.Add<SC_set_shadow_distance>("Shadows");
			var normal = Shader.Find("Normal");
			var pota = Scenes.Quad("Printed");
			var asset = pota.GetComponent<Renderer>().sharedMaterial;
			var body = pota.AddComponent<Rigidbody>();
			body.isKinematic = true;
			var print = Small.Make<SC_pota_print>(pota, x => x._shader_normal = normal);
			var clips = new[] { Small.Clip("a"), Small.Clip("b") };
			Small.Make<SC_play_sound_on_start>(new GameObject("Sound"), x => Small.Set(x, "_AAuC_sound", clips));

			target.position = new Vector3(2f, 0f, 0f);
			Engine.Frame();
			var mat = fade.GetComponent<Renderer>().sharedMaterial;
			// The fade writes to its own material rather than the shared one.
			Assert.NotSame(shared, mat);
			Assert.Equal(0.5f, mat.GetFloat("_alpha_dist"), 4);
			target.position = new Vector3(0.5f, 0f, 0f);
			Engine.Frame();
			Assert.Equal(1f, mat.GetFloat("_alpha_dist"));
			target.position = new Vector3(5f, 0f, 0f);
			Engine.Frame();
			Assert.Equal(0f, mat.GetFloat("_alpha_dist"));
			// By now the shadow helper has set the quality shadow distance to 2, and the start
			// sound has played exactly one of the two clips.
			Assert.Equal(2f, QualitySettings.shadowDistance);
			Assert.Single(audio.played);
			Assert.Contains(audio.played[0], clips);

			// This is read after the first frame; the asset material captured before it must keep
			// its original shader.
			var pmat = pota.GetComponent<Renderer>().sharedMaterial;
			Engine.Seconds(0.5f);
			// The cutoff stays near 0 half a second in while the body is still kinematic. By 1.1 s
			// it is about 0.5, the normal shader is set, physics takes over and the helper has
			// removed itself.
			Assert.InRange(pmat.GetFloat("_CutOff"), -0.1f, 0.1f);
			Assert.True(body.isKinematic);
			Engine.Seconds(0.6f);
			Assert.Equal(0.5f, pmat.GetFloat("_CutOff"), 1);
			Assert.Same(normal, pmat.shader);
			Assert.NotSame(normal, asset.shader);
			Assert.False(body.isKinematic);
			Assert.False(print);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Rotate_preview_turns_with_the_finger_plays_one_sound_and_keeps_turning_after_release()
		{
			Host.Fresh();
			var audio = Small.Audio();
			Small.Cam(new Vector3(0f, 0f, -2f), Vector3.zero);
			var preview = new GameObject("Preview").transform;
			Small.Make<SC_rotate_preview>(Small.Box("Handle", Vector3.zero, 1f).gameObject, x => { x._T_preview = preview; x._AAC_sounds = new[] { Small.Clip("whoosh") }; });
			Engine.Frame();
			var at = Host.ScreenOf(Vector3.zero);
			// A leftward drag of 5% of the screen width over 10 frames, starting on the handle,
			// should turn the preview about 54 degrees, tilt its right axis upward and play the
			// single clip once.
			Host.Drag(at, at - new Vector2(0.05f * Screen.width, 0f));
			Assert.InRange(Vector3.Angle(Vector3.right, preview.right), 53f, 55f);
			Assert.True(preview.right.y > 0f);
			Assert.Single(audio.played);
			// After release the preview keeps turning, reaching 80 to 110 degrees a second later.
			Engine.Seconds(1f);
			Assert.InRange(Vector3.Angle(Vector3.right, preview.right), 80f, 110f);
			// a touch elsewhere does not turn it
			var before = preview.rotation;
			Host.Drag(new Vector2(10f, 10f), new Vector2(300f, 10f));
			Assert.Equal(before, preview.rotation);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Vertical_box_slider_follows_the_finger_within_its_bounds_and_glides()
		{
			Host.Fresh();
			// The camera at height 10 looks straight down, so screen up maps to world +z.
			var cam = Small.Cam(new Vector3(0f, 10f, 0f), new Vector3(90f, 0f, 0f), true, false);
			var go = new GameObject("Slider");
			var box = go.AddComponent<BoxCollider>();
			var s = Small.Make<SC_vertical_box_slider>(go, x => x._Cam = cam);
			// Set gives the bounds 2 and -1 that clamp the slider below, and resizes the box
			// collider to the values checked next.
			s.Set(2f, -1f, 0.5f, 0.2f);
			Small.Near(new Vector3(0.5f, 3.4f, 0.1f), box.size);
			Small.Near(new Vector3(0.15f, -1.6f, 0f), box.center);

			float px = Screen.height / 10f; // one world unit
			Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f);
			// Moving the finger up one unit moves the slider from 0 to 1; three units would reach
			// 3 but clamp at the upper bound 2.
			s.Start_drag(Vector3.zero);
			Host.Touch(p, TouchPhase.Began);
			Host.Touch(p + new Vector2(0f, px), TouchPhase.Moved);
			Assert.Equal(1f, s.transform.position.z, 3);
			Host.Touch(p + new Vector2(0f, 3f * px), TouchPhase.Moved);
			Host.Touch(p + new Vector2(0f, 3f * px), TouchPhase.Ended);
			Assert.Equal(2f, s.transform.position.z, 3);

			// Grabbing at z 3 and moving down half a unit moves the slider from 2 to 1.5, so
			// motion is relative to the slider, not to the grab point.
			s.Start_drag(new Vector3(0f, 0f, 3f));
			Host.Touch(p + new Vector2(0f, 3f * px), TouchPhase.Began);
			Host.Touch(p + new Vector2(0f, 2.5f * px), TouchPhase.Moved);
			Assert.Equal(1.5f, s.transform.position.z, 3);
			Host.Touch(p + new Vector2(0f, 2.5f * px), TouchPhase.Ended);
			// Released while moving down, it glides below 1.45 on the next frame and settles on
			// the lower bound -1 within two seconds.
			Engine.Frame();
			Assert.True(s.transform.position.z < 1.45f);
			Engine.Seconds(2f);
			Assert.Equal(-1f, s.transform.position.z, 3);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Delete_on_input_fades_and_removes_a_touched_object_and_static_touches_map_fingers()
		{
			Host.Fresh();
			var cam = Small.Cam(new Vector3(0f, 0f, -5f), Vector3.zero, false, false);
			var save = new GameObject("Save_manager");
			save.SetActive(false);
			var holder = new GameObject("Holder").transform;
			var item = Small.Box("Sticker", Vector3.zero, 1f);
			item.SetParent(holder);
			var black = Scenes.Quad("Black", item).GetComponent<Renderer>();
			var del = Small.Make<SC_delete_on_input>(item.gameObject, x => { x._sc_save = save.AddComponent<SC_save_manager>(); x._Cam = cam; x._R_black = black; x._R_texture = Scenes.Quad("Texture", item).GetComponent<Renderer>(); });
			Scenes.Add<SC_refresh_touches>("Touches");
			Engine.Frame();

			// A tap 2 units to the right misses the sticker and leaves it parented.
			Host.Tap(Host.ScreenOf(new Vector3(2f, 0f, 0f), cam));
			Assert.Same(holder, item.parent);
			// A touch beginning on the sticker detaches it at once. The black overlay then fades
			// to about half alpha at 0.2 s, and the helper and overlay are gone by 0.5 s.
			Host.Touch(Host.ScreenOf(Vector3.zero, cam), TouchPhase.Began);
			Assert.Null(item.parent);
			Engine.Seconds(0.2f);
			Assert.InRange(black.sharedMaterial.color.a, 0.3f, 0.7f);
			Engine.Seconds(0.3f);
			Assert.False(del);
			Assert.False(black);

			// Get_touch returns a finger id's index in this frame's touch list: 3 maps to 0 and 0
			// maps to 1, and ids not present, including 15 and -1, give -1.
			Engine.SetTouches(new Touch(3, Vector2.zero, TouchPhase.Began), new Touch(0, Vector2.zero, TouchPhase.Began));
			Engine.Frame();
			Assert.Equal(0, SC_static_touches.Get_touch(3));
			Assert.Equal(1, SC_static_touches.Get_touch(0));
			Assert.Equal(-1, SC_static_touches.Get_touch(1));
			Assert.Equal(-1, SC_static_touches.Get_touch(15));
			Assert.Equal(-1, SC_static_touches.Get_touch(-1));
			// With no touches set for this frame, finger 3 is no longer found.
			Engine.Frame();
			Assert.Equal(-1, SC_static_touches.Get_touch(3));
			Assert.Empty(Engine.Exceptions);
		}
	}
}
