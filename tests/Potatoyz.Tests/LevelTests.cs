/*
 * Drives level changes through the main manager after a full boot. Test-only scenes are registered
 * as builders in Engine.Scenes, Boot waits for the menu, and Wait runs frames until loading stops
 * on the named level. The tests cover the load screen and clock during a change, a second load
 * request being ignored, the editor's confirm-to-quit button, a loader that fires when enabled,
 * and the select scene's two buttons.
 */
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	// levels only these tests use
	public static class LevelScenes
	{
		/// <summary>
		/// Set when T_Wait is built; the loader starts inactive so a test decides when it fires.
		/// </summary>
		public static GameObject Loader;
		/// <summary>
		/// Counts builds of T_Other, so a test can show that level never loaded.
		/// </summary>
		public static int Others;

		public static void Register()
		{
			Engine.Scenes["T_Room"] = () => new GameObject("Room");
			Engine.Scenes["T_Other"] = () => Others++;
			// Game builds the same select scene, so its buttons can still be tapped after the
			// first tap loads Game.
			Engine.Scenes["T_Select"] = Engine.Scenes["Game"] = () => Scenes.Add<SC_select_scene>("Select");
			Engine.Scenes["FabzatDemo"] = () => new GameObject("Fabzat");
			Engine.Scenes["T_Wait"] = () =>
			{
				Loader = new GameObject("Loader");
				Loader.SetActive(false);
				Loader.AddComponent<SC_load_scene_OnEnable>()._s_level_to_load = "T_Room";
			};
		}
	}

	public class LevelTests
	{
		static SC_potatoy_main_manager Boot()
		{
			Host.Fresh();
			LevelScenes.Register();
			return Host.Boot();
		}

		static void Wait(SC_potatoy_main_manager main, string level)
		{
			// The loop is capped at 600 frames, so a stuck load fails the assertions instead of
			// hanging the test.
			for (int i = 0; i < 600 && (main.b_loading || Application.loadedLevelName != level); i++) Engine.Frame();
			Assert.Equal(level, Application.loadedLevelName);
			Assert.False(main.b_loading);
		}

		static void Enter(SC_potatoy_main_manager main, string level)
		{
			main.Load_level(level, "", false);
			Wait(main, level);
		}

		[Fact]
		public void Load_level_covers_the_level_change_with_the_turning_clock_reloads_the_potas_and_ignores_a_second_call()
		{
			var main = Boot();
			LevelScenes.Others = 0;
			var back = main._T_back.GetComponent<Renderer>().sharedMaterial;
			var hand = main._T_clock_hand;
			var pota = main._LT2D_potatoys[0];
			main.Load_level("T_Room", "potatoyb00p02.toy", false);
			// This call is issued while the first load is running and is expected to be ignored,
			// leaving Others at 0.
			main.Load_level("T_Other");
			Assert.True(main._GO_load_screen.activeSelf && main._T_back.gameObject.activeSelf);
			float alphaAtLoad = -1f;
			int turns = 0, potasAtLoad = -1;
			// Each frame records whether the clock hand moved. On the frame the level becomes
			// T_Room, it also records the background alpha and the potato count seen just before
			// that frame.
			while (main.b_loading && Time.time < 30f)
			{
				string was = Application.loadedLevelName;
				Quaternion r = hand.rotation;
				int potas = main._LT2D_potatoys.Count;
				Engine.Frame();
				if (!hand.rotation.Equals(r)) turns++;
				if (was != "T_Room" && Application.loadedLevelName == "T_Room")
				{
					alphaAtLoad = back.color.a;
					potasAtLoad = potas;
				}
			}
			Assert.Equal("T_Room", Application.loadedLevelName);
			Assert.Equal(1f, alphaAtLoad);
			Assert.False(main._GO_load_screen.activeSelf);
			Assert.Equal(0f, back.color.a);
			// The potato list was empty when the level changed and holds six afterwards; the old
			// first entry is destroyed and the requested toy name is active.
			Assert.Equal(0, potasAtLoad);
			Assert.True(turns > 30);
			Assert.False(pota);
			Assert.Equal(6, main._LT2D_potatoys.Count);
			Assert.True(main._b_potatoy_loaded);
			Assert.Equal("potatoyb00p02.toy", main._s_t2dActiveName);
			Quaternion still = hand.rotation;
			Engine.Frames(30);
			Assert.Equal(still, hand.rotation);
			Assert.Equal(0, LevelScenes.Others);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_editor_quit_button_asks_first_then_cancel_closes_the_question_and_confirm_goes_back_to_the_menu()
		{
			var main = EditorTests.Open();
			var b = EditorScene.Quit;
			var mat = b.GetComponent<Renderer>().material;
			var start = mat.mainTexture;
			// Tapping shows the confirm question with the pressed texture; cancel hides it,
			// restores the start texture and starts no load.
			Host.Tap(Host.ScreenOf(b.transform.position, b._Cam));
			Assert.True(b._GO_confirm_quit.activeSelf);
			Assert.Same(b._T2D_pressed, mat.mainTexture);
			Host.Tap(Host.ScreenOf(b._T_cancel.position, b._Cam));
			Assert.False(b._GO_confirm_quit.activeSelf);
			Assert.Same(start, mat.mainTexture);
			Engine.Frames(5);
			Assert.Equal("03_Editor", Application.loadedLevelName);
			Assert.False(main.b_loading);

			Host.Tap(Host.ScreenOf(b.transform.position, b._Cam));
			// Confirm hides the question, starts loading the menu and plays the button sound
			// through the main manager's audio source.
			Host.Tap(Host.ScreenOf(b._T_confirm.position, b._Cam));
			Assert.False(b._GO_confirm_quit.activeSelf);
			Assert.True(main.b_loading);
			Assert.Contains(b._AC_sound, main.GetComponentInChildren<AudioSource>().played);
			Wait(main, "01_Menu");
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_enable_loader_loads_a_frame_after_it_is_enabled()
		{
			var main = Boot();
			Enter(main, "T_Wait");
			main._s_t2dActiveName = "potatoyb00p04.toy";
			// Enabling the loader starts nothing in the same call; loading begins on the next
			// frame, and the toy name set just before is kept.
			LevelScenes.Loader.SetActive(true);
			Assert.False(main.b_loading);
			Engine.Frame();
			Assert.True(main.b_loading);
			Wait(main, "T_Room");
			Assert.Equal("potatoyb00p04.toy", main._s_t2dActiveName);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void The_select_scene_buttons_load_Game_and_FabzatDemo()
		{
			var main = Boot();
			Enter(main, "T_Select");
			// The two buttons sit at mid-width, 130 and 270 pixels below the top edge.
			Host.Tap(new Vector2(Screen.width / 2, Screen.height - 130));
			Wait(main, "Game");
			Host.Tap(new Vector2(Screen.width / 2, Screen.height - 270));
			Wait(main, "FabzatDemo");
			Assert.Empty(Engine.Exceptions);
		}
	}
}
