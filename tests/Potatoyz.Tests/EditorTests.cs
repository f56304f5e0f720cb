/*
 * Exercises the pota editor end to end: Open writes a one-pota data folder, boots, and loads
 * 03_Editor. Each test then drives one mode (paint, rubber, fill, textile, special, sticker or
 * tutorial) with taps, drags and multi-finger touches. The touches are given as world points,
 * mapped to screen points of the main or mode camera. Checks read the editor objects exposed by
 * EditorScene. These are the layer count in Save.i_nb_obj, the name, colour and mesh of the newest
 * layer (Top), textures filled in place, and the pota file rewritten on leaving.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Potatoyz.Example;
using static Potatoyz.Example.EditorScene;
using static UnityEngine.TouchPhase;

namespace Potatoyz.Tests
{
	public class EditorTests
	{
		const string Pota = "potatoyb00p00.toy";

		// a data folder holding one small pota (and Pota.def, so the boot encodes no 1024 image), then the boot and the editor entered with that pota
		internal static SC_potatoy_main_manager Open(Texture2D pota = null, string name = "")
		{
			Host.Fresh();
			// A 64×64 blank unless a texture is given, so the pixel coordinates checked below run
			// from 0 to 63.
			byte[] png = (pota ?? Scenes.Blank(64, 64)).EncodeToPNG();
			File.WriteAllBytes(Host.Data("Pota.def"), png);
			File.WriteAllBytes(Host.Data(Pota), png);
			// A Potas.nam entry is the file name, then the label, then '|', for example
			// "potatoyb00p00.toy" + "Bob" + "|".
			File.WriteAllText(Host.Data("Potas.nam"), Pota + name + "|");
			var main = Host.Boot();
			main.Load_level("03_Editor", Pota);
			Wait(main, "03_Editor");
			return main;
		}

		static void Wait(SC_potatoy_main_manager main, string level)
		{
			// Runs at most 600 frames until the level name matches and loading is over, then two
			// more frames; a timeout does not fail here, only the later asserts do.
			for (int i = 0; i < 600 && (Application.loadedLevelName != level || main.b_loading); i++) Engine.Frame();
			Engine.Frames(2);
		}

		internal static void Activate(Component mode) { mode.gameObject.SetActive(true); Engine.Frame(); }
		static Vector2 OnMain(Vector3 p) => Host.ScreenOf(p, Main);
		static Vector2 OnMode(Transform t) => Host.ScreenOf(t.position, Mode);
		/// <summary>
		/// Maps face coordinates u, v in 0..1 onto x 1.5..5.5 and z -1..3 of the main view; for
		/// example (0.5, 0.5) gives (3.5, 0, 1), where the shown part sits.
		/// </summary>
		static Vector2 FaceAt(float u, float v) => OnMain(new Vector3(1.5f + 4f * u, 0f, -1f + 4f * v));
		static Transform Child(Transform t, string name) => t.Cast<Transform>().Single(c => c.name == name);
		/// <summary>
		/// The last child of the current face's parent is the newest layer.
		/// </summary>
		static GameObject Top => Save._T_texture_current.Cast<Transform>().Last().gameObject;
		static Material Mat(GameObject go) => go.GetComponent<Renderer>().sharedMaterial;
		/// <summary>
		/// The largest distance of any vertex from the first one, read as the circle's radius.
		/// </summary>
		static float Radius(GameObject go) { var v = go.GetComponent<MeshFilter>().sharedMesh.vertices; return v.Max(p => (p - v[0]).magnitude); }
		static int Vertices(GameObject go) => go.GetComponent<MeshFilter>().sharedMesh.vertices.Length;
		/// <summary>
		/// One stationary Host.Touch at the same point per count, to keep a finger down without
		/// moving.
		/// </summary>
		static void Hold(Vector2 at, int frames) { for (int i = 0; i < frames; i++) Host.Touch(at, Stationary); }
		/// <summary>
		/// Sets several simultaneous touches and runs one frame, for the multi-finger steps.
		/// </summary>
		static void Touches(params Touch[] t) { Engine.SetTouches(t); Engine.Frame(); }

		// opens the first type's list of a list mode (textile, sticker) and waits for its opening
		static void OpenList(Component mode, Transform box)
		{
			Activate(mode);
			// Taps the first child of the box that has an action button, which is the first type.
			Host.Tap(OnMode(box.Cast<Transform>().First(t => t.GetComponent<SC_action_button>())));
			Engine.Seconds(1f);
		}

		// holds a sticker preview until the sticker is made, then drags it to a world point of the main view and lets go
		static Transform TakeSticker(SC_sticker_list list, string preview, Vector3 to)
		{
			// Began plus six stationary touches make the sticker. Five moves then lerp to the
			// target, and Ended drops it.
			Vector2 from = OnMode(Child(list._T_virtual_box, preview));
			Host.Touch(from, Began);
			Hold(from, 6);
			// The new sticker is read at index 0 right after the hold, so it is returned even if
			// the drop destroys it.
			var s = Stickers._LT_stickers[0];
			for (int i = 1; i <= 5; i++) Host.Touch(Vector2.Lerp(from, OnMain(to), i / 5f), Moved);
			Host.Touch(OnMain(to), Ended);
			return s;
		}

		[Fact]
		public void Opening_lays_the_pota_as_four_quarters_a_face_button_switches_face_and_leaving_saves_it()
		{
			var quarters = new[] { C(0, 1, 1), C(1, 0, 1), C(1, 1, 1), C(0, 0, 0) }; // front top-left, back top-right, side bottom-left, bottom bottom-right
			var pota = new Texture2D(64, 64);
			// Pixel k sits at x = k % 64, y = k / 64. Because texture rows count from the bottom,
			// x picks column 0 or 1 and y below 32 adds 2. For example, k = 40 × 64 + 10 gives x
			// 10, y 40, index 0 (front, top-left).
			pota.SetPixels(Enumerable.Range(0, 64 * 64).Select(k => quarters[k % 64 / 32 + (k / 64 < 32 ? 2 : 0)]).ToArray());
			var main = Open(pota, "Bob");
			// The opened pota counts as one object, at layer height 0.2.
			Assert.Equal(1, Save.i_nb_obj);
			Assert.Equal(0.2f, Save.f_current_y, 4);
			var layer = Child(Parts[0].transform, "Reset_parent");
			for (int i = 0; i < 4; i++)
				Assert.Equal(quarters[i], ((Texture2D)Mat(layer.GetChild(i).gameObject).mainTexture).GetPixel(5, 5));

			Host.Tap(OnMain(FaceButtons[1].position));
			// Switching face disables Save for 0.5 s. Meanwhile the back part comes to (3.5, 0,
			// 1), the front goes to z 20 and the model turns 180°.
			Assert.False(Save.b_enable);
			Assert.Equal(SC_save_manager.Paint_target.Back, Save.pt_target_current);
			Assert.Equal(Parts[1].transform, Save._T_texture_current);
			Engine.Seconds(0.5f);
			Assert.True(Save.b_enable);
			Assert.Equal(new Vector3(3.5f, 0f, 1f), Parts[1].transform.position);
			Assert.Equal(new Vector3(3.5f, 0f, 20f), Parts[0].transform.position);
			Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), Viewer._T_model.localRotation) < 1f);

			// the stand-in's snapshots hold their camera's background: each face's colour goes back into its quarter
			main.Load_level("01_Menu");
			Wait(main, "01_Menu");
			var saved = new Texture2D(2, 2);
			saved.LoadImage(File.ReadAllBytes(Host.Data(Pota)));
			// The quarter centres are top-left (16, 48), top-right (48, 48), bottom-left (16, 16)
			// and bottom-right (48, 16), compared with Backgrounds in face order.
			Assert.Equal(Backgrounds, new[] { saved.GetPixel(16, 48), saved.GetPixel(48, 48), saved.GetPixel(16, 16), saved.GetPixel(48, 16) });
			Assert.Contains(Pota + "Bob|", File.ReadAllText(Host.Data("Potas.nam")));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Paint_a_tap_draws_a_circle_in_the_colour_and_pen_size_chosen_a_stroke_a_growing_line_and_the_preview_turns()
		{
			Open();
			Activate(Paint);
			Host.Tap(OnMode(Paint._T_colors_parent.GetChild(10))); // second row, first button: the stock's first colour
			Host.Tap(FaceAt(0.5f, 0.5f));
			// A tap adds one Circle layer (i_nb_obj 1 → 2) of radius 0.2 with the default pen;
			// after Pens[0] is chosen the next circle has radius 0.03.
			Assert.Equal("Circle", Top.name);
			Assert.Equal(2, Save.i_nb_obj);
			Assert.Equal(Colors[0], Mat(Top).color);
			Assert.Equal(0.2f, Radius(Top), 3);
			Host.Tap(OnMode(Pens[0]));
			Host.Tap(FaceAt(0.5f, 0.5f));
			Assert.Equal(0.03f, Radius(Top), 3);

			Host.Touch(FaceAt(0.1f, 0.2f), Began);
			for (int i = 1; i <= 4; i++) Host.Touch(FaceAt(0.1f, 0.2f + 0.075f * i), Moved);
			var line = Top;
			int n = Vertices(line);
			for (int i = 5; i <= 8; i++) Host.Touch(FaceAt(0.1f, 0.2f + 0.075f * i), Moved);
			Assert.Equal("Line", line.name);
			// The Line's vertex count grows while the finger moves.
			Assert.True(Vertices(line) > n);
			Host.Touch(FaceAt(0.1f, 0.8f), Ended);
			// Two circles made 3 objects; the stroke, which stays one layer while drawn, makes 4.
			Assert.Equal(4, Save.i_nb_obj);
			Engine.Seconds(0.5f);
			Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 30f, 0f), Viewer._T_model.localRotation) < 1f); // Front_left
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Paint_a_long_stroke_goes_on_in_a_new_line_and_the_first_drops_its_open_end()
		{
			Open();
			Activate(Paint);
			Vector2 At(int i) => FaceAt(0.2f + 0.05f * Mathf.Abs(i % 24 - 12), 0.5f); // to and fro
			Host.Touch(At(0), Began);
			int n = 1;
			// Moves until the first Line appears, at most nine points.
			for (; n < 10 && Top.name != "Line"; n++) Host.Touch(At(n), Moved);
			var first = Top;
			// Keeps moving, up to 600 points, until the first line is no longer a child of the
			// front part, since it is then under the next line.
			for (; n < 600 && first.transform.parent == Parts[0].transform; n++) Host.Touch(At(n), Moved);
			var next = first.transform.parent.GetComponent<MeshFilter>().sharedMesh.vertices;
			var old = first.GetComponent<MeshFilter>().sharedMesh;
			// The new line's sixth vertex is not among the old line's vertices, and every old
			// triangle index stays within the old vertex array.
			Assert.DoesNotContain(next[5], old.vertices);
			Assert.True(old.triangles.Max() < old.vertices.Length);
			Host.Touch(At(n), Ended);
			// Ended turns the newest layer into Line_final.
			Assert.Equal("Line_final", Top.name);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Paint_the_wheel_changes_the_colour_rows_the_alpha_slider_makes_it_transparent_and_the_rubber_button_white()
		{
			Open();
			Activate(Paint);
			var first = Paint._T_colors_parent.GetChild(0).GetComponent<SC_color_button>();
			Assert.Equal(Colors[6], first._C_current); // rows centred on the wheel's colour 0: the last colour set is on top
			// Dragging the wheel 160 screen pixels up and releasing, then 1.5 s of settling,
			// brings the first row to Colors[0].
			Vector2 w = OnMode(Paint._T_color_wheel), up = w + new Vector2(0f, 160f);
			Host.Touch(w, Began);
			for (int i = 1; i <= 5; i++) Host.Touch(Vector2.Lerp(w, up, i / 5f), Moved);
			Hold(up, 1);
			Host.Touch(up, Ended);
			Engine.Seconds(1.5f);
			Assert.Equal(Colors[0], first._C_current);

			Vector2 a = OnMode(Paint._T_alpha);
			// A leftward drag on the alpha slider gives the next circle an alpha of 0.45 to 0.6
			// and the alpha shader.
			Host.Drag(a, a - new Vector2(3f * 76.8f, 0f), 5);
			Host.Tap(FaceAt(0.5f, 0.5f));
			Assert.InRange(Mat(Top).color.a, 0.45f, 0.6f);
			Assert.Same(Paint.Mat_painter_alpha.shader, Mat(Top).shader);

			// The rubber button in paint mode makes the next circle white.
			Host.Tap(OnMode(Paint._T_button_rubber));
			Host.Tap(FaceAt(0.5f, 0.5f));
			Assert.Equal(Color.white, Mat(Top).color);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Rubber_draws_the_same_circles_and_lines_in_white()
		{
			Open();
			Activate(Rubber);
			// Pens[4] gives radius 0.6, against 0.2 by default and 0.03 for Pens[0].
			Host.Tap(OnMode(Pens[4]));
			Host.Tap(FaceAt(0.5f, 0.5f));
			Assert.Equal("Circle", Top.name);
			Assert.Equal(0.6f, Radius(Top), 3);
			Assert.Equal(Color.white, Mat(Top).color);
			Host.Drag(FaceAt(0.2f, 0.2f), FaceAt(0.8f, 0.8f), 8);
			Assert.Equal("Line", Top.name);
			Assert.Equal(Color.white, Mat(Top).color);
			// One circle and one line on top of the pota make 3 objects.
			Assert.Equal(3, Save.i_nb_obj);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Fill_fills_the_touched_region_up_to_a_border_only_where_the_overlay_is_transparent()
		{
			Open();
			var tex = (Texture2D)Mat(Targets[0].gameObject).mainTexture;
			// A black column at x 32 of the front target texture splits it into a left and a right
			// region.
			for (int y = 0; y < 64; y++) tex.SetPixel(32, y, Color.black);
			Activate(Fill);
			Host.Tap(OnMode(Fill.transform.GetChild(2))); // colour 1 (child 0 is the feedback)
			Host.Tap(FaceAt(0.25f, 0.5f));
			// Filling at u 0.25 colours the whole left region, down to pixel (0, 0).
			Assert.Equal(Colors[1], tex.GetPixel(0, 0));
			Host.Tap(FaceAt(0.9f, 0.5f)); // under the overlay's opaque quarter, after a fill
			// The right region stays white, the border stays black and the left fill reaches (31,
			// 63).
			Assert.Equal(Color.white, tex.GetPixel(58, 32));
			Assert.Equal(Colors[1], tex.GetPixel(31, 63));
			Assert.Equal(Color.black, tex.GetPixel(32, 10));
			Assert.Equal(Color.white, tex.GetPixel(33, 10));
			Host.Tap(FaceAt(0.6f, 0.995f)); // a v that rounds onto the texture's height
			// This tap goes through, so the right region now takes colour 1 too.
			Assert.Equal(Colors[1], tex.GetPixel(33, 10));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Textile_one_button_per_type_opens_its_list_and_a_pattern_adds_a_layer_of_the_current_face()
		{
			Open();
			OpenList(Textile, Textile._T_virtual_box);
			// One action button per asset under Resources/Fabrics_type.
			Assert.Equal(Resources.LoadAll("Fabrics_type").Length, Textile._T_virtual_box.Cast<Transform>().Count(t => t.GetComponent<SC_action_button>()));
			var white = Child(Textile.GetComponentInChildren<SC_fabric_list>()._T_virtual_box, "White");
			float y = Save.f_current_y;
			Host.Tap(OnMode(white));
			Assert.Equal(2, Save.i_nb_obj);
			Assert.Equal("White_FRONT", Mat(Top).mainTexture.name);
			// The fabric layer is added at the current layer height and takes the FRONT texture of
			// the pattern.
			Assert.Equal(y, Top.transform.position.y, 4);

			Host.Tap(OnMain(FaceButtons[2].position));
			Engine.Seconds(0.5f);
			Host.Tap(OnMode(white));
			// After switching to Parts[2], the same pattern adds its SIDE texture under that part.
			Assert.Equal(Parts[2].transform, Top.transform.parent);
			Assert.Equal("White_SIDE", Mat(Top).mainTexture.name);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Textile_a_list_longer_than_the_view_scrolls_to_its_hidden_samples()
		{
			// six more samples of the plain fabric beside the build, for this test only
			string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Fabrics_preview", "Plain");
			var extra = Enumerable.Range(1, 6).Select(i => Path.Combine(dir, "X" + i + ".png")).ToArray();
			// The copies X1..X6 of White.png are deleted in finally, even when an assert fails.
			foreach (string f in extra) File.Copy(Path.Combine(dir, "White.png"), f, true);
			try
			{
				Open();
				OpenList(Textile, Textile._T_virtual_box);
				var box = Textile.GetComponentInChildren<SC_fabric_list>()._T_virtual_box;
				float x = box.position.x;
				// The drag starts 4.5 right of and 3.5 below the box origin; four units to the
				// left must move the box more than 3 left.
				Vector2 from = Host.ScreenOf(box.position + new Vector3(4.5f, 0f, -3.5f), Mode);
				Host.Drag(from, from - new Vector2(4f * 76.8f, 0f), 5);
				Assert.True(box.position.x < x - 3f);
				Assert.Empty(Engine.Exceptions);
			}
			finally { foreach (string f in extra) File.Delete(f); }
		}

		[Fact]
		public void Special_adds_one_layer_holding_the_four_faces_and_refreshes_the_four_snapshots()
		{
			Open();
			Activate(Special);
			// Each part's snapshot texture is kept, to check below that all four are replaced.
			var shots = Parts.Select(p => p._Render.sharedMaterial.mainTexture).ToArray();
			Vector2 blank = OnMode(Child(Special._T_virtual_box, "Blank"));
			Host.Tap(blank);
			Engine.Frames(3);
			Assert.Equal(2, Save.i_nb_obj);
			Assert.Equal("Reset_parent", Top.name);
			// One Reset_parent layer with four children, one per face in the order FRONT, BACK,
			// SIDE, BOTTOM.
			Assert.Equal(new[] { "Blank_FRONT", "Blank_BACK", "Blank_SIDE", "Blank_BOTTOM" }, Top.transform.Cast<Transform>().Select(t => Mat(t.gameObject).mainTexture.name));
			for (int i = 0; i < 4; i++) Assert.NotSame(shots[i], Parts[i]._Render.sharedMaterial.mainTexture);
			Host.Touch(blank, Began); // a press held a frame: the box, narrower than the view, stays in place
			Hold(blank, 1);
			Host.Touch(blank, Ended);
			// That held press still counts as a tap on Blank and adds a second layer.
			Assert.Equal(3, Save.i_nb_obj);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Sticker_held_is_made_under_the_finger_dragged_kept_in_the_view_pinched_flipped_duplicated_deleted()
		{
			Open();
			OpenList(Sticker, Sticker._T_virtual_box);
			var list = Sticker.GetComponentInChildren<SC_sticker_list>();
			var s = TakeSticker(list, "00_Circle", new Vector3(3.5f, 0f, 1f));
			Engine.Frame();
			Assert.True(s);
			Assert.Equal(2, Save.i_nb_obj);
			// Dropped at the face centre, the sticker sits 0.1 below the current layer height.
			Assert.True((new Vector3(3.5f, Save.f_current_y - 0.1f, 1f) - s.position).magnitude < 1e-3f);
			var gone = TakeSticker(list, "00_Square", new Vector3(-3f, 0f, -0.75f)); // left of the view
			Engine.Frame();
			// A sticker dropped outside the view is destroyed and not counted.
			Assert.False(gone);
			Assert.Equal(2, Save.i_nb_obj);

			// two fingers: the second goes from 0.3 right of the first to 0.45 above it: x1.5, a quarter turn
			Vector3 c = s.position;
			Quaternion rot = s.rotation;
			Vector2 a = OnMain(c + new Vector3(-0.15f, 0f, 0f)), b = OnMain(c + new Vector3(0.15f, 0f, 0f)), b2 = OnMain(c + new Vector3(-0.15f, 0f, 0.45f));
			Touches(new Touch(0, a, Began));
			Touches(new Touch(0, a, Stationary), new Touch(1, b, Began));
			Touches(new Touch(0, a, Stationary), new Touch(1, b2, Moved));
			Touches(new Touch(0, a, Ended), new Touch(1, b2, Ended));
			Engine.Frame();
			// 0.96 is 1.5 times the scale before the pinch, 0.64.
			Assert.Equal(0.96f, s.lossyScale.x, 3);
			Assert.Equal(90f, Quaternion.Angle(rot, s.rotation), 1);
			// fingers 1 and 2: the second lifts, the first drags the sticker on
			Vector3 p = s.position;
			Vector2 f = OnMain(p), g = OnMain(p + new Vector3(0.2f, 0f, 0f)), f2 = OnMain(p + new Vector3(0f, 0f, -0.3f));
			Touches(new Touch(1, f, Began));
			Touches(new Touch(1, f, Stationary), new Touch(2, g, Began));
			Touches(new Touch(1, f, Stationary), new Touch(2, g, Ended));
			Touches(new Touch(1, f2, Moved));
			Touches(new Touch(1, f2, Ended));
			// Finger 2 lifts without moving; finger 1 then moves 0.3 in -z and the sticker follows
			// by the same amount.
			Assert.Equal(p.z - 0.3f, s.position.z, 3);

			// the helper's buttons, shown by the touch: tapped just outside the sticker's corners
			Engine.Seconds(0.4f);
			var helper = s.GetComponent<SC_sticker>()._sc_helper;
			Vector2 Out(Transform button) => OnMain(button.position + (button.position - s.position).normalized * 0.2f);
			Host.Tap(Out(helper._T_button_reverse));
			// Flipping mirrors the texture: mainTextureScale.x becomes -1.
			Assert.Equal(-1f, Mat(s.gameObject).mainTextureScale.x);
			Host.Tap(Out(helper._T_button_duplicate));
			Engine.Frame();
			// Duplicating adds both a sticker and an object; deleting destroys s and takes both
			// counts back.
			Assert.Equal(2, Stickers._LT_stickers.Count);
			Assert.Equal(3, Save.i_nb_obj);
			Host.Tap(Out(helper._T_button_delete));
			Engine.Frame();
			Assert.False(s);
			Assert.Single(Stickers._LT_stickers);
			Assert.Equal(2, Save.i_nb_obj);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Stickers_stop_at_15_and_one_under_a_newer_layer_can_no_longer_be_moved()
		{
			Open();
			OpenList(Sticker, Sticker._T_virtual_box);
			var list = Sticker.GetComponentInChildren<SC_sticker_list>();
			for (int i = 0; i < 16; i++) TakeSticker(list, "00_Circle", new Vector3(2f + 0.2f * i, 0f, 1f));
			// Sixteen drops stop at 15 stickers, and i_nb_obj is 16, the pota plus 15.
			Assert.Equal(15, Stickers._LT_stickers.Count);
			Assert.Equal(16, Save.i_nb_obj);

			// leaving and coming back to the mode: the stickers on top get their controls back...
			Sticker.gameObject.SetActive(false);
			Activate(Sticker);
			Assert.All(Stickers._LT_stickers, t => Assert.True(t.GetComponent<SC_sticker>().b_active));
			// ...but not once a paint layer is over them
			Sticker.gameObject.SetActive(false);
			Activate(Paint);
			// One paint circle adds a layer above every sticker.
			Host.Tap(FaceAt(0.9f, 0.9f));
			Paint.gameObject.SetActive(false);
			Activate(Sticker);
			var top = Stickers._LT_stickers[0];
			// Index 0, the newest sticker, is inactive, and a drag over it leaves its position
			// unchanged.
			Assert.False(top.GetComponent<SC_sticker>().b_active);
			Vector3 at = top.position;
			Host.Drag(OnMain(at), OnMain(at + new Vector3(0f, 0f, 1f)), 5);
			Assert.Equal(at, top.position);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Tutorial_loads_its_panels_for_the_language_and_moves_by_next_previous_swipe_then_closes()
		{
			Open();
			var tu = Tuto;
			// The panels are the children with a collider, and their textures for the language are
			// named 01, 02 and 03.
			var panels = tu._T_panels_parent.Cast<Transform>().Where(t => t.GetComponent<Collider>()).ToArray();
			Assert.Equal(new[] { "01", "02", "03" }, panels.Select(p => Mat(p.gameObject).mainTexture.name));
			Assert.False(tu._T_panels_parent.gameObject.activeSelf);
			tu.Start_tuto(true);
			Assert.True(tu.b_activated);
			Assert.True(tu._T_panels_parent.gameObject.activeSelf);
			Vector2 At(Transform t) => Host.ScreenOf(t.position, tu._Cam);
			Vector2 mid = At(tu._T_panels_parent), swipe = new Vector2(3f * 76.8f, 0f);

			Host.Tap(At(tu._T_button_next));
			Engine.Seconds(1f);
			// After next and one second the first panel has slid more than 20 to the left, and
			// previous is shown.
			Assert.True(panels[0].localPosition.x < -20f);
			Assert.True(tu._T_button_previous.gameObject.activeSelf);
			Host.Drag(mid, mid - swipe, 5); // to the left: next
			Engine.Seconds(1f);
			Assert.True(panels[1].localPosition.x < -20f);
			Host.Drag(mid, mid + swipe, 5); // to the right: previous
			Engine.Seconds(1f);
			// Back on the second panel, which rests at (0, -0.1, 0).
			Assert.Equal(new Vector3(0f, -0.1f, 0f), panels[1].localPosition);
			Host.Tap(At(tu._T_button_previous));
			Engine.Seconds(1f);
			Assert.Equal(Vector3.zero, panels[0].localPosition);

			Host.Tap(At(tu._T_Dontshow));
			// Don't-show writes 0 to show_tuto_start at once; exit closes the tutorial within 2 s.
			Assert.Equal(0, PlayerPrefs.GetInt("show_tuto_start", 1));
			Host.Tap(At(tu._T_button_exit_tuto));
			Engine.Seconds(2f);
			Assert.False(tu.b_activated);
			Assert.False(tu._T_panels_parent.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
