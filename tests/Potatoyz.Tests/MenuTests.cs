/*
 * Drives the home menu end to end: each test writes small pota images and the names file Potas.nam
 * into the data folder, boots to the menu, then touches, drags, taps or sends collisions, and
 * checks objects, files, PlayerPrefs, sounds and scene loads. Host.Fresh comes first and Host.Boot
 * only after the files are written, since the potas the menu shows come from those files. The
 * static helpers look objects up by tag or name on every call, so they see objects created or
 * destroyed since the last call. Every test ends by requiring Engine.Exceptions to be empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	// the home menu (example/MenuScene.cs) reached through the boot, and the toys a box holds, built as their scenes would be
	public class MenuTests
	{
		/// <summary>
		/// Indexed by pota number k, so Menu(n) needs n of at most 5; the first three colours are
		/// also what the first test reads back from each texture.
		/// </summary>
		static readonly Color[] Cols = { new Color(1f, 0f, 0f, 1f), new Color(0f, 1f, 0f, 1f), new Color(0f, 0f, 1f, 1f), Color.white, Color.black };

		/// <summary>
		/// Writes a one-colour 4 x 4 PNG; 16 is the 4 x 4 pixel count that SetPixels needs.
		/// </summary>
		static void Png(string file, Color c)
		{
			var t = new Texture2D(4, 4);
			t.SetPixels(Enumerable.Repeat(c, 16).ToArray());
			File.WriteAllBytes(Host.Data(file), t.EncodeToPNG());
		}

		// n small potas of box 00 on disk, named in Potas.nam, then the boot up to the menu
		static SC_potatoy_main_manager Menu(int n, bool tuto = false)
		{
			// Host.Fresh runs before anything is written, so the files below are the only potas
			// the boot can find.
			Host.Fresh();
			// show_tuto_start = 0 keeps the tutorial off; the tutorial test passes tuto = true to
			// leave it unset.
			if (!tuto) PlayerPrefs.SetInt("show_tuto_start", 0);
			string nam = "";
			// k stays a single digit, which the file name pattern needs. Each names entry is file
			// name, then name, then '|'; n = 2 gives
			// "potatoyb00p00.toyName0|potatoyb00p01.toyName1|".
			for (int k = 0; k < n; k++) { Png("potatoyb00p0" + k + ".toy", Cols[k]); nam += "potatoyb00p0" + k + ".toy" + "Name" + k + "|"; }
			File.WriteAllText(Host.Data("Potas.nam"), nam);
			return Host.Boot();
		}

		static GameObject[] Potas() { return GameObject.FindGameObjectsWithTag("Potatoy"); }
		/// <summary>
		/// Null when no tagged object has that name, which the delete test relies on.
		/// </summary>
		static GameObject Pota(int k) { return Potas().FirstOrDefault(g => g.name == "potatoyb00p0" + k + ".toy"); }
		static SC_main_menu MainMenu() { return GameObject.FindGameObjectWithTag("Menu_manager").GetComponent<SC_main_menu>(); }
		static AudioSource Fx() { return GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>(); }
		/// <summary>
		/// Searches the whole played history, not just the last clip, so a sound followed by others
		/// still counts.
		/// </summary>
		static bool Played(AudioSource s, string clip) { return s.played.Any(c => c.name == clip); }
		static Vector2 OnScreen(Vector3 w) { return Host.ScreenOf(w); }
		/// <summary>
		/// Projects the point raised to y = 1.7, the height the first test expects a held pota to
		/// reach.
		/// </summary>
		static Vector2 Flying(Vector3 w) { return Host.ScreenOf(new Vector3(w.x, 1.7f, w.z)); }
		/// <summary>
		/// One Moved touch per DeltaTime step until s seconds are covered.
		/// </summary>
		static void Hold(Vector2 at, float s) { for (float t = 0f; t < s; t += Engine.DeltaTime) Host.Touch(at, TouchPhase.Moved); }
		/// <summary>
		/// Stops early once done() holds; callers assert the condition afterwards, so a timeout
		/// fails there and not here.
		/// </summary>
		static void Until(Func<bool> done, float s) { for (float t = 0f; t < s && !done(); t += Engine.DeltaTime) Engine.Frame(); }

		[Fact]
		public void The_box_shows_its_potas_a_touch_drags_one_and_types_its_name_and_the_release_drops_it()
		{
			Menu(3);
			Assert.Equal(3, Potas().Length);
			// Each texture carries its file name and the colour Menu wrote, which shows the images
			// and names were read from disk.
			for (int k = 0; k < 3; k++)
			{
				var tex = (Texture2D)Pota(k).GetComponent<Renderer>().sharedMaterial.mainTexture;
				Assert.Equal("potatoyb00p0" + k + ".toy", tex.name);
				Assert.Equal(Cols[k], tex.GetPixel(1, 1));
			}
			var p = Pota(1);
			var rb = p.GetComponent<Rigidbody>();
			var text = GameObject.Find("Pota_name").GetComponent<TextMesh>();
			Vector3 goal = new Vector3(-3f, 1.7f, -2f);
			// Touching the pota makes its rigidbody kinematic, so it follows the finger instead of
			// the physics.
			Host.Touch(OnScreen(p.transform.position), TouchPhase.Began);
			Assert.True(rb.isKinematic);
			Hold(OnScreen(goal), 0.3f);
			Assert.True((p.transform.position - goal).magnitude < 0.5f);
			// The name shows only after a hold: missing at 0.3 s, present after 0.8 s in all.
			Assert.NotEqual("Name1", text.text);
			Hold(OnScreen(goal), 0.5f);
			Assert.Equal("Name1", text.text);
			// Release hands the pota back to the physics, and 0.4 s later the name text is
			// cleared.
			Host.Touch(OnScreen(goal), TouchPhase.Ended);
			Assert.False(rb.isKinematic);
			Engine.Seconds(0.4f);
			Assert.Equal("", text.text);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_add_button_makes_a_pota_file_and_object_while_the_box_has_fewer_than_six()
		{
			// With five potas one tap adds the sixth, p05, as a file and an object, and the button
			// hides itself.
			Menu(5);
			var add = GameObject.Find("Add_button");
			Host.Tap(OnScreen(add.transform.position));
			Assert.True(File.Exists(Host.Data("potatoyb00p05.toy")));
			Assert.Equal(6, Potas().Length);
			Assert.False(add.activeSelf);
			// A second tap leaves six files and six objects, so the box is capped at six.
			Host.Tap(OnScreen(add.transform.position));
			Assert.Equal(6, Directory.GetFiles(Application.persistentDataPath, "*.toy").Length);
			Assert.Equal(6, Potas().Length);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void A_pota_dropped_in_the_delete_trigger_is_gone_and_one_dropped_in_the_edit_trigger_opens_the_editor_on_it()
		{
			var main = Menu(3);
			// Dropping p00 on the delete trigger removes its object, its file and its entry in
			// Potas.nam; the other entries keep their order.
			Host.Drag(OnScreen(Pota(0).transform.position), Flying(GameObject.Find("Trigger_delete").transform.position), 20);
			Assert.Null(Pota(0));
			Assert.Equal(2, Potas().Length);
			Assert.False(File.Exists(Host.Data("potatoyb00p00.toy")));
			Assert.Equal("potatoyb00p01.toyName1|potatoyb00p02.toyName2|", File.ReadAllText(Host.Data("Potas.nam")));

			// Dropping p02 on the edit trigger loads 03_Editor with that file name as the active
			// texture.
			Host.Drag(OnScreen(Pota(2).transform.position), Flying(GameObject.Find("Trigger_edit").transform.position), 20);
			Until(() => Application.loadedLevelName == "03_Editor", 6f);
			Assert.Equal("03_Editor", Application.loadedLevelName);
			Assert.Equal("potatoyb00p02.toy", main._s_t2dActiveName);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void A_box_button_switches_to_an_unlocked_box_and_opens_the_parent_gate_for_a_locked_one()
		{
			Host.Fresh();
			PlayerPrefs.SetInt("show_tuto_start", 0);
			// Box 00 holds p00 and box 02 holds p00 and p03 (a gap in the numbering); box 01 has
			// nothing on disk.
			Png("potatoyb00p00.toy", Cols[0]);
			Png("potatoyb02p00.toy", Cols[1]);
			Png("potatoyb02p03.toy", Cols[2]);
			var main = Host.Boot();
			var menu = MainMenu();
			var music = GameObject.FindGameObjectWithTag("Music_loop").GetComponent<AudioSource>();
			Assert.Equal("home_loop00", music.clip.name);

			// The switch takes time: 0.4 s after the tap the old clip is still on at a lowered
			// volume; by 2.9 s the index, its saved PlayerPref, the box's clip, full volume, light
			// and sounds all match box 02.
			Host.Tap(OnScreen(menu._AT_box_buttons[2].position));
			Engine.Seconds(0.4f);
			Assert.True(music.volume < 0.8f);
			Assert.Equal("home_loop00", music.clip.name);
			Engine.Seconds(2.5f);
			Assert.Equal(2, main.i_box_index);
			Assert.Equal(2, PlayerPrefs.GetInt("box_index"));
			Assert.Equal("home_loop02", music.clip.name);
			Assert.Equal(1f, music.volume, 3);
			var sun = GameObject.Find("Sun").GetComponent<Light>();
			Assert.True(sun.color == new Color(1f, 0.6f, 0.2f, 1f));
			Assert.Equal(0.6f, sun.intensity, 3);
			Assert.Equal("catapult02", SC_menu_sounds.INSTANCE.CATAPULT.name);
			Assert.Equal(0.8f, Fx().volume, 3);
			Assert.False(menu._Asc_boxes[0].gameObject.activeSelf);
			Assert.True(menu._Asc_boxes[2].gameObject.activeSelf);
			// Only box 02's two potas are shown, matched by file name, so the numbering gap does
			// not matter.
			Assert.Equal(new[] { "potatoyb02p00.toy", "potatoyb02p03.toy" }, Potas().Select(g => g.name).OrderBy(s => s));

			// box 01 is sold: the box stays, the parent gate opens; the right answer dragged on its target leads to the store
			Host.Tap(OnScreen(menu._AT_box_buttons[1].position));
			Engine.Seconds(0.7f);
			// Box 01 never becomes current, so the index stays 2.
			Assert.Equal(2, main.i_box_index);
			var gate = menu._GO_parent_safety.GetComponent<SC_parent_safety>();
			Assert.True(gate.gameObject.activeSelf);
			// The question is read as five space-separated tokens: q[0] times q[2], then plus or
			// minus q[4]; q[1] is skipped. For tokens {"3", ?, "4", "-", "2"} the answer is 3 * 4
			// - 2 = 10.
			string[] q = gate._TM_question.text.Split(' ');
			int answer = int.Parse(q[0]) * int.Parse(q[2]) + (q[3] == "+" ? 1 : -1) * int.Parse(q[4]);
			int i = Array.FindIndex(gate._ATM_answers, t => t.text == answer.ToString());
			// The answer label and its target are projected through the gate's own camera, not the
			// main one.
			Host.Drag(Host.ScreenOf(gate._AT_answers[i].position, gate._Cam), Host.ScreenOf(gate._T_answer_target_pos.position, gate._Cam));
			Until(() => Application.loadedLevelName == "04_Store", 6f);
			Assert.Equal("04_Store", Application.loadedLevelName);
			// box_index stays 2 after the store loads.
			Assert.Equal(2, PlayerPrefs.GetInt("box_index"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Bumper_catapult_explosives_wall_and_impacts_answer_the_collisions_the_physics_sends()
		{
			Menu(3);
			var fx = Fx();
			var p = Pota(0);
			var rb = p.GetComponent<Rigidbody>();
			var bumper = GameObject.Find("Bumper");
			var cat = GameObject.Find("Catapult");
			Transform arm = GameObject.Find("Catapult_arm").transform, open = GameObject.Find("Catapult_open").transform, close = GameObject.Find("Catapult_close").transform;

			// The hand-built collision arrives from the left at speed 3, with its contact half a
			// unit left of the bumper; the test expects (-2.5, 0, 0) afterwards and the bump
			// sound.
			Vector3 contact = bumper.transform.position + Vector3.left * 0.5f;
			bumper.SendMessage("OnCollisionEnter", new Collision(p.GetComponent<Collider>(), Vector3.left * 3f, new ContactPoint(contact, Vector3.left)));
			Assert.Equal(new Vector3(-2.5f, 0f, 0f), rb.velocity);
			Assert.Equal("bump00", fx.lastPlayed.name);
			// A collision with no collider, sent to the pota itself, plays the impact sound.
			p.SendMessage("OnCollisionEnter", new Collision(null, Vector3.left * 3f, new ContactPoint(contact, Vector3.left)));
			Assert.Equal("pota_impact00", fx.lastPlayed.name);
			// the wall pushes down a pota that is not already falling
			var wall = GameObject.Find("Wall");
			// Sent twice, yet y ends at -2 and not lower: the second hit finds the pota already
			// falling and leaves it.
			for (int i = 0; i < 2; i++) wall.SendMessage("OnCollisionEnter", new Collision(p.GetComponent<Collider>(), Vector3.zero));
			Assert.Equal(new Vector3(-2.5f, -2f, 0f), rb.velocity);

			// An empty collision fires a shot: after 1.1 s the arm is at the open pose with the
			// catapult sound played, and 2 s later back at the closed pose.
			cat.SendMessage("OnCollisionEnter", new Collision());
			Engine.Seconds(1.1f);
			Assert.True(Quaternion.Angle(arm.rotation, open.rotation) < 1f);
			Assert.True(Played(fx, "catapult00"));
			Engine.Seconds(2f);
			Assert.True(Quaternion.Angle(arm.rotation, close.rotation) < 1f);
			// a shot cut by hiding the catapult: it fires again once shown
			cat.SendMessage("OnCollisionEnter", new Collision());
			cat.SetActive(false);
			cat.SetActive(true);
			cat.SendMessage("OnCollisionEnter", new Collision());
			Engine.Seconds(1.1f);
			Assert.True(Quaternion.Angle(arm.rotation, open.rotation) < 1f);

			// explosives pop one by one, at most 4; a hard hit explodes one and pushes what is near, a soft one does nothing
			var mgr = SC_explosive_manager.INSTANCE;
			// 16 s is enough for the pops to reach the cap of four.
			Engine.Seconds(16f);
			var live = mgr.GetComponentsInChildren<SC_explosive>();
			Assert.Equal(4, live.Length);
			// A plain rigidbody 0.8 to the right of the first explosive, to measure the blast's
			// push.
			var near = new GameObject("Near", typeof(BoxCollider), typeof(Rigidbody));
			near.transform.position = live[0].transform.position + new Vector3(0.8f, 0f, 0f);
			// Impulse (3, 3, 3) has a magnitude of about 5.2 and does nothing, while (7, 0, 0) at
			// 7 explodes, so the threshold lies between the two.
			live[1].SendMessage("OnCollisionEnter", new Collision(null, Vector3.one * 3f));
			live[0].SendMessage("OnCollisionEnter", new Collision(null, Vector3.right * 7f));
			Assert.False(live[0].gameObject.activeSelf);
			Assert.True(live[1].gameObject.activeSelf);
			Assert.True(near.GetComponent<Rigidbody>().velocity.x > 0.5f);
			Assert.Equal("explosion00", fx.lastPlayed.name);
			// Exactly one active Boom child: the blast's effect.
			Assert.Single(mgr.transform.Cast<Transform>(), t => t.name.StartsWith("Boom") && t.gameObject.activeSelf);
			// Three are left after the blast; within 4 s one more pops, back to four.
			Assert.Equal(3, mgr.GetComponentsInChildren<SC_explosive>().Length);
			Engine.Seconds(4f);
			Assert.Equal(4, mgr.GetComponentsInChildren<SC_explosive>().Length);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_music_fades_in_to_the_master_volume_and_the_newest_change_of_music_wins()
		{
			Host.Fresh();
			PlayerPrefs.SetInt("show_tuto_start", 0);
			// _f_volume is set to 0.5 straight after Scenes.Boot, before the wait for the menu, so
			// the fade-in aims at 0.5 and not at 1.
			var main = Scenes.Boot();
			main._f_volume = 0.5f;
			// Waits for the menu scene, the potas loaded and no load still running.
			Until(() => Application.loadedLevelName == "01_Menu" && main._b_potatoy_loaded && !main.b_loading, 12f);
			var fade = GameObject.FindGameObjectWithTag("Music_loop").GetComponent<SC_music_fade_start>();
			var music = fade.GetComponent<AudioSource>();
			AudioClip a = new AudioClip { name = "a" }, b = new AudioClip { name = "b" };
			Engine.Seconds(1.5f);
			// After 1.5 s the fade-in has reached the master volume.
			Assert.Equal(0.5f, music.volume, 3);
			fade.Change_music(a);
			// Right after Change_music the volume is still 0.5 to two places; the fade-out has not
			// yet moved it.
			Assert.Equal(0.5f, music.volume, 2);
			// a change during a change: the older one never plays its music
			Engine.Seconds(0.3f);
			fade.Change_music(b);
			Engine.Seconds(2.5f);
			Assert.Same(b, music.clip);
			Assert.DoesNotContain(a, music.played);
			// an instant change during a change: it plays at once, at the master volume, and stays
			fade.Change_music(a);
			Engine.Seconds(0.3f);
			fade.Change_music_instant(main._AC_change_scene);
			Engine.Seconds(2.5f);
			Assert.Same(main._AC_change_scene, music.clip);
			Assert.Equal(0.5f, music.volume, 3);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_hatch_opens_for_a_held_pota_and_swallows_it_when_released_and_the_lights_follow_potas_in_and_out()
		{
			Menu(3);
			var fx = Fx();
			var ht = GameObject.Find("Hatch").GetComponent<SC_helper_trigger>();
			var lights = GameObject.Find("Lights").transform;
			// The first child of Lights is the lamp, the second the dark version; the lamp starts
			// off.
			GameObject lamp = lights.GetChild(0).gameObject, dark = lights.GetChild(1).gameObject;
			Assert.False(lamp.activeSelf);

			var p = Pota(0);
			var rb = p.GetComponent<Rigidbody>();
			Vector2 over = Flying(ht.transform.position);
			// Holding p0 over the hatch for 0.6 s opens it and plays its sound.
			Host.Touch(OnScreen(p.transform.position), TouchPhase.Began);
			Hold(over, 0.6f);
			Assert.True(Quaternion.Angle(ht._T_hatch.rotation, ht._T_hatch_open.rotation) < 1f);
			Assert.True(Played(fx, "hatch_open00"));
			// One frame after release the pota falls faster than 2 units per second; 2.5 s later
			// the hatch is closed again.
			Host.Touch(over, TouchPhase.Ended);
			Engine.Frame();
			Assert.True(rb.velocity.y < -2f);
			Engine.Seconds(2.5f);
			Assert.True(Quaternion.Angle(ht._T_hatch.rotation, ht._T_hatch_close.rotation) < 1f);
			Assert.True(Played(fx, "hatch_close00"));

			// a pota the physics moves into the lights' trigger and out again
			var q = Pota(1).transform;
			Vector3 back = q.position;
			// Positions are set directly, then three frames let the physics report the trigger
			// enter and exit.
			q.position = lights.position;
			Engine.Frames(3);
			Assert.True(lamp.activeSelf && !dark.activeSelf);
			Assert.True(Played(fx, "light_on00"));
			q.position = back;
			Engine.Frames(3);
			Assert.True(!lamp.activeSelf && dark.activeSelf);
			Assert.True(Played(fx, "light_off00"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_Halloween_notice_shows_on_the_first_start_only_and_the_bubble_text_goes_after_3_seconds()
		{
			var main = Menu(1);
			var notice = GameObject.Find("Halloween");
			// Assert on a Unity object uses its bool conversion, which turns false once the object
			// is destroyed.
			Assert.True(notice);
			// The first start shows the notice and stores Info_Halloween = 1.
			Assert.Equal(1, PlayerPrefs.GetInt("Info_Halloween"));
			Host.Tap(OnScreen(GameObject.Find("Halloween_exit").transform.position));
			Engine.Seconds(0.5f);
			// After exit the notice fades, alpha under 0.7 at 0.5 s, and is destroyed by 1.1 s.
			Assert.True(notice && notice.GetComponentInChildren<Renderer>().sharedMaterial.color.a < 0.7f);
			Engine.Seconds(0.6f);
			Assert.False(notice);
			// Holding the old menu lets Until wait until it is destroyed before looking for the
			// new Bubble.
			var first = MainMenu();
			main.Load_level("01_Menu");
			Until(() => !first && GameObject.Find("Bubble"), 8f);
			var bubble = GameObject.Find("Bubble");
			var letter = bubble.transform.GetChild(0).gameObject;
			// After the reload the bubble's first child appears within 0.3 s, and the bubble hides
			// between 2.7 s and 3.0 s.
			Assert.False(letter.activeSelf);
			Engine.Seconds(0.3f);
			Assert.True(letter.activeSelf);
			Engine.Seconds(2.4f);
			Assert.True(bubble.activeSelf);
			Engine.Seconds(0.3f);
			Assert.False(bubble.activeSelf);
			// On the second load the notice is not built again, since Info_Halloween is set.
			Assert.Null(GameObject.Find("Halloween"));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_tutorial_holds_the_menu_on_the_first_start_and_stays_away_after_dont_show_again()
		{
			var main = Menu(1, true);
			var tuto = MainMenu()._sc_tuto;
			var rb = Pota(0).GetComponent<Rigidbody>();
			Engine.Seconds(1.5f);
			Assert.True(tuto.b_activated);
			Assert.True(tuto._T_Dontshow.gameObject.activeSelf);
			// While the tutorial is active a touch does not grab the pota: its rigidbody stays
			// non-kinematic.
			Host.Touch(OnScreen(rb.transform.position), TouchPhase.Began);
			Assert.False(rb.isKinematic);
			Host.Touch(OnScreen(rb.transform.position), TouchPhase.Ended);
			// an object of another layer over the buttons does not stop them
			Scenes.Solid("Cover", tuto._T_Dontshow.position + Vector3.up, 0);
			Host.Tap(Host.ScreenOf(tuto._T_Dontshow.position, tuto._Cam));
			Assert.Equal(0, PlayerPrefs.GetInt("show_tuto_start"));
			// After exit the tutorial is deactivated and touches grab the pota again.
			Host.Tap(Host.ScreenOf(tuto._T_button_exit_tuto.position, tuto._Cam));
			Engine.Seconds(1.5f);
			Assert.False(tuto.b_activated);
			Host.Touch(OnScreen(rb.transform.position), TouchPhase.Began);
			Assert.True(rb.isKinematic);
			Host.Touch(OnScreen(rb.transform.position), TouchPhase.Ended);

			main.Load_level("01_Menu");
			// After the reload the old tutorial object is destroyed and the new one stays
			// inactive, since show_tuto_start is 0.
			Until(() => !tuto && !main.b_loading, 8f);
			Assert.False(tuto);
			Assert.False(MainMenu()._sc_tuto.b_activated);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
