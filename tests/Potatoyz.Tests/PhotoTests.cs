// Photo (job 18), a mode of the editor: the wheel chooses the background and throws the old one out; the preview turns by touch.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Potatoyz.Example.EditorScene;

namespace Potatoyz.Tests
{
	/// <summary>
	/// Both tests open the editor and activate the Photo mode first, then read the wheel, the photo
	/// camera and the preview through the static fields of EditorScene.
	/// </summary>
	public class PhotoTests
	{
		[Fact]
		public void Dragging_the_wheel_changes_the_background_throws_the_old_one_out_and_settles_on_a_step()
		{
			EditorTests.Open();
			EditorTests.Activate(Photo);
			var photo = Photo;
			var wheel = photo._sc_wheel;
			Transform cam = photo._Cam_photo.transform;
			// every background seen under the photo camera: the wheel's index then, its texture, how far it moved out
			var seen = new List<(Transform t, int index, Texture tex)>();
			var moved = new Dictionary<Transform, float>();
			// Records each child of the photo camera once, with the wheel index at first sight,
			// and keeps the largest |x| or |y| local offset it ever reached.
			void Look()
			{
				foreach (Transform c in cam)
				{
					if (!seen.Exists(s => s.t == c)) seen.Add((c, wheel._i_index, c.GetComponent<Renderer>().sharedMaterial.mainTexture));
					moved[c] = Mathf.Max(moved.GetValueOrDefault(c), Mathf.Max(Mathf.Abs(c.localPosition.x), Mathf.Abs(c.localPosition.y)));
				}
			}
			Look();
			Vector3 w = wheel.transform.position;
			// Start and end 6 units either side of the wheel centre, projected through the photo
			// UI camera.
			Vector2 a = Host.ScreenOf(w + new Vector3(6f, 0f, 0f), photo._Cam), b = Host.ScreenOf(w - new Vector3(6f, 0f, 0f), photo._Cam);
			Host.Touch(a, TouchPhase.Began);
			// Twenty Moved steps with a Look after each, so short-lived backgrounds are caught.
			for (int i = 1; i <= 20; i++) { Host.Touch(Vector2.Lerp(a, b, i / 20f), TouchPhase.Moved); Look(); }
			Assert.True(seen.Count >= 3, "two steps crossed while dragging: " + seen.Count);
			Host.Touch(b, TouchPhase.Ended);
			// 150 frames let the wheel settle and the thrown-out backgrounds fly off and be
			// destroyed.
			for (int i = 0; i < 150; i++) { Engine.Frame(); Look(); }

			Assert.Equal(0, seen[0].index);
			for (int k = 0; k < seen.Count; k++)
			{
				// Each background shows the texture of the index at which it appeared; every
				// replaced one moved more than 4 units out and is then destroyed.
				Assert.Same(photo._AT2D_backgrounds[seen[k].index], seen[k].tex);
				if (k == 0) continue;
				Assert.NotEqual(seen[k - 1].index, seen[k].index);
				Assert.True(seen[k - 1].t == null, "thrown-out background destroyed");
				Assert.True(moved[seen[k - 1].t] > 4f, "thrown-out background moved out");
			}
			var last = seen[seen.Count - 1];
			Assert.True(last.t != null);
			Assert.Equal(1, cam.childCount);
			Assert.Equal(new Vector3(0f, 0f, 3f), last.t.localPosition);
			// tan(30°) * 6 ≈ 3.464.
			Assert.Equal(Mathf.Tan(30f * Mathf.Deg2Rad) * 6f, last.t.localScale.x, 3);
			Assert.Equal(last.index, wheel._i_index);
			// Each wheel step is 90°, so index 2 rests at 180°.
			Quaternion step = Quaternion.Euler(0f, 0f, wheel._i_index * 90f);
			Assert.True(Quaternion.Angle(step, wheel._T_visual.rotation) < 0.1f && Quaternion.Angle(step, wheel._T_rotation_quad.localRotation) < 0.1f);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void A_drag_begun_on_the_control_box_turns_the_preview_which_slows_down_once_released()
		{
			EditorTests.Open();
			EditorTests.Activate(Photo);
			var photo = Photo;
			var pv = Preview;
			Engine.Frame();
			Quaternion root = pv.T_Root.rotation, obj = pv.T_obj.localRotation;
			// begun elsewhere (and off the wheel): nothing turns, not even the idle turn while touched
			Host.Drag(new Vector2(60f, 700f), new Vector2(360f, 600f));
			Assert.True(Quaternion.Angle(root, pv.T_Root.rotation) < 0.01f && Quaternion.Angle(obj, pv.T_obj.localRotation) < 0.01f);
			Assert.Equal(0, photo._sc_wheel._i_index);
			Assert.Equal(1, photo._Cam_photo.transform.childCount);

			Vector2 box = Host.ScreenOf(pv._T_control_box.position, photo._Cam);
			Host.Drag(box, box - new Vector2(300f, 100f));
			Assert.True(Quaternion.Angle(root, pv.T_Root.rotation) > 10f && Quaternion.Angle(obj, pv.T_obj.localRotation) > 30f);
			var steps = new List<float>();
			for (int i = 0; i < 90; i++)
			{
				float y = pv.T_obj.localEulerAngles.y;
				Engine.Frame();
				// Per-frame turn folded into -180..180, so going from 359° to 1° reads as +2, not
				// -358.
				steps.Add(Mathf.Repeat(pv.T_obj.localEulerAngles.y - y + 180f, 360f) - 180f);
			}
			// The turn slows over the 90 frames, adds up to over 90° in the first 60, and ends at
			// an idle 10° per second.
			Assert.True(steps[0] > steps[30] && steps[30] > steps[89], string.Join(" ", steps));
			Assert.True(steps.Take(60).Sum() > 90f, "it keeps turning a while: " + steps.Take(60).Sum());
			Assert.Equal(10f * Engine.DeltaTime, steps[89], 3);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
