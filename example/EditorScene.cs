// Scene builder of the editor ("03_Editor"): faces, save manager, paint manager, one inactive object per mode (the host activates one), tutorial, the button back to the menu.
using System.Linq;
using UnityEngine;

namespace Potatoyz.Example
{
	/// <summary>
	/// Every object the builders make is kept in these public static fields; later builder steps
	/// read them, and each Build call overwrites them.
	/// </summary>
	public static class EditorScene
	{
		// layers: paint targets, overlay, buttons, virtual boxes, samples, face buttons, sticker helper buttons, photo wheel and preview box (18: layers, set by src)
		public const int P = 8, O = 9, U = 10, V = 11, S = 12, F = 13, H = 14, W = 15;
		/// <summary>
		/// Builds an opaque color with alpha fixed at 1, so C(1, 0.5f, 0) gives (1, 0.5, 0, 1).
		/// </summary>
		public static Color C(float r, float g, float b) => new Color(r, g, b, 1f);
		/// <summary>
		/// One background per face part, in the order of the faces array in Faces: part i's
		/// snapshot camera clears to Backgrounds[i], so four entries are needed.
		/// </summary>
		public static readonly Color[] Backgrounds = { C(1, 0, 0), C(0, 1, 0), C(0, 0, 1), C(1, 1, 0) };
		/// <summary>
		/// The nine-color palette handed to the color stock that sits on the paint manager.
		/// </summary>
		public static readonly Color[] Colors = { C(1, 0, 0), C(1, 0.5f, 0), C(1, 1, 0), C(0, 1, 0), C(0, 1, 1), C(0, 0, 1), C(1, 0, 1), C(0.5f, 0, 0.5f), C(0, 0, 0) };
		/// <summary>
		/// Main looks down on the faces around x 0 and is tagged MainCamera; Mode looks down at x
		/// 100 on the mode buttons. Both are set in Build before any step that reads them.
		/// </summary>
		public static Camera Main, Mode;
		public static SC_save_manager Save;
		public static SC_preview_viewer Viewer;
		/// <summary>
		/// Parts, Targets and FaceButtons get four entries each in Faces, and index i names the
		/// same face in all three; PaintModes and ListModes read them by index 0..3, so Faces must
		/// run first.
		/// </summary>
		public static SC_texture_part[] Parts;
		/// <summary>
		/// Pens holds the five pen buttons that paint and rubber modes share.
		/// </summary>
		public static Transform[] Targets, FaceButtons, Pens;
		public static SC_paint_manager PaintManager;
		public static SC_paint_mode Paint;
		public static SC_rubber_mode Rubber;
		public static SC_fill_mode Fill;
		public static SC_Textile_mode Textile;
		public static SC_special_mode Special;
		public static SC_sticker_mode Sticker;
		public static SC_sticker_manager Stickers;
		public static SC_Tuto_manager Tuto;
		public static SC_photo Photo;
		public static SC_bg_preview Preview;
		public static SC_load_scene_button Quit;
		/// <summary>
		/// The inactive holder for templates such as the color sample, list previews, helper and
		/// tutorial panel; anything under it stays inactive in the hierarchy even once the root is
		/// on.
		/// </summary>
		static Transform s_tpl;

		// Main camera (ortho, looking down from y 9.5) sees x -6.7..6.7, z -5..5: the shown face lies at (3.5, 1), 4 x 4, in the sticker "view"
		// (right of x 1.03, above z -2.3); face buttons at x 6.2. Mode camera, same screen, sees x 93..107: the modes' buttons and lists.
		public static void Build()
		{
			// The root starts inactive, so nothing under it is enabled while its fields are still
			// empty; it is switched on only at the end, after every builder has wired its
			// references.
			var root = new GameObject("Editor");
			root.SetActive(false);
			var r = root.transform;
			root.AddComponent<SC_refresh_touches>();
			// Created under the still-inactive root and switched off itself, so the templates stay
			// off after the root is activated.
			s_tpl = T("Templates", r);
			s_tpl.gameObject.SetActive(false);
			// Both cameras sit at y 9.5 above the xz plane where every object lies, one at x 0 and
			// one at x 100.
			Main = Cam("Main_camera", r, 0f, 9.5f);
			Main.tag = "MainCamera";
			Mode = Cam("Mode_camera", r, 100f, 9.5f);
			// The order matters. Faces creates Save, Viewer, Parts, Targets and PaintManager,
			// which PaintModes, ListModes and StickerMode read, and QuitButton needs Main.
			Faces(r);
			PaintModes(r);
			ListModes(r);
			StickerMode(r);
			PhotoMode(r);
			Tutorial(r);
			QuitButton(r);
			// Done after ListModes, because Textile only exists from then on, while Save was made
			// earlier in Faces.
			Save._sc_textile_mode = Textile;
			root.SetActive(true);
		}

