// Test helpers: the host's part (a fresh world, the boot, touches) shared by the tests.
using System.IO;
using UnityEngine;
using Potatoyz.Example;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Potatoyz.Tests
{
	public static class Host
	{
		/// <summary>An empty world with the game's scenes registered.</summary>
		public static void Fresh()
		{
			// Every test shares this static world, which is why the assembly turns off parallel
			// tests.
			Engine.Reset();
			Engine.Quiet = true;
			Scenes.Register();
		}

		/// <summary>Boots the game as its host does and runs frames until the level is loaded.</summary>
		public static SC_potatoy_main_manager Boot(string level = "01_Menu", float seconds = 12f)
		{
			var main = Scenes.Boot();
			// Stops once the level is loaded, the potas are in and no load is running, or when the
			// simulated time runs out.
			for (float t = 0f; t < seconds && !(Application.loadedLevelName == level && main._b_potatoy_loaded && !main.b_loading); t += Engine.DeltaTime)
				Engine.Frame();
			return main;
		}

		public static string Data(string file) { return Path.Combine(Application.persistentDataPath, file); }

		public static Vector2 ScreenOf(Vector3 world, Camera cam = null)
		{
			Vector3 p = (cam ?? Camera.main).WorldToViewportPoint(world);
			// Viewport coordinates run 0..1, so scaling by the screen size gives pixels.
			return new Vector2(p.x * Screen.width, p.y * Screen.height);
		}

		/// <summary>One finger: begins at from, moves to to over the frames, then ends there.</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 10, int finger = 0)
		{
			Touch(from, TouchPhase.Began, finger);
			for (int i = 1; i <= frames; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)frames);
				// Each Moved step carries an equal share of the move, so the deltas add up to to -
				// from.
				Touch(p, TouchPhase.Moved, finger, (to - from) / frames);
			}
			Touch(to, TouchPhase.Ended, finger);
		}

		public static void Tap(Vector2 at, int finger = 0)
		{
			Touch(at, TouchPhase.Began, finger);
			// Began and Ended fall on consecutive frames, with no Moved in between.
			Touch(at, TouchPhase.Ended, finger);
		}

		/// <summary>Sets one touch for the next frame and runs it.</summary>
		public static void Touch(Vector2 at, TouchPhase phase, int finger = 0, Vector2 delta = default(Vector2))
		{
			Engine.SetTouches(new UnityEngine.Touch(finger, at, phase, delta));
			Engine.Frame();
		}
	}
}
