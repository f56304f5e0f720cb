// Scene builder of the home menu ("01_Menu") for the Unity stand-in.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Potatoyz.Example
{
	public static partial class Scenes
	{
		// layers: what the menu's finger touches (potas, add button, box buttons); the buttons of the tutorial and parent gate
		const int TouchLayer = 8, UiLayer = 9;

		/// <summary>
		/// Quad parents the object first and this sets the world position afterwards, so pos is a
		/// world point even under a parent. The result has a renderer and a box collider.
		/// </summary>
		public static GameObject Solid(string name, Vector3 pos, int layer, Transform parent = null)
		{
			var g = Quad(name, parent);
			g.transform.position = pos;
			g.layer = layer;
			g.AddComponent<BoxCollider>();
			return g;
		}

		// the orthographic UI camera at x 100, straight down
		public static Camera UiCamera()
		{
			// y 20 keeps the camera above the gate and tutorial objects, which sit at y 12 to 14.
			var ui = Add<Camera>("UI Camera");
			ui.orthographic = true;
			ui.transform.position = new Vector3(100f, 20f, 0f);
			ui.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			return ui;
		}

		// the parent gate under the UI camera, inactive: drag the right answer onto the target
		public static GameObject Gate(Camera ui)
		{
			// Created inactive, so every child and field is in place before it is switched on; it
			// is returned still inactive.
			var gate = new GameObject("Parent_gate");
			gate.SetActive(false);
			gate.AddComponent<AudioSource>();
			var ps = gate.AddComponent<SC_parent_safety>();
			// Text puts a TextMesh on a quad under the gate at a world position.
			TextMesh Text(string name, Vector3 pos) { var g = Quad(name, gate.transform); g.transform.position = pos; return g.AddComponent<TextMesh>(); }
			ps._TM_info = Text("Gate_info", new Vector3(100f, 14f, 4f));
			ps._TM_warning = Text("Gate_warning", new Vector3(100f, 14f, 3f));
			ps._TM_question = Text("Gate_question", new Vector3(98f, 14f, 1f));
			ps._T_anim_parent = new GameObject("Gate_anim").transform;
			ps._T_anim_parent.SetParent(gate.transform, false);
			// Five answers on the UI layer at x 97, 98.5, 100, 101.5 and 103 (97 + 1.5 i), z -3;
			// slot i of both answer arrays gets the transform and its TextMesh.
			for (int i = 0; i < 5; i++)
			{
				var a = Solid("Answer" + i, new Vector3(97f + 1.5f * i, 14f, -3f), UiLayer, ps._T_anim_parent);
				ps._AT_answers[i] = a.transform;
				ps._ATM_answers[i] = a.AddComponent<TextMesh>();
			}
			// Like the answers, the drop target is a child of the animation parent, placed at
			// world (101, 14, 1).
			ps._T_answer_target_pos = new GameObject("Gate_target").transform;
			ps._T_answer_target_pos.SetParent(ps._T_anim_parent, false);
			ps._T_answer_target_pos.position = new Vector3(101f, 14f, 1f);
			ps._T_black_plane = Quad("Gate_black", gate.transform).transform;
			ps._GO_to_activate = new GameObject("Gate_content");
			ps._GO_to_activate.transform.SetParent(gate.transform, false);
			// The cancel button sits at (105.5, 14, 4) on the UI layer.
			ps._T_cancel = Solid("Gate_cancel", new Vector3(105.5f, 14f, 4f), UiLayer, gate.transform).transform;
			ps._Cam = ui;
			// 1 << UiLayer is 512.
			ps._LM_buttons = 1 << UiLayer;
			// The open and close curves are separate Line instances.
			ps._AC_open = Line();
			ps._AC_close = Line();
			ps._AuC_negative = new AudioClip { name = "gate_negative" };
			ps._AuC_positive = new AudioClip { name = "gate_positive" };
			ps._AuC_clic = new AudioClip { name = "gate_clic" };
			return gate;
		}

		// the home menu: a camera straight down on the box floor (y 0); the tutorial and parent gate under an orthographic UI camera at x 100
		public static void Menu()
		{
			// Button makes a UI-layer solid with an action button; Flat squashes a transform to
			// 0.8 x 0.1 x 0.8.
			Transform Button(string name, Vector3 pos) { var g = Solid(name, pos, UiLayer); g.AddComponent<SC_action_button>(); return g.transform; }
			Transform Flat(Transform t) { t.localScale = new Vector3(0.8f, 0.1f, 0.8f); return t; }
			// Needs the object tagged Audio_source that Boot creates under the main manager.
			// Without it FindGameObjectWithTag returns null and GetComponent throws.
			var fx = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();

			// Orthographic is not set on this camera, unlike the UI camera; it looks straight down
			// from y 10.
			var cam = Add<Camera>("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 10f, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			var ui = UiCamera();

			// Tagged Music_loop; the fade component sits on the same object and is handed to the
			// menu sounds below.
			var music = Add<AudioSource>("Music_loop");
			music.tag = "Music_loop";
			music.loop = true;
			var fade = music.gameObject.AddComponent<SC_music_fade_start>();

			// the menu starts next frame: the add button and name text find it now, its fields are set below
			var go = new GameObject("Menu_manager") { tag = "Menu_manager" };
			var menu = go.AddComponent<SC_main_menu>();
			go.AddComponent<SC_refresh_touches>();

			// An inactive holder: the pota and the tutorial templates under it stay inactive.
			var prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			// The pota template sits on the touch layer, tagged Potatoy, the tag the edit, print
			// and delete triggers look for.
			var pota = Solid("Pota", Vector3.zero, TouchLayer, prefabs.transform);
			pota.tag = "Potatoy";
			pota.AddComponent<Rigidbody>();
			pota.AddComponent<AudioSource>();
			pota.AddComponent<SC_potatoy_menu>();
			pota.AddComponent<SC_play_sound_on_collision>();
			menu._GO_pota = pota;
			menu._T_pota_spawn = new GameObject("Pota_spawn").transform;
			menu._T_pota_spawn.position = new Vector3(0f, 0.5f, 0f);
			// 1 << TouchLayer is 256.
			menu._LM_touch = 1 << TouchLayer;

			// The add button is flattened at (-4, 0, 3) on the touch layer, and it also fills the
			// last slot of buttons.
			var add = Flat(Solid("Add_button", new Vector3(-4f, 0f, 3f), TouchLayer).transform);
			add.gameObject.AddComponent<SC_add_button>();

			var text = new GameObject("Pota_name", typeof(TextMesh));
			text.transform.position = new Vector3(0f, 0f, 4.5f);
			text.AddComponent<SC_pota_name_text>()._TM_name = text.GetComponent<TextMesh>();

			var triggers = new Transform[3];
			var renders = new Renderer[3];
			string[] names = { "Trigger_edit", "Trigger_print", "Trigger_delete" };
			for (int i = 0; i < 3; i++)
			{
				// Trigger i sits at (5.5, 1, 3.5 - 3.5 i), so z is 3.5, 0 and -3.5 for edit, print
				// and delete, on layer 0.
				var t = Solid(names[i], new Vector3(5.5f, 1f, 3.5f - 3.5f * i), 0);
				var c = t.GetComponent<BoxCollider>();
				c.isTrigger = true;
				// Trigger colliders measure 2 x 4 x 2, and each SC_trigger_call is set to the
				// Potatoy tag.
				c.size = new Vector3(2f, 4f, 2f);
				t.AddComponent<SC_trigger_call>()._s_tag_to_detect = "Potatoy";
				triggers[i] = t.transform;
				// The trigger renderers go to the replace-buttons component below.
				renders[i] = t.GetComponent<Renderer>();
			}
			menu._T_trigger_edit = triggers[0];
			menu._T_trigger_print = triggers[1];
			menu._T_trigger_delete = triggers[2];

			// one button and one box per box index; each box has its own clips (named after the field and box), lights and volume
			menu._AT_box_buttons = new Transform[NbBoxes];
			menu._Asc_boxes = new SC_box[NbBoxes];
			// One slot more than there are boxes; the last holds the add button.
			var buttons = new Transform[NbBoxes + 1];
			for (int i = 0; i < NbBoxes; i++)
			{
				// D2 pads the index, so box 1 gives 01, naming Box_button01 and Box01.
				string s = i.ToString("D2");
				// Box buttons sit at x -5, -2.5 and 0 along z -4.
				buttons[i] = menu._AT_box_buttons[i] = Flat(Solid("Box_button" + s, new Vector3(-5f + 2.5f * i, 0f, -4f), TouchLayer).transform);
				var box = new GameObject("Box" + s, typeof(Animator));
				var sb = menu._Asc_boxes[i] = box.AddComponent<SC_box>();
				// Instance | NonPublic yields SC_box's own non-public instance fields. An
				// AudioClip field gets a clip named after the field without its first five
				// characters, and an AudioClip[] field a one-clip array named after it without
				// six, both followed by the box index; a shorter field name would make Substring
				// throw.
				foreach (var f in typeof(SC_box).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
					if (f.FieldType == typeof(AudioClip)) f.SetValue(sb, new AudioClip { name = f.Name.Substring(5) + s });
					else if (f.FieldType == typeof(AudioClip[])) f.SetValue(sb, new[] { new AudioClip { name = f.Name.Substring(6) + s } });
				Set(sb, "_Animator", box.GetComponent<Animator>());
				// Values fall with the index: volume 1, 0.9, 0.8 and lights 1, 0.8, 0.6; box 2
				// gets light color (1, 0.6, 0.2) and ground (0.9, 0.8, 0.3).
				Set(sb, "_f_volume", 1f - 0.1f * i);
				Set(sb, "_f_lights_intensity", 1f - 0.2f * i);
				Set(sb, "_f_shadow_strength", 0.5f);
				Set(sb, "_f_ground_height", 10f);
				Set(sb, "_C_ambient", new Color(0.3f, 0.3f, 0.3f, 1f));
				Set(sb, "_C_light_col", new Color(1f, 1f - 0.2f * i, 1f - 0.4f * i, 1f));
				Set(sb, "_C_ground_col", new Color(0.9f, 0.8f, 0.7f - 0.2f * i, 1f));
			}
			buttons[NbBoxes] = add;

			var lights = Add<SC_light_manager>("Light_manager");
			Set(lights, "_ALights", new[] { Add<Light>("Sun") });
			Set(lights, "_Render_ground", Quad("Floor").GetComponent<Renderer>());

			var sounds = Add<SC_menu_sounds>("Menu_sounds");
			// The sounds use the music source, its fade and the effects source found at the start.
			Set(sounds, "_AS_music", music);
			Set(sounds, "_sc_music", fade);
			Set(sounds, "_AS_effects", fx);

			var replace = Add<SC_replace_buttons>("Replace_buttons");
			Set(replace, "_Cam", cam);
			// Four buttons (the three box buttons and add) and the three trigger renderers.
			Set(replace, "_AT_buttons", buttons);
			Set(replace, "_ARenders", renders);

			// tutorial: panels stacked under the UI camera, buttons above them
			var tuto = menu._sc_tuto = Add<SC_Tuto_manager>("Tuto_manager");
			tuto._Cam = ui;
			tuto._LM_buttons = 1 << UiLayer;
			tuto._As_panels_name = new[] { "01", "02", "03" };
			// The panel template is inactive under prefabs, with a collider resized to 8 x 0.02 x
			// 6.
			tuto._GO_tuto_panel = Solid("Tuto_panel", Vector3.zero, UiLayer, prefabs.transform);
			tuto._GO_tuto_panel.GetComponent<BoxCollider>().size = new Vector3(8f, 0.02f, 6f);
			tuto._GO_page_inactive = Quad("Page_inactive", prefabs.transform);
			tuto._T_panels_parent = new GameObject("Tuto_panels").transform;
			// Panels at y 12 lie below the UI camera at y 20, and the buttons at y 13 sit above
			// them.
			tuto._T_panels_parent.position = new Vector3(100f, 12f, 0f);
			tuto._T_black_plane = Quad("Tuto_black").transform;
			tuto._T_button_exit_tuto = Button("Tuto_exit", new Vector3(105.5f, 13f, 4f));
			tuto._T_button_next = Button("Tuto_next", new Vector3(105.5f, 13f, 0f));
			tuto._T_button_previous = Button("Tuto_previous", new Vector3(94.5f, 13f, 0f));
			tuto._T_page_active = Quad("Page_active").transform;
			tuto._T_Dontshow = Button("Tuto_dontshow", new Vector3(100f, 13f, -4.5f));
			tuto._T2D_dontshow_ok = Blank(4, 4, "dontshow_ok");
			tuto._T2D_dontshow_ko = Blank(4, 4, "dontshow_ko");
			// Four separate Line instances.
			tuto._AC_start = Line(); tuto._AC_stop = Line(); tuto._AC_show_button = Line(); tuto._AC_hide_button = Line();

			// parent gate (inactive until a locked box is touched)
			menu._GO_parent_safety = Gate(ui);

			// These names match the keys Register gives the editor and store builders.
			menu._s_level_editor = "03_Editor";
			menu._s_level_store = "04_Store";
			Toys(cam, menu.transform);
		}

		// the box's toys: bumper, catapult, explosives and their manager, hatch, lights, a wall that pushes potas down, Halloween notice, bubble text
		static void Toys(Camera cam, Transform menu)
		{
			// At parents first, then sets a world position and a rotation of angle degrees about
			// z, so pos is in world space.
			Transform At(string name, Vector3 pos, Transform parent = null, float angle = 0f)
			{
				var t = new GameObject(name).transform;
				t.SetParent(parent, false);
				t.position = pos;
				t.rotation = Quaternion.Euler(0f, 0f, angle);
				return t;
			}
			// Unlike the outer Solid, this adds no renderer: only a component on a new object plus
			// a BoxCollider at a world position.
			T Solid<T>(string name, Vector3 pos, Transform parent = null) where T : Component
			{
				var c = Add<T>(name, parent);
				c.transform.position = pos;
				c.gameObject.AddComponent<BoxCollider>();
				return c;
			}
			// An inactive holder keeps the bomb and boom templates switched off.
			var prefabs = new GameObject("Toy_prefabs");
			prefabs.SetActive(false);

			var bumper = Solid<SC_bumper>("Bumper", new Vector3(2.5f, 0.5f, 2.5f));
			Set(bumper, "_AnC_bounce", Line());
			var cat = Solid<SC_catapult>("Catapult", new Vector3(-1.5f, 0.5f, 3f));
			Set(cat, "_T_close", At("Catapult_close", cat.transform.position, cat.transform));
			// The open and close points share the catapult's position and differ only by a 60
			// degree turn about z.
			Set(cat, "_T_open", At("Catapult_open", cat.transform.position, cat.transform, 60f));
			Set(cat, "_Rigid", Add<Rigidbody>("Catapult_arm", cat.transform));
			Set(cat, "_AnC_open", Line());
			Set(cat, "_AnC_close", Line());
			// The wall is stretched to 12 x 1 x 0.2 at z -5.5.
			Solid<SC_collision_force>("Wall", new Vector3(0f, 0.5f, -5.5f)).transform.localScale = new Vector3(12f, 1f, 0.2f);

			// explosives pop one by one at the left wall
			var bomb = new GameObject("Bomb", typeof(BoxCollider), typeof(Rigidbody));
			bomb.transform.SetParent(prefabs.transform);
			bomb.AddComponent<SC_explosive>();
			var boom = new GameObject("Boom");
			boom.transform.SetParent(prefabs.transform);
			// Kept inactive while the manager's fields are set, then switched on, so the manager
			// first runs with them filled; the hatch and lights below follow the same pattern.
			var explosives = new GameObject("Explosives");
			explosives.SetActive(false);
			var mgr = explosives.AddComponent<SC_explosive_manager>();
			Set(mgr, "_AGO_explosive_prefabs", new[] { bomb });
			Set(mgr, "_GO_particles", boom);
			// Pop points at x -6 and y 0.5, with z -4.5, -1.5, 1.5 and 4.5, as children of the
			// explosives object.
			Set(mgr, "_AT_pop_pos", new[] { -4.5f, -1.5f, 1.5f, 4.5f }.Select(z => At("Pop", new Vector3(-6f, 0.5f, z), explosives.transform)).ToArray());
			Set(mgr, "_T_explosives_parent", explosives.transform);
			explosives.SetActive(true);

			// the hatch opens for a pota held over it and swallows it when it is let go
			var hatch = new GameObject("Hatch");
			hatch.SetActive(false);
			hatch.transform.position = new Vector3(-4f, 1f, 0.5f);
			var box = hatch.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 4f, 2f);
			var ht = hatch.AddComponent<SC_helper_trigger>();
			// The hole sits 2 units below the trigger's center.
			ht._T_hole_pos = At("Hole", new Vector3(-4f, -1f, 0.5f), hatch.transform);
			ht._T_hatch = Add<Rigidbody>("Hatch_lid", hatch.transform).transform;
			ht._T_hatch_open = At("Hatch_open", Vector3.zero, hatch.transform, 90f);
			ht._T_hatch_close = At("Hatch_close", Vector3.zero, hatch.transform);
			// One Line instance serves all four hatch curves.
			ht._AnC_open = ht._AnC_close = ht._AnC_open_idle = ht._AnC_close_idle = Line();
			hatch.SetActive(true);

			// lights on while a pota lies in their corner
			var lights = new GameObject("Lights");
			lights.SetActive(false);
			lights.transform.position = new Vector3(3f, 1f, -2.5f);
			box = lights.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// The trigger measures 2 x 4 x 1 around (3, 1, -2.5).
			box.size = new Vector3(2f, 4f, 1f);
			var ml = lights.AddComponent<SC_menu_lights>();
			// The lamp and dark objects both sit at the trigger's position.
			Set(ml, "_AGO_activate", new[] { At("Lamp", lights.transform.position, lights.transform).gameObject });
			Set(ml, "_AGO_deactivate", new[] { At("Dark", lights.transform.position, lights.transform).gameObject });
			lights.SetActive(true);

			// the Halloween notice (once) and the bubble text
			var hw = Add<SC_info_halloween>("Halloween");
			// The exit button sits at (2.5, 5, -2), with a collider so it can be touched.
			var exit = At("Halloween_exit", new Vector3(2.5f, 5f, -2f), hw.transform);
			exit.gameObject.AddComponent<BoxCollider>();
			Set(hw, "_T_button_exit", exit);
			Set(hw, "_Cam", cam);
			Set(hw, "_ARenders", new[] { Quad("Halloween_poster", hw.transform).GetComponent<Renderer>() });
			// as in a scene file, the letter is there when the bubble is enabled
			var bubble = new GameObject("Bubble");
			bubble.SetActive(false);
			bubble.transform.SetParent(menu, false);
			bubble.AddComponent<SC_bubble_text>();
			// The letter sits at the bubble's own position.
			At("Bubble_letter", bubble.transform.position, bubble.transform);
			bubble.SetActive(true);
		}
	}
}
