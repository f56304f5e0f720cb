// Scene builders for the Unity stand-in: each makes the objects of a level and sets their fields as the scene would.
using System.Collections.Generic;
using System.Reflection;
using static SC_purchase_manager;
using UnityEngine;

namespace Potatoyz.Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Sizes the box images in Boot, and the box buttons and SC_box array in Menu.
		/// </summary>
		public const int NbBoxes = 3;

		public static void Register()
		{
			// Each level name is keyed to its builder; these are the same strings written into the
			// _s_level fields in Boot, Menu and the editor's quit button.
			Engine.Scenes["00_Intro"] = Intro;
			Engine.Scenes["01_Menu"] = Menu;
			Engine.Scenes["02_3D"] = Print;
			Engine.Scenes["03_Editor"] = EditorScene.Build;
			Engine.Scenes["04_Store"] = Store;
			// The lambdas call Prefab on each request, so every lookup builds a fresh object; the
			// two differ in name and flag.
			Engine.Prefabs["InApp/CATEGORY"] = () => Prefab("CATEGORY", false);
			Engine.Prefabs["InApp/BUTTON_APP"] = () => Prefab("BUTTON_APP", true);
		}

		// a serialized private field, set as the scene would
		public static void Set(object o, string field, object v) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v); }

		/// <summary>
		/// Each call makes a new material, so a texture set on one quad never reaches another.
		/// </summary>
		public static GameObject Quad(string name, Transform parent = null)
		{
			var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// With a parent, worldPositionStays false leaves the new object at the parent's local
		/// origin.
		/// </summary>
		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Every pixel is white, so Blank(4, 4) fills 16 pixels; Apply uploads them, and name
		/// defaults to an empty string.
		/// </summary>
		public static Texture2D Blank(int w, int h, string name = "")
		{
			var t = new Texture2D(w, h);
			var px = new Color[w * h];
			for (int i = 0; i < px.Length; i++) px[i] = Color.white;
			t.SetPixels(px);
			t.Apply();
			t.name = name;
			return t;
		}

		public static AnimationCurve Line()
		{
			// A straight ramp from (0, 0) to (1, 1).
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		}

		public static AnimationCurve Bounce()
		{
			// Overshoots to 1.15 at time 0.6, then settles at 1 at time 1.
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.15f), new Keyframe(1f, 1f));
		}

		// the catalogue of the store: one product unlocking box "01"
		public static List<inapp_cat> Catalogue()
		{
			// One category, BOXES, holding the single product that unlocks box 01.
			return new List<inapp_cat> { new inapp_cat("BOXES", new List<inapp_obj> {
				new inapp_obj("com.potatoyz.box01", "0.99", "Box 01", "InApp/Icons/box01", false, true, new[] { "01" }) }) };
		}

		// the boot scene: the main manager (kept across levels) and the audio source
		public static SC_potatoy_main_manager Boot()
		{
			var go = new GameObject("Main_manager") { tag = "Main_manager" };
			// Built inactive and switched on only after every field is set.
			go.SetActive(false);
			var main = go.AddComponent<SC_potatoy_main_manager>();
			main._sc_translation = go.AddComponent<SC_translation>();
			main._sc_purchase = go.AddComponent<SC_purchase_manager>();
			main._sc_purchase._Lic_all = Catalogue();
			main._sc_purchase._s_inside_app = "Potatoyz";
			main._T2D_default = Blank(1024, 1024, "Pota_default");
			main._AT2D_boxes_images_default = new Texture2D[NbBoxes];
			// Default box images are 128 x 128, named box00 to box02.
			for (int i = 0; i < NbBoxes; i++) main._AT2D_boxes_images_default[i] = Blank(128, 128, "box" + i.ToString("D2"));
			main._T_splash_pota_ipad = Quad("Splash_pota").transform;
			main._T_splash_renmezo_ipad = Quad("Splash_renmezo").transform;
			var load = new GameObject("Load_screen");
			main._GO_load_screen = load;
			main._T_back = Quad("Back", load.transform).transform;
			main._T_clock = Quad("Clock", load.transform).transform;
			// The hand is an empty pivot under the clock with its visual quad as a child.
			main._T_clock_hand = new GameObject("Clock_hand").transform;
			main._T_clock_hand.SetParent(main._T_clock, false);
			main._T_clock_hand_visual = Quad("Clock_hand_visual", main._T_clock_hand).transform;
			main._T_clock_text = Quad("Clock_text", load.transform).transform;
			// The load screen is hidden once its parts are built.
			load.SetActive(false);
			main._AC_bounce = Bounce();
			main._AC_bounce2 = Bounce();
			main._AC_change_scene = new AudioClip { name = "change_scene" };
			main._s_level_intro = "00_Intro";
			main._s_level_menu = "01_Menu";
			// Menu finds this audio source by its Audio_source tag.
			Add<AudioSource>("Audio_source", go.transform).tag = "Audio_source";
			go.SetActive(true);
			return main;
		}

		// the intro: loads the menu once it is enabled
		public static void Intro()
		{
			var go = new GameObject("Intro");
			// Kept inactive until the level field is set, then switched on.
			go.SetActive(false);
			go.AddComponent<SC_load_scene_OnEnable>()._s_level_to_load = "01_Menu";
			go.SetActive(true);
		}
	}
}
