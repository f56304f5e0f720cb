/*
 * Checks how the main manager keeps potas and box images as files in the data folder: which files
 * a boot loads, how Potas.nam tracks their names, and what adding, removing, replacing, renaming,
 * switching box and quitting do to the files and the in-memory lists. Each test starts from
 * Host.Fresh and writes the files an earlier run would leave before it boots. One test moves the
 * data folder aside and boots a second time on it, to see what lasts to the next start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	public class StorageTests
	{
		// an image file in the data folder, as an earlier run of the game left it
		static void Png(string file, Color c, int size = 4)
		{
			var t = new Texture2D(size, size);
			t.SetPixels(Enumerable.Repeat(c, size * size).ToArray());
			File.WriteAllBytes(Host.Data(file), t.EncodeToPNG());
		}

		static Texture2D Read(string file)
		{
			var t = new Texture2D(2, 2);
			t.LoadImage(File.ReadAllBytes(Host.Data(file)));
			return t;
		}

		static readonly Color Red = new Color(1f, 0f, 0f, 1f), Green = new Color(0f, 1f, 0f, 1f), Blue = new Color(0f, 0f, 1f, 1f);
		/// <summary>
		/// k goes into red, so a loaded pixel tells which file k it came from.
		/// </summary>
		static Color Shade(int k) { return new Color(k / 255f, 0f, 1f, 1f); }

		[Fact]
		public void A_start_loads_the_first_six_potas_of_its_box_only_with_their_names_and_quitting_cleans_up()
		{
			Host.Fresh();
			// Seven potas in box 00 and one in box 01, yet only six are loaded, all from box 00.
			for (int k = 0; k < 7; k++) Png("potatoyb00p0" + k + ".toy", Shade(k));
			Png("potatoyb01p00.toy", Red);
			File.WriteAllText(Host.Data("Potas.nam"), "potatoyb00p01.toyBob|potatoyb00p02.toy|");
			var main = Host.Boot();
			Assert.Equal(6, main._LT2D_potatoys.Count);
			foreach (var t in main._LT2D_potatoys)
			{
				Assert.StartsWith("potatoyb00p0", t.name);
				// name[12] is the digit after "potatoyb00p0": "potatoyb00p05.toy"[12] is '5'.
				Assert.Equal(Shade(t.name[12] - '0'), t.GetPixel(1, 1));
			}
			// All eight .toy files stay on disk, the unloaded p06 and box 01's file included.
			Assert.Equal(8, Directory.GetFiles(Application.persistentDataPath, "*.toy").Length);
			Assert.Equal("Bob", main._Dss_pota_names["potatoyb00p01.toy"]);
			// An entry with nothing after ".toy" gives an empty name.
			Assert.Equal("", main._Dss_pota_names["potatoyb00p02.toy"]);
			string nam = File.ReadAllText(Host.Data("Potas.nam"));
			Assert.Contains("potatoyb00p01.toyBob|", nam);
			// Every loaded pota, digits 0 to 5, is listed in the rewritten names file; box 01 is
			// not.
			Assert.All(main._LT2D_potatoys.Where(t => t.name[12] < '6'), t => Assert.Contains(t.name, nam));
			Assert.DoesNotContain("potatoyb01", nam);

			File.WriteAllText(Host.Data("export.zip"), "x");
			Directory.CreateDirectory(Host.Data("Mesh_dir"));
			// Quit deletes the zip and the Mesh_dir folder but keeps pota files, Potas.nam and
			// Pota.def.
			Engine.Quit();
			Assert.False(File.Exists(Host.Data("export.zip")));
			Assert.False(Directory.Exists(Host.Data("Mesh_dir")));
			Assert.True(File.Exists(Host.Data("potatoyb01p00.toy")) && File.Exists(Host.Data("Potas.nam")) && File.Exists(Host.Data("Pota.def")));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Potas_are_added_removed_replaced_renamed_read_back_and_their_names_kept_for_the_next_start()
		{
			Host.Fresh();
			var main = Host.Boot();
			// On an empty data folder the boot fills box 00 with six potas, so a seventh is
			// refused and Add_new_tex returns false.
			Assert.False(main.Add_new_tex());
			Assert.Equal(6, main._LT2D_potatoys.Count);

			var p1 = main._LT2D_potatoys.First(t => t.name == "potatoyb00p01.toy");
			// Removing p03 and p01 destroys the texture, drops it from the list and from the
			// names, and rewrites Potas.nam.
			main.Remove_tex(main._LT2D_potatoys.First(t => t.name == "potatoyb00p03.toy"));
			main.Remove_tex(p1);
			Engine.Frame();
			Assert.False(p1);
			Assert.False(main.Tex_exists("potatoyb00p01.toy") || main.Tex_exists("potatoyb00p03.toy"));
			Assert.False(main._Dss_pota_names.ContainsKey("potatoyb00p01.toy"));
			Assert.DoesNotContain("p01", File.ReadAllText(Host.Data("Potas.nam")));
			// The two adds reuse the freed numbers lowest first, p01 then p03, after the four kept
			// potas.
			Assert.True(main.Add_new_tex());
			Assert.True(main.Add_new_tex());
			Assert.Equal(new[] { "potatoyb00p01.toy", "potatoyb00p03.toy" }, main._LT2D_potatoys.Skip(4).Select(t => t.name));
			Assert.True(main.Tex_exists("potatoyb00p01.toy") && main.Tex_exists("potatoyb00p03.toy"));
			Assert.Contains("potatoyb00p03.toy|", File.ReadAllText(Host.Data("Potas.nam")));

			var red = Scenes.Blank(8, 8, "edited");
			red.SetPixel(2, 3, Red);
			// Replace writes the new 8 x 8 image and its name; reading it back gives the set pixel
			// and white for the untouched ones.
			main.Replace_tex("potatoyb00p00.toy", red, "Zoe");
			Assert.Equal(Red, Read("potatoyb00p00.toy").GetPixel(2, 3));
			Assert.Contains("potatoyb00p00.toyZoe|", File.ReadAllText(Host.Data("Potas.nam")));
			var back = main.Get_pota_texture("potatoyb00p00.toy", false);
			Assert.Equal("potatoyb00p00.toy", back.name);
			Assert.Equal(8, back.width);
			Assert.Equal(Red, back.GetPixel(2, 3));
			Assert.Equal(Color.white, back.GetPixel(3, 2));

			// Renaming moves p05 to box 01, which is why the second start finds five potas.
			main.Rename_tex("potatoyb00p05.toy", "potatoyb01p05.toy");
			Assert.False(main.Tex_exists("potatoyb00p05.toy"));
			Assert.True(main.Tex_exists("potatoyb01p05.toy"));
			Assert.Empty(Engine.Exceptions);

			string data = Path.Combine(Path.GetTempPath(), "potatoyz-next-start");
			if (Directory.Exists(data)) Directory.Delete(data, true);
			// Moves the data folder aside, resets the engine, points it back at the moved folder
			// and boots again; the name Zoe and the 8 px size survive.
			Directory.Move(Engine.PersistentDataPath, data);
			Engine.Reset();
			Engine.Quiet = true;
			Engine.PersistentDataPath = data;
			Scenes.Register();
			main = Host.Boot();
			Assert.Equal("Zoe", main._Dss_pota_names["potatoyb00p00.toy"]);
			Assert.Equal(5, main._LT2D_potatoys.Count);
			Assert.Equal(8, main._LT2D_potatoys.First(t => t.name == "potatoyb00p00.toy").width);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Box_images_are_filled_from_the_defaults_or_the_saved_one_replaced_and_another_box_opened()
		{
			Host.Fresh();
			Png("box01.box", Green, 8);
			Png("potatoyb01p02.toy", Blue);
			var main = Host.Boot();
			var boxes = main._AT2D_boxes_images;
			// Box 01 comes from its saved file; box 00 is a copy of the default, equal in pixels
			// but not the same object.
			Assert.Equal("box01.box", boxes[1].name);
			Assert.Equal(Green, boxes[1].GetPixel(7, 7));
			Assert.Equal("box00.box", boxes[0].name);
			Assert.NotSame(main._AT2D_boxes_images_default[0], boxes[0]);
			Assert.Equal(main._AT2D_boxes_images_default[0].GetPixels(), boxes[0].GetPixels());

			var old = boxes[0];
			var red = Scenes.Blank(16, 16);
			red.SetPixel(0, 15, Red);
			// Replace_box_tex stores the given texture for the current box 0, names it box00.box
			// and writes it to disk.
			main.Replace_box_tex(red);
			Assert.Same(red, main._AT2D_boxes_images[0]);
			Assert.Equal("box00.box", red.name);
			Assert.Equal(Red, Read("box00.box").GetPixel(0, 15));

			var pota = main._LT2D_potatoys[0];
			// Switching to box 1 destroys the old box image and potas, saves the index, and loads
			// only box 01's single pota.
			main.Load_new_box(1);
			for (int i = 0; i < 60 && !main._b_potatoy_loaded; i++) Engine.Frame();
			Assert.False(old);
			Assert.False(pota);
			Assert.Equal(1, main.i_box_index);
			Assert.Equal(1, PlayerPrefs.GetInt("box_index"));
			var only = Assert.Single(main._LT2D_potatoys);
			Assert.Equal("potatoyb01p02.toy", only.name);
			Assert.Equal(Blue, only.GetPixel(0, 0));
			Assert.Empty(Engine.Exceptions);
		}
	}
}