		/// <summary>
		/// An empty transform at local (x, 0, z); SetParent with worldPositionStays false keeps
		/// that position relative to the parent, so T("Visual", wheel) sits on the wheel.
		/// </summary>
		static Transform T(string name, Transform parent, float x = 0f, float z = 0f)
		{
			var t = new GameObject(name).transform;
			t.SetParent(parent, false);
			t.localPosition = new Vector3(x, 0f, z);
			return t;
		}

		// seen and touched: renderer + box collider
		static Transform B(string name, Transform parent, float x, float z, int layer, float s = 1f)
		{
			// s scales all three axes, so s 0.8 gives a 0.8 x 0.8 x 0.8 quad; the layer decides
			// which raycast masks, such as 1 << U, can hit it.
			var t = Scenes.Quad(name, parent).transform;
			t.gameObject.AddComponent<BoxCollider>();
			t.gameObject.layer = layer;
			t.localPosition = new Vector3(x, 0f, z);
			t.localScale = Vector3.one * s;
			return t;
		}

		/// <summary>
		/// Adds an SC_action_button and returns the same transform, so it can wrap B inline as
		/// A(B(...)).
		/// </summary>
		static Transform A(Transform t) { t.gameObject.AddComponent<SC_action_button>(); return t; }

		/// <summary>
		/// A collider without a renderer, an invisible touch area; its BoxCollider keeps the
		/// default size unless the caller changes it, as the photo wheel and control box do.
		/// </summary>
		static Transform Box(string name, Transform parent, float x, float z, int layer)
		{
			var t = T(name, parent, x, z);
			t.gameObject.AddComponent<BoxCollider>();
			t.gameObject.layer = layer;
			return t;
		}

		/// <summary>
		/// Each mode object is switched off itself, so it stays off after the root is activated.
		/// The position is local to the parent, the root at the origin, so x 100 places a mode
		/// under the Mode camera.
		/// </summary>
		static T Inactive<T>(string name, Transform parent, float x = 0f, float z = 0f) where T : Component
		{
			var c = Scenes.Add<T>(name, parent);
			c.transform.localPosition = new Vector3(x, 0f, z);
			c.gameObject.SetActive(false);
			return c;
		}

		/// <summary>
		/// Sets the world position, not the local one; with the root at the origin the two agree.
		/// Euler(90, 0, 0) turns the forward axis to -y, so the camera looks straight down with +z
		/// at the top of its view.
		/// </summary>
		static Camera Cam(string name, Transform parent, float x, float y)
		{
			var c = Scenes.Add<Camera>(name, parent);
			c.orthographic = true;
			c.transform.position = new Vector3(x, y, 0f);
			c.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			return c;
		}

		// a flat face lying in xz, seen from above, with a MeshCollider whose uv give texture coordinates
		static Transform Face(string name, Transform parent, float y, int layer, Texture2D tex)
		{
			// Starts from Scenes.Quad for a renderer with its own material, then swaps in the mesh
			// built below.
			var go = Scenes.Quad(name, parent);
			// A unit square in xz. Vertex (-0.5, 0, -0.5) gets uv (0, 0) and (0.5, 0, 0.5) gets
			// (1, 1), so u grows with x and v with z; after the 4x scale, a hit 1 unit right of
			// the center has u 0.75. Triangles 0-1-2 and 0-2-3 wind clockwise seen from above, the
			// side the downward cameras see.
			var m = new Mesh
			{
				vertices = new[] { new Vector3(-0.5f, 0f, -0.5f), new Vector3(-0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, 0.5f), new Vector3(0.5f, 0f, -0.5f) },
				uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) },
				triangles = new[] { 0, 1, 2, 0, 2, 3 }
			};
			go.GetComponent<MeshFilter>().sharedMesh = m;
			// The same mesh feeds the MeshCollider, because Unity reports RaycastHit.textureCoord
			// from the uv only for MeshCollider hits.
			go.AddComponent<MeshCollider>().sharedMesh = m;
			// Each Quad has its own material, so this texture reaches this face only.
			go.GetComponent<Renderer>().sharedMaterial.mainTexture = tex;
			go.layer = layer;
			go.transform.localPosition = new Vector3(0f, y, 0f);
			// Scale 4 on x and z makes the face 4 x 4 units; the mesh is flat, so y needs no
			// scale.
			go.transform.localScale = new Vector3(4f, 1f, 4f);
			return go.transform;
		}

		// four face parts (hidden away at z >= 20, shown at the face target), their paint targets (also the fabric templates), face buttons
		static void Faces(Transform r)
		{
			Viewer = Scenes.Add<SC_preview_viewer>("Viewer", r);
			Viewer._T_model = T("Model", Viewer.transform);
			Save = Scenes.Add<SC_save_manager>("Save_manager", r);
			Save._Cam = Main;
			// 1 << F is 8192, so this mask matches only objects on layer 13, the face buttons made
			// below.
			Save._LM_buttons = 1 << F;
			var target = T("Face_target", r, 3.5f, 1f);
			var faces = new[] { SC_preview_viewer.Face.Front, SC_preview_viewer.Face.Back, SC_preview_viewer.Face.Side_right, SC_preview_viewer.Face.Bottom };
			Parts = new SC_texture_part[4];
			Targets = new Transform[4];
			FaceButtons = new Transform[4];
			// Worked case: for i 2 (Side_right) the part waits at z 40, its snapshot camera clears
			// to Backgrounds[2], and its button sits at (6.2, 2.5).
			for (int i = 0; i < 4; i++)
			{
				var p = Parts[i] = Scenes.Quad("Part_" + faces[i], r).AddComponent<SC_texture_part>();
				// The parts wait apart at z 20, 30, 40 and 50, outside the main camera's z -5..5,
				// and all four share the one target transform.
				p.transform.localPosition = new Vector3(3.5f, 0f, 20f + 10f * i);
				p._Render = p.GetComponent<Renderer>();
				// The snapshot camera is a child of the root, not of the part, so it does not move
				// with the part.
				p._Cam_snapshot = Scenes.Add<Camera>("Snapshot_" + faces[i], r);
				p._Cam_snapshot.backgroundColor = Backgrounds[i];
				// Three 512 x 512 render textures with a 24-bit depth buffer for each part, twelve
				// in all.
				p._RT = new RenderTexture(512, 512, 24);
				p._RT_aa = new RenderTexture(512, 512, 24);
				p._RT_aa2 = new RenderTexture(512, 512, 24);
				p._T_target_pos = target;
				p._sc_preview = Viewer;
				p._sc_save = Save;
				p.face_ = faces[i];
				// Each part gets its own Bounce curve instance.
				p._AC_anim = Scenes.Bounce();
				// The paint face is a child of the part at y 0, so it moves with the part, and
				// each face has its own 64 x 64 white texture named after it.
				Targets[i] = Face("Paint_" + faces[i], p.transform, 0f, P, Scenes.Blank(64, 64, "Paint_" + faces[i]));
				// The buttons stack at x 6.2 with z 4.5, 3.5, 2.5 and 1.5 for i 0..3, scaled 0.8.
				FaceButtons[i] = B("Button_" + faces[i], r, 6.2f, 4.5f - i, F, 0.8f);
			}
			(Save._sc_texture_front, Save._sc_texture_back, Save._sc_texture_side, Save._sc_texture_bottom) = (Parts[0], Parts[1], Parts[2], Parts[3]);
			(Save._T_button_front, Save._T_button_back, Save._T_button_side, Save._T_button_bottom) = (FaceButtons[0], FaceButtons[1], FaceButtons[2], FaceButtons[3]);
			// overlay over the front: transparent but for its right quarter (x >= 48 of 64)
			var overlay = Scenes.Blank(64, 64, "Overlay");
			// GetPixels runs row by row with x fastest, so k % 64 is the column: k 50 is column 50
			// (black), k 100 is column 36 (clear). Apply uploads the change.
			overlay.SetPixels(overlay.GetPixels().Select((c, k) => k % 64 >= 48 ? Color.black : Color.clear).ToArray());
			overlay.Apply();
			PaintManager = Scenes.Add<SC_paint_manager>("Paint_manager", r);
			// The color stock shares the paint manager's object, and PaintModes later fetches it
			// with GetComponent.
			PaintManager.gameObject.AddComponent<SC_color_stock>()._AC_game_colors = Colors;
			// A child of the front part at y 0.05, just above the paint face at y 0, on its own
			// layer O, so raycast masks can tell the overlay from the paint target.
			PaintManager._T_overlay = Face("Overlay", Parts[0].transform, 0.05f, O, overlay);
			(PaintManager._T_paint_tex_front, PaintManager._T_paint_tex_back, PaintManager._T_paint_tex_side, PaintManager._T_paint_tex_bottom) = (Targets[0], Targets[1], Targets[2], Targets[3]);
		}

		// paint, rubber and fill: the mode camera sees the buttons (x 93..107); the pens are shared by paint and rubber
		static void PaintModes(Transform r)
		{
			// One painter material instance, shared by paint and rubber modes.
			var painter = new Material(Shader.Find("Painter"));
			// The one feedback pen transform, also handed to rubber mode.
			var feedbackPen = T("Feedback_pen", r);
			// Five pen buttons at x 95 + index and z -3, so Megapen at index 3 is at x 98.
			Pens = new[] { "Pencil", "Feltpen", "Bigpen", "Megapen", "Gigapen" }.Select((n, i) => A(B(n, r, 95f + i, -3f, U, 0.8f))).ToArray();
			// The color sample lives among the templates, tagged Color_sample, and the same object
			// is handed to both paint and fill modes.
			var sample = B("Color_sample", s_tpl, 0f, 0f, U, 0.6f);
			sample.tag = "Color_sample";
			sample.gameObject.AddComponent<SC_color_button>();

			// Paint mode stays at the origin, so its children's local positions are world ones:
			// colors parent at (88, 3), rubber button at (95, -4.2), wheel at (104, 2).
			var pm = Paint = Inactive<SC_paint_mode>("Paint_mode", r);
			(pm._sc_paint_manager, pm._sc_save, pm._sc_viewer, pm._sc_color_stock) = (PaintManager, Save, Viewer, PaintManager.GetComponent<SC_color_stock>());
			pm._GO_color_sample = sample.gameObject;
			pm._T_colors_parent = T("Colors", pm.transform, 88f, 3f);
			pm._T_feedback_color = T("Feedback_color", pm.transform);
			pm._T_feedback_rubber = T("Feedback_rubber", pm.transform);
			pm._T_feedback_pen = feedbackPen;
			(pm._T_pencil, pm._T_feltpen, pm._T_bigpen, pm._T_megapen, pm._T_gigapen) = (Pens[0], Pens[1], Pens[2], Pens[3], Pens[4]);
			pm._T_button_rubber = A(B("Rubber", pm.transform, 95f, -4.2f, U, 0.8f));
			var wheel = B("Wheel", pm.transform, 104f, 2f, U).gameObject.AddComponent<SC_color_wheel>();
			(wheel._sc_paint_mode, wheel._Cam_mode, wheel._T_visual, wheel._T_rotation_target) = (pm, Mode, T("Visual", wheel.transform), T("Rotation_target", wheel.transform));
			pm._T_color_wheel = wheel.transform;
			var alphaParent = T("Alpha_parent", pm.transform, 104f, -1f);
			// The alpha button is 2.8 left of its parent at (104, -1), which puts it at world x
			// 101.2, at half scale.
			pm._T_alpha = B("Alpha", alphaParent, -2.8f, 0f, U, 0.5f);
			var alpha = pm._T_alpha.gameObject.AddComponent<SC_alpha_button>();
			(alpha._Cam_mode, alpha._sc_paint_mode) = (Mode, pm);
			pm._T_alpha_bar = Scenes.Quad("Alpha_bar", alphaParent).transform;
			pm._Cam_mode = Mode;
			// 1 << P is 256 and 1 << U is 1024: paint targets and UI buttons.
			pm._LM_paint_target = 1 << P;
			pm._LM_color_sample = 1 << U;
			pm.Mat_painter = painter;
			// A second material, separate from the shared painter.
			pm.Mat_painter_alpha = new Material(Shader.Find("Painter_alpha"));

			// Rubber mode receives the very pen, feedback-pen and painter-material objects that
			// paint mode holds, not copies.
			var rb = Rubber = Inactive<SC_rubber_mode>("Rubber_mode", r);
			(rb._sc_paint_manager, rb._sc_save, rb._sc_viewer, rb._T_feedback_pen, rb._Cam_mode, rb.Mat_painter) = (PaintManager, Save, Viewer, feedbackPen, Mode, painter);
			(rb._T_pencil, rb._T_feltpen, rb._T_bigpen, rb._T_megapen, rb._T_gigapen) = (Pens[0], Pens[1], Pens[2], Pens[3], Pens[4]);
			rb._LM_paint_target = 1 << P;
			rb._LM_color_sample = 1 << U;

			// Fill mode sits at (100, -1) and is its own colors parent, so its color samples go
			// under it.
			var fm = Fill = Inactive<SC_fill_mode>("Fill_mode", r, 100f, -1f);
			(fm._sc_paint_manager, fm._sc_color_stock, fm._GO_color_sample, fm._T_colors_parent) = (PaintManager, pm._sc_color_stock, sample.gameObject, fm.transform);
			(fm._T_feedback_color, fm._Cam_mode, fm._AC_sound) = (T("Feedback_color", fm.transform), Mode, new AudioClip { name = "fill" });
			fm._LM_main_tex = 1 << P;
			fm._LM_color_sample = 1 << U;
			// Fill gets three masks: main texture P (256), color samples U (1024) and overlay O
			// (512).
			fm._LM_overlay = 1 << O;
		}

		// textile and special (at x 100): a virtual box at (95, 2) holds the type buttons / previews; lists show at (92.5, 1.5)
		static void ListModes(Transform r)
		{
			// One TextMesh template under Templates, handed to the textile mode.
			var text = Scenes.Add<TextMesh>("Text", s_tpl).gameObject;
			// Textile mode is at x 100, so its virtual box at local (-5, 2) lands at world (95,
			// 2).
			var tm = Textile = Inactive<SC_Textile_mode>("Textile_mode", r, 100f);
			(tm._sc_save, tm._Cam, tm._GO_text) = (Save, Mode, text);
			(tm._T_textile_front, tm._T_textile_back, tm._T_textile_side, tm._T_textile_bottom) = (Targets[0], Targets[1], Targets[2], Targets[3]);
			tm._Shader_for_reset = Shader.Find("Reset");
			tm._GO_button_fabric_type = B("Fabric_type", s_tpl, 0f, 0f, U).gameObject;
			tm._T_virtual_box = Box("Virtual_box", tm.transform, -5f, 2f, V);
			tm._LM_virtual_box = 1 << V;
			tm._LM_buttons = 1 << U;
			// The fabric list is built among the inactive templates and handed to the textile mode
			// only as a GameObject.
			var fl = Scenes.Add<SC_fabric_list>("Fabric_list", s_tpl);
			fl._T_virtual_box = Box("List_box", fl.transform, 3f, 0f, V);
			fl._T_button_back = A(B("Back", fl.transform, 10f, -4f, U));
			fl._GO_fabric_preview = B("Fabric_preview", s_tpl, 0f, 0f, S).gameObject;
			fl._GO_fabric_preview.tag = "Fabric_sample";
			// Show and hide share one curve instance, and on and off share one clip.
			fl._AC_anim_show = fl._AC_anim_hide = Scenes.Bounce();
			fl._AuC_on = fl._AuC_off = new AudioClip { name = "list" };
			fl._LM_virtual_box = 1 << V;
			fl._LM_fabric_sample = 1 << S;
			tm._GO_fabric_list = fl.gameObject;

			// Special mode mirrors textile mode: the same four paint targets, Mode camera, box
			// layer V and button layer U.
			var sm = Special = Inactive<SC_special_mode>("Special_mode", r, 100f);
			(sm._sc_save, sm._Cam) = (Save, Mode);
			(sm._T_textile_front, sm._T_textile_back, sm._T_textile_side, sm._T_textile_bottom) = (Targets[0], Targets[1], Targets[2], Targets[3]);
			sm._GO_special_preview = B("Special_preview", s_tpl, 0f, 0f, U).gameObject;
			sm._T_virtual_box = Box("Virtual_box", sm.transform, -5f, 2f, V);
			sm._LM_virtual_box = 1 << V;
			sm._LM_buttons = 1 << U;
		}

		static void StickerMode(Transform r)
		{
			// Made with Add rather than Inactive, so the sticker manager is active even while
			// sticker mode is off.
			var mg = Stickers = Scenes.Add<SC_sticker_manager>("Sticker_manager", r);
			(mg._sc_save, mg._AC_new_sticker) = (Save, new AudioClip { name = "new_sticker" });
			// << binds tighter than |, so this is (1 << 18) | (1 << 14) = 262144 + 16384 = 278528,
			// two layers in one mask.
			mg._LM_stickers = 1 << 18 | 1 << H;
			var hp = Scenes.Add<SC_helper>("Helper", s_tpl);
			(hp._T_left, hp._T_right, hp._T_up, hp._T_down) = (T("Left", hp.transform), T("Right", hp.transform), T("Up", hp.transform), T("Down", hp.transform));
			// HB makes a helper button on layer H at the helper's origin, tagged Button_action; as
			// a local function it uses hp from the enclosing method.
			Transform HB(string n) { var b = A(B(n, hp.transform, 0f, 0f, H)); b.tag = "Button_action"; return b; }
			(hp._T_button_delete, hp._T_button_duplicate, hp._T_button_reverse) = (HB("Delete"), HB("Duplicate"), HB("Reverse"));
			hp._AC_anim_show = hp._AC_anim_hide = Scenes.Bounce();
			mg._GO_helper = hp.gameObject;

			// Sticker mode sits at x 100 like the other list modes.
			var st = Sticker = Inactive<SC_sticker_mode>("Sticker_mode", r, 100f);
			(st._sc_sticker_manager, st._Cam) = (mg, Mode);
			st._GO_button_sticker_type = B("Sticker_type", s_tpl, 0f, 0f, U).gameObject;
			st._T_virtual_box = Box("Virtual_box", st.transform, -5f, 2f, 0);
			st._LM_virtual_box = 1 << V;
			st._LM_buttons = 1 << U;
			var sl = Scenes.Add<SC_sticker_list>("Sticker_list", s_tpl);
			sl._T_virtual_box = Box("List_box", sl.transform, 3f, 0f, V);
			sl._T_button_back = A(B("Back", sl.transform, 10f, -4f, U));
			sl._GO_sticker_preview = B("Sticker_preview", s_tpl, 0f, 0f, S).gameObject;
			sl._GO_sticker_preview.tag = "Sticker";
			// The separator and the end separator are the same object.
			sl._GO_separator = sl._GO_separator_end = T("Separator", s_tpl).gameObject;
			sl._GO_text = Scenes.Add<TextMesh>("Text", s_tpl).gameObject;
			sl._AC_anim_show = sl._AC_anim_hide = Scenes.Bounce();
			sl._AuC_on = sl._AuC_off = new AudioClip { name = "list" };
			sl._LM_virtual_box = 1 << V;
			sl._LM_sticker_sample = 1 << S;
			st._GO_sticker_list = sl.gameObject;
		}

		// photo (at x 100): the wheel (x 93..107, z -3) chooses the background put under the photo camera; a drag begun on the control box (100, 2) turns the preview
		static void PhotoMode(Transform r)
		{
			// Photo mode sits at x 100, and its transform t parents everything built here.
			var ph = Photo = Inactive<SC_photo>("Photo_mode", r, 100f);
			var t = ph.transform;
			(ph._Cam, ph._LM_wheel, ph._Cam_photo) = (Mode, 1 << W, Scenes.Add<Camera>("Photo_camera", t));
			ph._GO_background = Scenes.Quad("Background", s_tpl);
			ph._GO_background.AddComponent<SC_background>()._AC_anim = Scenes.Line();
			// Four 4 x 4 white textures named Background0 to Background3, one per wheel slot,
			// matching the wheel's count of 4.
			ph._AT2D_backgrounds = Enumerable.Range(0, 4).Select(i => Scenes.Blank(4, 4, "Background" + i)).ToArray();
			// The wheel collider sits at world (100, -3) and is resized to 14 x 1 x 2, covering x
			// 93..107 and z -4..-2.
			var wh = ph._sc_wheel = Box("Wheel", t, 0f, -3f, W).gameObject.AddComponent<SC_photo_wheel>();
			wh.GetComponent<BoxCollider>().size = new Vector3(14f, 1f, 2f);
			(wh._sc_photo, wh._Cam_mode, wh._i_nb) = (ph, Mode, 4);
			(wh._T_visual, wh._T_rotation_target, wh._T_rotation_quad) = (T("Visual", wh.transform), T("Rotation_target", wh.transform), T("Rotation_quad", wh.transform));

			var pv = Preview = Scenes.Add<SC_bg_preview>("Preview", t);
			(pv._Cam_raycast, pv._LM_control_box) = (Mode, 1 << W);
			pv.T_Root = T("Preview_root", t);
			pv.T_obj = T("Preview_pota", pv.T_Root);
			pv.T_cam = Scenes.Add<Camera>("Preview_camera", pv.T_Root).transform;
			// The control box at (100, 2), sized 4 x 1 x 4, covers x 98..102 and z 0..4. It and
			// the wheel share layer W, so each 1 << W mask (32768) hits either.
			pv._T_control_box = Box("Control_box", t, 0f, 2f, W);
			pv._T_control_box.GetComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
		}

		// the button back to the menu, bottom left of the main view, and its question
		static void QuitButton(Transform r)
		{
			// Checked through Main with mask 1 << U; the level it names, 01_Menu, is the key
			// Register gives Scenes.Menu.
			var q = Quit = B("Quit_button", r, -5.8f, -4.3f, U).gameObject.AddComponent<SC_load_scene_button>();
			(q._Cam, q._LM, q._s_level) = (Main, 1 << U, "01_Menu");
			// The Quad has its own material, so only this button gets the texture.
			q.GetComponent<Renderer>().sharedMaterial.mainTexture = Scenes.Blank(2, 2, "Quit");
			q._T2D_pressed = Scenes.Blank(2, 2, "Quit_pressed");
			q._AC_sound = new AudioClip { name = "quit" };
			// The confirm box sits at the root origin, so Cancel and Confirm end up at world x
			// -3.5 and -1.5.
			q._GO_confirm_quit = T("Confirm_quit", r).gameObject;
			q._T_cancel = B("Cancel", q._GO_confirm_quit.transform, -3.5f, 0f, U);
			q._T_confirm = B("Confirm", q._GO_confirm_quit.transform, -1.5f, 0f, U);
			// Switched off after its children exist; they keep their own active flags and show
			// once it is activated.
			q._GO_confirm_quit.SetActive(false);
		}

		// the tutorial, far away under its own camera
		static void Tutorial(Transform r)
		{
			// The tutorial manager is created active, unlike the modes.
			var tu = Tuto = Scenes.Add<SC_Tuto_manager>("Tuto", r);
			// The tutorial camera looks down from (500, 20, 0), far from the cameras at x 0 and
			// 100.
			tu._Cam = Cam("Tuto_camera", r, 500f, 20f);
			tu._LM_buttons = 1 << U;
			tu._As_panels_name = new[] { "01", "02", "03" };
			var panel = B("Panel", s_tpl, 0f, 0f, U);
			// The panel template is 6 x 6 and only 0.05 thick.
			panel.localScale = new Vector3(6f, 0.05f, 6f);
			tu._GO_tuto_panel = panel.gameObject;
			tu._GO_page_inactive = T("Page", s_tpl).gameObject;
			// The panels parent is at x 500 under the tutorial camera, with the buttons around it
			// at x 495 to 505.
			tu._T_panels_parent = T("Panels", r, 500f);
			tu._T_black_plane = Scenes.Quad("Black_plane", r).transform;
			tu._T_button_exit_tuto = A(B("Exit", r, 505f, 4f, U));
			tu._T_button_next = A(B("Next", r, 505f, 0f, U));
			tu._T_button_previous = A(B("Previous", r, 495f, 0f, U));
			tu._T_Dontshow = A(B("Dont_show", r, 503f, -4f, U));
			tu._T_page_active = T("Page_active", r);
			(tu._T2D_dontshow_ok, tu._T2D_dontshow_ko) = (Scenes.Blank(2, 2, "ok"), Scenes.Blank(2, 2, "ko"));
			// All four curves are one Bounce instance.
			tu._AC_start = tu._AC_stop = tu._AC_show_button = tu._AC_hide_button = Scenes.Bounce();
		}
	}
}
